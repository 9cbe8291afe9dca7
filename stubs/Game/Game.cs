// Stand-in for the game's own classes that the plugin and the host touch: the player's aim, the
// inserters, the toolbar and the save state. Members that Harmony patches are kept from inlining.
using System;
using System.Runtime.CompilerServices;

public enum MachineTypeEnum
{
    Inserter
}

public class GenericMachineInstanceRef
{
    public MachineTypeEnum typeIndex;
    public uint instanceId;
}

public class PlayerInteraction
{
    private GenericMachineInstanceRef targetMachineRef;

    public void Aim(GenericMachineInstanceRef target)
    {
        targetMachineRef = target;
    }
}

public class Player
{
    public static Player instance = new Player();

    public PlayerInteraction interaction = new PlayerInteraction();
}

public struct MachineCommonInfo
{
    public uint instanceId;
}

public class InserterInstance
{
    public bool isStack;
    public MachineCommonInfo commonInfo;

    public int maxStackSize
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return isStack ? 10 : 1;
        }
    }
}

public class PlayerToolbar
{
    private const int SlotCount = 10;
    private int selectedSlot;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        float scroll = UnityEngine.Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0f)
        {
            selectedSlot = (selectedSlot + (scroll > 0 ? SlotCount - 1 : 1)) % SlotCount;
            Console.WriteLine($"toolbar slot {selectedSlot}");
        }
    }
}

public class SaveState
{
    public static SaveState instance = new SaveState();

    public SaveMetadata metadata;

    public class SaveMetadata
    {
        public string worldName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveToFile()
    {
        Console.WriteLine($"saved world {metadata.worldName}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadFileData(SaveMetadata saveMetadata, string replayLocation)
    {
        metadata = saveMetadata;
        Console.WriteLine($"loaded world {metadata.worldName}");
    }
}
