// Stand-in for BepInEx and the game: loads StackSizesPlugin as BepInEx does and plays one game
// frame for each command read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EquinoxsModUtils;
using StackSizes;
using UnityEngine;

namespace Host
{
    public class GameHost
    {
        /// <summary>
        /// Created with new in this stub. BepInEx instead adds the plugin as a component on a
        /// GameObject, and Unity then calls Awake, Update and OnGUI itself.
        /// </summary>
        private readonly StackSizesPlugin plugin = new StackSizesPlugin();
        private readonly Dictionary<uint, InserterInstance> inserters = new Dictionary<uint, InserterInstance>();
        private readonly PlayerToolbar toolbar = new PlayerToolbar();
        private InserterInstance aimed;

        public GameHost()
        {
            CallPlugin("Awake");
        }

        public static void Main()
        {
            var host = new GameHost();
            string line;
            while ((line = Console.ReadLine()) != null && host.RunFrame(line))
            {
            }
        }

        /// <summary>
        /// Plays one frame for the command; false when the command is quit.
        /// </summary>
        public bool RunFrame(string command)
        {
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Input.keysHeld.Clear();
            Input.scrollWheel = 0f;
            GUI.typedText = null;
            switch (words.FirstOrDefault() ?? "")
            {
                case "quit":
                    return false;
                case "load":
                    inserters.Clear();
                    Aim("none", false);
                    SaveState.instance.LoadFileData(new SaveState.SaveMetadata { worldName = words[1] }, null);
                    ModUtils.hasSaveStateLoaded = true;
                    break;
                case "save":
                    if (ModUtils.hasSaveStateLoaded)
                    {
                        SaveState.instance.SaveToFile();
                    }
                    else
                    {
                        Console.WriteLine("no world is loaded");
                    }
                    break;
                case "aim":
                    Aim(words[1], words.Contains("plain"));
                    break;
                case "scroll":
                    Input.scrollWheel = float.Parse(words[1], CultureInfo.InvariantCulture);
                    if (words.Contains("ctrl"))
                    {
                        Input.keysHeld.Add(KeyCode.LeftControl);
                    }
                    if (words.Contains("shift"))
                    {
                        Input.keysHeld.Add(KeyCode.LeftShift);
                    }
                    break;
                case "type":
                    GUI.typedText = string.Join(" ", words.Skip(1));
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine($"unknown command: {command}");
                    break;
            }

            CallPlugin("Update");
            foreach (var inserter in inserters.Values.Where(inserter => inserter != aimed))
            {
                _ = inserter.maxStackSize;
            }
            if (aimed != null)
            {
                Console.WriteLine($"inserter {aimed.commonInfo.instanceId} max stack size {aimed.maxStackSize}");
            }
            toolbar.ProcessInput();
            // OnGUI runs once per frame here, after Update, whereas Unity calls it one or more
            // times each frame, once for each GUI event such as layout and repaint.
            CallPlugin("OnGUI");
            return true;
        }

        private void Aim(string target, bool plain)
        {
            if (target == "none")
            {
                aimed = null;
                Player.instance.interaction.Aim(null);
                return;
            }
            uint id = uint.Parse(target);
            if (!inserters.TryGetValue(id, out aimed))
            {
                aimed = new InserterInstance { isStack = !plain, commonInfo = new MachineCommonInfo { instanceId = id } };
                inserters[id] = aimed;
            }
            Player.instance.interaction.Aim(new GenericMachineInstanceRef { typeIndex = MachineTypeEnum.Inserter, instanceId = id });
        }

        private void CallPlugin(string method)
        {
            typeof(StackSizesPlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
        }
    }
}
