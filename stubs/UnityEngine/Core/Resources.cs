// Stand-in for Unity's Resources: data files from the Resources folder beside the program, registered assets, or blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which returns null for a missing path, this stub makes a blank placeholder
    /// named after the last part of the path. It gives null only when a TextAsset is asked for, or
    /// a type that is abstract or has no parameterless constructor. Results are cached per path and
    /// type. Data files come from a Resources folder beside the program and are tried by extension
    /// in a fixed order.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_extensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

        /// <summary>The folder the data files are read from: Resources beside the program.</summary>
        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>Runner API: makes Load(path) return this asset (a prefab made with GameObject.CreateAsset...).</summary>
        public static void Register(string path, Object asset)
        {
            s_registered[Normalize(path)] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// A registered asset, else a data file as a TextAsset, else a blank placeholder of the type
        /// asked (a GameObject for none), named after the path's last part; null for a missing TextAsset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            if (s_registered.TryGetValue(key, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (s_loaded.TryGetValue((key, systemTypeInstance), out Object loaded) && loaded)
            {
                return loaded;
            }
            Object result = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                result = LoadText(key);
            }
            if (result == null && systemTypeInstance != typeof(TextAsset))
            {
                result = Placeholder(key, systemTypeInstance);
            }
            if (result != null)
            {
                s_loaded[(key, systemTypeInstance)] = result;
            }
            return result;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> list = new List<Object>(Engine.FindAll(type, true));
            foreach (Object o in s_loaded.Values)
            {
                if (o && type.IsInstanceOfType(o) && !list.Contains(o))
                {
                    list.Add(o);
                }
            }
            return list.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static TextAsset LoadText(string key)
        {
            string basePath = Path.Combine(Folder, key);
            foreach (string extension in s_extensions)
            {
                if (File.Exists(basePath + extension))
                {
                    return new TextAsset(Path.GetFileName(key), File.ReadAllBytes(basePath + extension));
                }
            }
            return null;
        }

        private static Object Placeholder(string key, Type type)
        {
            string name = key.Substring(key.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                return GameObject.CreateAsset(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return GameObject.CreateAsset(name).AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_loaded.Clear();
        }
    }
}
