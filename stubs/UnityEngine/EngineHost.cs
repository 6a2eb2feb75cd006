// The host's side of the engine stand-in (not a Unity type): runs the player loop frame by frame, resets
// the world between tests, and sends application events. See also the host members of Resources,
// SceneManager, Input, Screen, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds of game time per frame (before Time.timeScale); 1/30 s by default.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Exceptions thrown by messages, coroutines and invokes (logged and recorded; the loop goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// While true, new GameObjects are assets (prefabs): their scripts get no messages (no Awake) and no
        /// updates, and Find does not see them; Instantiate clones them into the scene.
        /// </summary>
        public static bool BuildingAssets;

        /// <summary>Raised at the end of Reset so that other stand-ins (plugins, services) go back to their defaults too.</summary>
        public static event Action Resetting;

        internal static bool InFrame { get; private set; }

        //------------------------------------------------------------------------------------------------
        // Running

        /// <summary>Runs n frames.</summary>
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs ceil(seconds / FrameTime) frames.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        /// <summary>Runs frames until the condition holds (checked before each frame and after the last); returns whether it did.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        /// <summary>One frame of the player loop.</summary>
        static void RunFrame()
        {
            InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                AsyncOperation.CompletePending();
                Input.BeginFrame();
                Physics2D.Step(Time.deltaTime);

                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (Component c in World.Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        scripts.Add(mb);
                    }
                }
                foreach (MonoBehaviour mb in scripts)
                {
                    if (!mb.m_Started && IsRunning(mb))
                    {
                        mb.m_Started = true;
                        World.SendMessageIfPresent(mb, "Start");
                    }
                }
                SendToStarted(scripts, "Update");

                Scheduler.RunInvokes();
                Scheduler.ResumeCoroutines();

                foreach (Component c in World.Components.ToArray())
                {
                    if (!(c is MonoBehaviour) && !c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        try
                        {
                            c.EngineUpdate(Time.deltaTime);
                        }
                        catch (Exception e)
                        {
                            World.ReportException(e, c);
                        }
                    }
                }

                SendToStarted(scripts, "LateUpdate");
                SendToStarted(scripts, "OnGUI");
                Scheduler.ResumeEndOfFrame();
                World.FlushDestroyQueue();
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
            }
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy;
        }

        static void SendToStarted(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.m_Started && IsRunning(mb))
                {
                    World.SendMessageIfPresent(mb, message);
                }
            }
        }

        //------------------------------------------------------------------------------------------------
        // Reset

        /// <summary>
        /// A clean world: every object destroyed now (OnDisable/OnDestroy run), registrations (Resources,
        /// scenes) cleared, Time, Input, Screen and Application back to their defaults, PlayerPrefs empty in
        /// a fresh folder under the temp directory (Application.persistentDataPath), Random reseeded,
        /// Exceptions cleared.
        /// </summary>
        public static void Reset()
        {
            BuildingAssets = false;
            foreach (GameObject go in World.GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            World.DestroyQueue.Clear();
            World.Compact();
            Scheduler.Clear();
            AsyncOperation.ClearPending();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "EngineHost", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Application.Reset(folder);
            PlayerPrefs.ReloadFromDisk();
            Random.InitState(0);
            FrameTime = 1f / 30f;
            if (Resetting != null)
            {
                Resetting();
            }
            Exceptions.Clear();
        }
    }
}
