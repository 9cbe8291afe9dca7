/*
 * Lets the player set a per-inserter stack size while aiming at one, and stores the sizes per
 * world. Update writes the aimed inserter's id into SharedState.InserterID, and the maxStackSize
 * postfix turns that into shouldShow and fills the GUI text. OnGUI then draws the box and sets
 * disableInput, which the PlayerToolbar prefix uses to skip toolbar input. Ctrl or Shift with the
 * scroll wheel changes the value through UpdateStackSize into stackSizes, and the save and load
 * postfixes call SaveData and LoadData with the world name.
 */
using BepInEx;
using BepInEx.Logging;
using EquinoxsModUtils;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using StackSizesGUI;

namespace StackSizes
{
    public static class SharedState
    {
        /// <summary>
        /// Update sets this to the aimed inserter's instance id, or to 0 when none is aimed at, so
        /// the postfix shows the box only for an inserter that is both aimed at and queried.
        /// </summary>
        public static uint InserterID = 0;
        public static bool shouldShow = false;
        public static bool disableInput = false;
        public static string LastMachineInfo = "";
        /// <summary>
        /// Null until the postfix first shows the box; it lets the postfix hide the box only for
        /// the inserter that showed it, and keep typed text while that inserter stays selected.
        /// </summary>
        public static uint? CurrentSelectedInserterID = null;

        /// <summary>
        /// Holds the last value set by scrolling; the patched getter reads stackSizes, not this
        /// field.
        /// </summary>
        public static int inserterStackSize = 20;

        /// <summary>
        /// Maps an instance id to its chosen stack size in the loaded world; ids without an entry
        /// keep the game's value.
        /// </summary>
        public static Dictionary<uint, int> stackSizes = new Dictionary<uint, int>();

        public static void UpdateConfiguration(uint instanceId, int newValue)
        {
            stackSizes[instanceId] = newValue;
        }

        /// <summary>
        /// The default of 10 applies only when a caller passes no fallback; the maxStackSize
        /// postfix passes the game's own result.
        /// </summary>
        public static int GetConfiguration(uint instanceId, int defaultValue = 10)
        {
            return stackSizes.TryGetValue(instanceId, out int value) ? value : defaultValue;
        }
    }

    [BepInPlugin(MyGUID, PluginName, VersionString)]
    public class StackSizesPlugin : BaseUnityPlugin

    {
        private const string MyGUID = "com.veldabex.StackSizes";
        private const string PluginName = "StackSizes";
        private const string VersionString = "1.0.0";
        private static readonly Harmony Harmony = new Harmony(MyGUID);

        public static ManualLogSource Log = new ManualLogSource(PluginName);

        private static string dataFolder => Application.persistentDataPath + "/StackSizes";

        private void Awake()
        {
            Logger.LogInfo($"PluginName: {PluginName}, VersionString: {VersionString} is loading...");
            Harmony.PatchAll();

            ApplyPatches();

            Logger.LogInfo($"PluginName: {PluginName}, VersionString: {VersionString} is loaded.");

            Log = this.Logger;
            StackSizesGUI.StackSizesGUI.Init();

        }

        private void Update()
        {
            // Update SharedState.InserterID based on what machine the player is aiming at
            if (ModUtils.hasSaveStateLoaded)
            {
                var targetMachineRef = (GenericMachineInstanceRef)ModUtils.GetPrivateField<PlayerInteraction>("targetMachineRef", Player.instance.interaction);

                // Any target that is not an inserter, or no target at all, resets InserterID to 0
                // and hides the box.
                if (ModUtils.NullCheck(targetMachineRef, "aimedMachine") && targetMachineRef.typeIndex == MachineTypeEnum.Inserter)
                {
                    SharedState.LastMachineInfo = $"Machine Hit ID: {targetMachineRef.instanceId}\n";
                    SharedState.InserterID = targetMachineRef.instanceId;
                }
                else
                {
                    SharedState.shouldShow = false;
                    SharedState.InserterID = 0;
                    SharedState.LastMachineInfo = "No inserter targeted.\n";
                }
            }

            // Check for control key + mouse scroll
            if (SharedState.shouldShow && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
                // Only the sign of the axis is used, so each frame with nonzero scroll moves the
                // value by exactly 1, however far the wheel turned.
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                if (scroll != 0f)
                {
                    UpdateStackSize(scroll > 0 ? 1 : -1);
                }
            }


            // Check for shift key + mouse scroll
            if (SharedState.shouldShow && (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)))
            {
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                if (scroll != 0f)
                {
                    // Holding both Ctrl and Shift runs both checks in the same frame, so one
                    // upward notch adds 101.
                    UpdateStackSize(scroll > 0 ? 100 : -100);
                }
            }
        }

