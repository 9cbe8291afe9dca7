// Stand-in for HarmonyX's Harmony.CreateAndPatchAll(Type), which Lib.Harmony lacks; it hands the
// patching on to Lib.Harmony.
using System;
using System.Reflection;

namespace HarmonyLib
{
    public static class HarmonyCreateAndPatchAll
    {
        extension(Harmony)
        {
            /// <summary>
            /// Patches each method of the type that carries its own HarmonyPatch attribute, whether
            /// or not the type itself is annotated.
            /// </summary>
            public static Harmony CreateAndPatchAll(Type type)
            {
                var harmony = new Harmony(type.FullName);
                foreach (var method in AccessTools.GetDeclaredMethods(type))
                {
                    var target = method.GetCustomAttribute<HarmonyPatch>()?.info;
                    if (target == null)
                    {
                        continue;
                    }
                    var original = AccessTools.Method(target.declaringType, target.methodName, target.argumentTypes);
                    var patch = new HarmonyMethod(method);
                    if (method.IsDefined(typeof(HarmonyPrefix)))
                    {
                        harmony.Patch(original, prefix: patch);
                    }
                    else if (method.IsDefined(typeof(HarmonyPostfix)))
                    {
                        harmony.Patch(original, postfix: patch);
                    }
                }
                return harmony;
            }
        }
    }
}
