// Stand-in for the Unity engine's Resources: loads Resources/<path>.<any extension> beside the program.
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                return (T)(Object)new TextAsset(File.ReadAllBytes(file));
            return null;
        }

        /// <summary>
        /// Nothing is loaded that could be freed.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
