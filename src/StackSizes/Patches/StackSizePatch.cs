using EquinoxsModUtils;
using HarmonyLib;
using StackSizesGUI;
using System;
using UnityEngine;

namespace StackSizes.Patches
{
    class InserterInstancePatch
    {

        [HarmonyPatch(typeof(InserterInstance), "get_maxStackSize")]
        public static class MaxStackSizePatch
        {
            [HarmonyPostfix]
            public static void Postfix(ref int __result, InserterInstance __instance)
            {
                // Only stack inserters get a custom size; other inserters keep the game's value.
                if (__instance.isStack)
                {
                    // Check if this is the specific InserterInstance
                    uint instanceId = __instance.commonInfo.instanceId;


                    // Show data only if inserter is hit
                    if (instanceId == SharedState.InserterID)
                    {
                        // Shows the saved size, or the game's value if none is saved, so the box
                        // starts from what the inserter uses now and keeps typed text while shown.
                        if (!SharedState.shouldShow || SharedState.CurrentSelectedInserterID != instanceId)
                        {
                            StackSizesGUI.StackSizesGUI.stackSizeLimit = SharedState.stackSizes.ContainsKey(instanceId) ? SharedState.stackSizes[instanceId].ToString() : __result.ToString();
                        }
                        SharedState.CurrentSelectedInserterID = instanceId;
                        // Set from inside a property getter, so the box appears only once the game
                        // has read this inserter's max stack size.
                        SharedState.shouldShow = true;

                    }
                    else if (SharedState.CurrentSelectedInserterID == instanceId)
                    {
                        // Hide data if the inserter that showed it is no longer hit
                        SharedState.shouldShow = false;

                    }

                    // Retrieve saved or default stack size
                    __result = SharedState.GetConfiguration(instanceId, __result);
                }
            }
        }
    }

    [HarmonyPatch]
    public class PlayerToolbarPatch
    {
        [HarmonyPatch(typeof(PlayerToolbar), "ProcessInput")]
        [HarmonyPrefix]
        public static bool PrefixProcessInput()
        {
            // If the mod should disable input, block the original method
            if (SharedState.disableInput)
            {
                // Keeps the mouse wheel from cycling toolbar slots while the box is shown and the
                // wheel is changing the stack size.
                return false; // Skip the original ProcessInput method
            }
            return true; // Allow the original method to execute
        }
    }

    class SaveStatesPatch
    {
        [HarmonyPatch(typeof(SaveState), nameof(SaveState.SaveToFile))]
        [HarmonyPostfix] // Use HarmonyPrefix if you want to run before the method
        private static void SaveData()
        {
            // Runs after the game has saved, using the world name as the folder for this mod's
            // file.
            StackSizesPlugin.SaveData(SaveState.instance.metadata.worldName);
        }

        /// <summary>
        /// Names the overload by its parameter types so Harmony patches this exact LoadFileData.
        /// </summary>
        [HarmonyPatch(typeof(SaveState), nameof(SaveState.LoadFileData), new Type[] { typeof(SaveState.SaveMetadata), typeof(string) })]
        [HarmonyPostfix] // Can use HarmonyPrefix if you want it before the method
        private static void LoadData(SaveState __instance, SaveState.SaveMetadata saveMetadata, string replayLocation)
        {
            StackSizesPlugin.LoadData(saveMetadata.worldName);
        }
    }
}
