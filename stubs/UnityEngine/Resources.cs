// Stand-in for Unity's Resources: loads by path (no extension) from, in order, the objects the host
// registered (prefabs built by a test or the example), the text files under Resources/ beside the program
// (as TextAsset), and, for missing art (textures, sounds, shaders, materials, meshes, clips), a blank
// placeholder; anything else that is missing is null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        static readonly string[] s_ArtTypes = { "Texture", "AudioClip", "Shader", "Material", "Mesh", "AnimationClip" };

        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        /// <summary>The folder the text files are read from.</summary>
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        //------------------------------------------------------------------------------------------------
        // Host

        /// <summary>
        /// (Host) Makes Load(path) return the object. A GameObject is moved into the asset scene with its
        /// children: it gets no messages or updates and Find does not see it; Instantiate clones it into the
        /// active scene. (Build it while EngineHost.BuildingAssets is true so that its scripts never Awake.)
        /// </summary>
        public static void Register(string path, Object asset)
        {
            s_Registered[Normalize(path)] = asset;
            GameObject go = asset as GameObject;
            if (go != null && go.transform.parent == null)
            {
                go.MoveToScene(SceneManagement.SceneManager.AssetScene);
            }
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Placeholders.Clear();
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        //------------------------------------------------------------------------------------------------
        // Load

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Object registered;
            if (s_Registered.TryGetValue(path, out registered) && registered)
            {
                return AsType(registered, systemTypeInstance);
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadText(path);
                if (text != null)
                {
                    return text;
                }
            }
            if (IsArt(systemTypeInstance))
            {
                Object placeholder;
                if (!s_Placeholders.TryGetValue((path, systemTypeInstance), out placeholder))
                {
                    placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
                    placeholder.name = path.Substring(path.LastIndexOf('/') + 1);
                    s_Placeholders[(path, systemTypeInstance)] = placeholder;
                }
                return placeholder;
            }
            return null;
        }

        /// <summary>The object itself when it has the type; for a prefab asked for a component type, that component.</summary>
        static Object AsType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string extension in s_TextExtensions)
            {
                string file = Path.Combine(Folder, path + extension);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }

        /// <summary>Art types (and their subclasses) come back as blank placeholders when missing.</summary>
        static bool IsArt(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine" && Array.IndexOf(s_ArtTypes, t.Name) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Every object directly in the folder: registered ones and text files.</summary>
        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] typed = new T[all.Length];
            Array.Copy(all, typed, all.Length);
            return typed;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string prefix = path.Length > 0 ? path + "/" : "";
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> entry in s_Registered)
            {
                if (entry.Key.StartsWith(prefix) && entry.Key.IndexOf('/', prefix.Length) < 0)
                {
                    Object asset = AsType(entry.Value, systemTypeInstance);
                    if (asset)
                    {
                        found.Add(asset);
                    }
                }
            }
            string folder = Path.Combine(Folder, path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file)) >= 0)
                    {
                        found.Add(LoadText(prefix + Path.GetFileNameWithoutExtension(file)));
                    }
                }
            }
            return found.ToArray();
        }

        //------------------------------------------------------------------------------------------------
        // Async and unloading

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        /// <summary>Like Load; the request is done at the start of the next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        /// <summary>Forgets a placeholder so that the next Load makes a fresh one; other assets stay.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<(string, Type), Object> entry in new List<KeyValuePair<(string, Type), Object>>(s_Placeholders))
            {
                if (ReferenceEquals(entry.Value, assetToUnload))
                {
                    s_Placeholders.Remove(entry.Key);
                }
            }
        }

        /// <summary>Nothing to free here; the operation is done at the start of the next frame.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(null);
        }
    }
}
