// Stand-in for Unity's engine (UnityEngine.Resources): assets are files under <output>/Resources (copied from src/Assets/Resources).
// A GameObject is a prefab JSON file (Path.json), a ScriptableObject a JSON object of its fields, a TextAsset a .txt or .json file;
// a Sprite is blank art (no file), named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = (GameObject)Load(path, typeof(GameObject));
                return prefab != null ? prefab.GetComponent(systemTypeInstance) : null;
            }
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset))
                return asset;
            string file = Path.Combine(Folder, path);
            string name = Path.GetFileName(path);
            // For a Sprite, this stub makes a blank 2x2 sprite for any path, even one with no
            // file; Unity gives null when no asset exists at the path.
            if (systemTypeInstance == typeof(TextAsset))
            {
                // Only .txt, .json and the bare path are tried here; Unity also loads text assets
                // with other extensions, such as .bytes or .csv.
                foreach (string extension in new string[] { ".txt", ".json", "" })
                {
                    if (asset == null && File.Exists(file + extension))
                        asset = new TextAsset(File.ReadAllText(file + extension));
                }
            }
            else if (systemTypeInstance == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            else if (File.Exists(file + ".json"))
            {
                string json = File.ReadAllText(file + ".json");
                if (systemTypeInstance == typeof(GameObject))
                    asset = PrefabBuilder.BuildPrefab(json, name);
                else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
                    asset = PrefabBuilder.BuildScriptableObject(json, systemTypeInstance, name);
            }
            if (asset != null)
            {
                if (asset.name == "")
                    asset.name = name;
                cache[key] = asset;
            }
            return asset;
        }

        // Scene objects of the type, inactive ones too (prefab assets are not included).
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in EngineLoop.SceneObjects(typeof(T), true))
                result.Add((T)o);
            return result.ToArray();
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }

    // Script types by name across the loaded assemblies (Unity looks up its script classes the same way).
    internal static class TypeNames
    {
        static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            Type type;
            if (found.TryGetValue(name, out type))
                return type;
            type = Search(name);
            if (type == null)
            {
                try
                {
                    Assembly.Load("Assembly-CSharp");
                }
                catch (Exception)
                {
                }
                type = Search(name);
            }
            if (type != null)
                found[name] = type;
            return type;
        }

        static Type Search(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                Type type = assembly.GetType(name);
                if (type != null)
                    return type;
            }
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && (type.Name == name || type.FullName.Replace('+', '.') == name))
                        return type;
                }
            }
            return null;
        }
    }
}
