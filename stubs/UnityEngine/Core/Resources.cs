// Stand-in for Unity's engine API (UnityEngine.Resources): plain headless replacement, not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset = EngineHost.LoadResource(path);
            if (asset != null)
            {
                return asset;
            }
            // Unlike Unity, falls back to a .txt file under the program's Resources folder.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (File.Exists(file))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
