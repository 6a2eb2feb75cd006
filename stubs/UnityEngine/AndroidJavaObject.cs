// Stand-in for Unity's AndroidJavaObject, a Java object reached over JNI on Android. There is no Java here:
// an argument JNI cannot pass (a C# enum, for one) throws, as on a device, and any Java class does nothing
// (Call<T> returns default(T)) except one, played here and kept small: "com.NativeMoviePlayer.MoviePlayerController",
// the native movie player plugin, a device with one screen.
//  - PlayFromAsset / PlayYouTubeVideo / PlayURL play a movie (replacing the one playing) for MovieLength seconds
//    of real time (host-settable), then call OnMovieCompleted by SendMessage on the GameObject named by
//    SetUnityObjectName, as the plugin does.
//  - SkipMovie() (host: the user taps the player's own skip button) ends it with OnMovieSkipped instead, once the
//    SetDelayValue delay has passed.
//  - Close stops the movie. AssetExists(path) tells whether the file is under Application.streamingAssetsPath
//    (the APK's assets). Its other calls (SetBooleanVariable, SetScale, SetYouTubeVideoParameters) change nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        const string MOVIE_PLAYER_CLASS = "com.NativeMoviePlayer.MoviePlayerController";
        const float DEFAULT_MOVIE_LENGTH = 3f;

        /// <summary>(host) Seconds of real time a movie plays; back to 3 s when the engine resets.</summary>
        public static float MovieLength = DEFAULT_MOVIE_LENGTH;

        // The movie on the device's screen, if one plays.
        static MovieScreen s_Screen;

        readonly string m_ClassName;
        string m_UnityObjectName;
        float m_SkipDelay;

        static AndroidJavaObject()
        {
            EngineHost.Resetting += delegate { MovieLength = DEFAULT_MOVIE_LENGTH; };
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            CheckArguments(args);
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            CheckArguments(args);
            if (m_ClassName != MOVIE_PLAYER_CLASS)
            {
                return;
            }

            switch (methodName)
            {
                case "SetUnityObjectName":
                    m_UnityObjectName = (string)args[0];
                    break;
                case "SetDelayValue":
                    m_SkipDelay = (int)args[0] / 1000f;
                    break;
                case "PlayFromAsset":
                case "PlayYouTubeVideo":
                case "PlayURL":
                    CloseMovie();
                    GameObject screen = new GameObject("MoviePlayerController");
                    Object.DontDestroyOnLoad(screen);
                    s_Screen = screen.AddComponent<MovieScreen>();
                    s_Screen.m_UnityObjectName = m_UnityObjectName;
                    s_Screen.m_SkipDelay = m_SkipDelay;
                    break;
                case "Close":
                    CloseMovie();
                    break;
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            CheckArguments(args);
            if (m_ClassName == MOVIE_PLAYER_CLASS && methodName == "AssetExists")
            {
                return (T)(object)File.Exists(Path.Combine(Application.streamingAssetsPath, (string)args[0]));
            }
            return default(T);
        }

        /// <summary>
        /// (host) The user taps the movie player's own skip button: once the skip delay has passed, the movie
        /// ends with OnMovieSkipped. Returns whether it did.
        /// </summary>
        public static bool SkipMovie()
        {
            if (s_Screen == null || s_Screen.m_Played < s_Screen.m_SkipDelay)
            {
                return false;
            }
            s_Screen.End("OnMovieSkipped");
            return true;
        }

        static void CloseMovie()
        {
            if (s_Screen != null)
            {
                Object.DestroyImmediate(s_Screen.gameObject);
            }
            s_Screen = null;
        }

        static void CheckArguments(object[] args)
        {
            foreach (object arg in args ?? new object[0])
            {
                if (arg != null && !(arg.GetType().IsPrimitive || arg is string || arg is Array || arg is AndroidJavaObject))
                {
                    throw new Exception("JNI: Unknown argument type '" + arg.GetType() + "'");
                }
            }
        }

        /// <summary>The native movie on screen: it plays in real time, then tells the named GameObject.</summary>
        sealed class MovieScreen : Component
        {
            internal string m_UnityObjectName;
            internal float m_SkipDelay;
            internal float m_Played;

            internal override void EngineUpdate(float deltaTime)
            {
                m_Played += Time.unscaledDeltaTime;
                if (m_Played >= MovieLength)
                {
                    End("OnMovieCompleted");
                }
            }

            internal void End(string message)
            {
                CloseMovie();
                GameObject receiver = GameObject.Find(m_UnityObjectName ?? string.Empty);
                if (receiver == null)
                {
                    Debug.LogWarning("MoviePlayerController: no GameObject named " + m_UnityObjectName + " for " + message);
                    return;
                }
                receiver.SendMessage(message, string.Empty);
            }
        }
    }
}
