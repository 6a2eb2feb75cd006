// Stand-in for Unity's Application: paths (settable by the host), reachability, OpenURL and
// Quit recorded for the host to check, and the log callback.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get { return true; } }

        /// <summary>(Host-settable) Reachable by default.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>(Host-settable) The device language; English by default.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>The program's folder.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>(Host-settable) Where PlayerPrefs and saves live; EngineHost.Reset points it at a fresh temp folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static string version { get { return "1.0"; } }

        /// <summary>(Host) The URLs OpenURL was asked to open, in order.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>(Host) Whether Quit was called.</summary>
        public static bool IsQuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        public static void Quit()
        {
            IsQuitRequested = true;
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        internal static void Reset(string persistentPath)
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
            persistentDataPath = persistentPath;
            OpenedURLs.Clear();
            IsQuitRequested = false;
        }
    }
}