        // Common method to update stack size based on mouse scroll direction
        private void UpdateStackSize(int change)
        {
            // Parse the current stack size limit
            if (int.TryParse(StackSizesGUI.StackSizesGUI.stackSizeLimit, out int stackSize))
            {
                // Update the stack size based on the scroll direction
                stackSize += change;

                // Prevent the stack size from going below 1
                stackSize = Mathf.Max(1, stackSize);

                // Update the GUI display with the new stack size
                StackSizesGUI.StackSizesGUI.stackSizeLimit = stackSize.ToString();
                // Example: text "50" with Shift and scroll down gives 50 - 100 = -50, which is
                // clamped to 1, so both the box and stackSizes for the aimed inserter get 1.
                SharedState.inserterStackSize = stackSize;

                // Update the configuration (e.g., stack size for the inserter)
                SharedState.UpdateConfiguration(SharedState.InserterID, stackSize);


                Debug.Log($"Stack size updated to: {stackSize}");
            }
            else
            {
                // While the box holds text that does not parse, scrolling changes nothing until
                // the text is a number again.
                Debug.LogError("Failed to parse current stack size limit as an integer.");
            }
        }


        private void OnGUI()
        {
            if (SharedState.shouldShow)
            {
                // While the box is shown, disableInput makes the PlayerToolbar prefix skip
                // ProcessInput, so the toolbar does not also react to the keys and wheel used
                // here.
                SharedState.disableInput = true;
                StackSizesGUI.StackSizesGUI.DrawGUI();
            }
            else
            {
                SharedState.disableInput = false;
            }
        }

        private void ApplyPatches()
        {
            // Apply patch to InserterInstance
            Harmony.CreateAndPatchAll(typeof(Patches.InserterInstancePatch));

            // Patch to save and load
            Harmony.CreateAndPatchAll(typeof(Patches.SaveStatesPatch));


            // Patch PlayerToolbar to disable scrolling input when needed
            Harmony.CreateAndPatchAll(typeof(Patches.PlayerToolbarPatch));
        }

        public static void SaveData(string worldName)
        {
            Directory.CreateDirectory(dataFolder);
            Directory.CreateDirectory(dataFolder + "/" + worldName);

            string filePath = dataFolder + "/" + worldName + "/stackSizes.txt";

            List<string> lines = new List<string>();

            foreach (var kvp in SharedState.stackSizes)
            {
                // Writes one "id|size" line per entry, e.g. "4021|120"; File.WriteAllLines
                // replaces any earlier file, and an empty dictionary leaves an empty file.
                lines.Add($"{kvp.Key}|{kvp.Value}");
            }

            File.WriteAllLines(filePath, lines);
        }

        /// <summary>
        /// Starts from an empty dictionary, so no entries of an earlier world stay in memory.
        /// </summary>
        public static void LoadData(string worldName)
        {
            SharedState.stackSizes.Clear();
            string filePath = dataFolder + "/" + worldName + "/stackSizes.txt";

            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);

                foreach (var line in lines)
                {
                    string[] parts = line.Split('|');
                    // Lines without exactly one '|' are skipped; a two-part line whose parts are
                    // not numbers makes Parse throw, leaving only the entries read before it.
                    if (parts.Length == 2)
                    {
                        uint instanceId = uint.Parse(parts[0]);
                        int stackSize = int.Parse(parts[1]);

                        // Update the stack size for the specific InserterInstance
                        SharedState.stackSizes[instanceId] = stackSize;
                    }
                }
            }
        }


    }
}
