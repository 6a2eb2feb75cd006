// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by code that the host registers
// under a scene name (SceneManager.RegisterScene); loading runs it, and the objects it makes belong to
// that scene. There is also a scene for DontDestroyOnLoad objects and one for assets (prefabs).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>The engine's record of one scene.</summary>
    internal sealed class SceneData
    {
        static int s_NextHandle = 1;

        internal readonly int m_Handle = s_NextHandle++;
        internal readonly string m_Name;
        internal readonly bool m_IsAssetScene;
        internal bool m_Loaded;

        internal SceneData(string name, bool isAssetScene)
        {
            m_Name = name;
            m_IsAssetScene = isAssetScene;
        }

        /// <summary>Objects of a live scene get messages and updates; assets and scenes being built do not.</summary>
        internal bool IsLive { get { return m_Loaded && !m_IsAssetScene; } }

        internal List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in World.GameObjects)
            {
                if (!go.m_Destroyed && go.transform.parent == null && go.m_Scene == this)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name { get { return m_Data != null ? m_Data.m_Name : null; } }

        public int handle { get { return m_Data != null ? m_Data.m_Handle : 0; } }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Data == m_Data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Registered = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active;
        static SceneData s_Building;
        static SceneData s_Assets;
        static SceneData s_DontDestroyOnLoad;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Back to one loaded, empty launch scene; registrations dropped (the host's Reset).</summary>
        internal static void Reset()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Building = null;
            s_Assets = new SceneData("Assets", true);
            s_DontDestroyOnLoad = new SceneData("DontDestroyOnLoad", false);
            s_DontDestroyOnLoad.m_Loaded = true;
            s_Active = new SceneData("Launch", false);
            s_Active.m_Loaded = true;
            s_Loaded.Add(s_Active);
        }

        internal static SceneData AssetScene { get { return s_Assets; } }

        internal static SceneData DontDestroyOnLoadScene { get { return s_DontDestroyOnLoad; } }

        /// <summary>The scene a new GameObject joins: the asset scene while the host builds assets, the scene being loaded, or the active one.</summary>
        internal static SceneData SceneForNewObjects
        {
            get
            {
                if (EngineHost.BuildingAssets)
                {
                    return s_Assets;
                }
                return s_Building ?? s_Active;
            }
        }

        //------------------------------------------------------------------------------------------------
        // Host

        /// <summary>(Host) Registers the code that builds a scene's root objects when the scene is loaded.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Registered[name] = build;
        }

        //------------------------------------------------------------------------------------------------
        // Loading

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads the scene now (Single: the objects of the other scenes, but DontDestroyOnLoad ones, are destroyed).</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (CheckRegistered(sceneName))
            {
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads the scene at the start of the next frame; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CheckRegistered(sceneName))
            {
                return null;
            }
            return new AsyncOperation(() => Load(sceneName, mode));
        }

        static bool CheckRegistered(string sceneName)
        {
            if (s_Registered.ContainsKey(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData loaded in s_Loaded.ToArray())
                {
                    foreach (GameObject root in loaded.Roots())
                    {
                        Object.DestroyImmediate(root);
                    }
                }
                s_Loaded.Clear();
            }
            SceneData scene = new SceneData(sceneName, false);
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
            }
            SceneData previous = s_Building;
            s_Building = scene;
            try
            {
                s_Registered[sceneName]();
            }
            catch (Exception e)
            {
                World.ReportException(e, null);
            }
            finally
            {
                s_Building = previous;
            }
            scene.m_Loaded = true;
            foreach (GameObject root in scene.Roots())
            {
                root.RefreshHierarchy();
            }
        }

        //------------------------------------------------------------------------------------------------
        // Queries

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        /// <summary>The loaded scene with that name, or an invalid scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            return new Scene(s_Loaded.Find(s => s.m_Name == name));
        }

        /// <summary>Moves every root object of the source scene into the destination scene and unloads the source.</summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            if (sourceScene.m_Data == null || destinationScene.m_Data == null || sourceScene == destinationScene)
            {
                return;
            }
            foreach (GameObject root in sourceScene.m_Data.Roots())
            {
                root.MoveToScene(destinationScene.m_Data);
            }
            sourceScene.m_Data.m_Loaded = false;
            s_Loaded.Remove(sourceScene.m_Data);
            if (s_Active == sourceScene.m_Data)
            {
                s_Active = destinationScene.m_Data;
            }
        }
    }
}
