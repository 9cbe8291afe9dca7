// Stand-in for the parts of the EquinoxsModUtils library that the plugin calls.
using System.Reflection;

namespace EquinoxsModUtils
{
    public static class ModUtils
    {
        /// <summary>
        /// True once the game has loaded a world; the host sets it.
        /// </summary>
        public static bool hasSaveStateLoaded;

        public static object GetPrivateField<T>(string name, T instance)
        {
            return typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
        }

        public static bool NullCheck(object obj, string name)
        {
            return obj != null;
        }
    }
}
