// The host of the game, in place of Unity's player on a device: it makes the launch scene's object (a
// GameObject with AppLauncher), registers what the prefabs of the flow's first views hold, runs the engine's
// player loop for a bounded number of frames and prints the log (Debug writes it to standard output) with
// each view the flow brings on screen.
using System;
using System.Reflection;
using TelraTia.VideoResources;
using UnityEngine;

public static class Program
{
    // 10 s at 30 frames a second: the two intro movies play 3 s each on the device stand-in.
    private const int FRAMES = 300;

    //----------------------------------------------------------------------------------

    public static int Main()
    {
        RegisterPrefab("Prefabs/Views/Splash", () => MovieView("Splash", "LandanoSplashScreen", "GO_TO_INTRO"));
        RegisterPrefab("Prefabs/Views/Intro", () => MovieView("Intro", "Intro", "GO_TO_MAIN_MENU"));
        RegisterPrefab("Prefabs/Views/NativeMoviePlayer", () => new GameObject("NativeMoviePlayer").AddComponent<NativeMoviePlayerView>().gameObject);
        // The run ends at the main menu: its prefab is a bare View, without the menu's object graph.
        RegisterPrefab("Prefabs/Views/MainMenu", () => new GameObject("MainMenu").AddComponent<View>().gameObject);

        new GameObject("AppLauncher").AddComponent<AppLauncher>();

        View shownView = null;
        for (int frame = 1; frame <= FRAMES; frame++)
        {
            EngineHost.RunFrames(1);

            View currentView = FlowManager.IsInstanceNull ? null : FlowManager.Instance.CurrentView;
            if (currentView != shownView)
            {
                shownView = currentView;
                Console.WriteLine("Frame " + frame + ": the flow shows " + (shownView != null ? shownView.name : "nothing")
                    + " (after " + FlowManager.Instance.PreviousActionKey + " from " + FlowManager.Instance.FromViewKey + ")");
            }
        }

        Console.WriteLine(FRAMES + " frames run, " + EngineHost.Exceptions.Count + " exception(s)");
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }

    //----------------------------------------------------------------------------------

    /// <summary>A view that plays a movie (a StreamingAssets resource) which takes the flow action when it ends.</summary>
    private static GameObject MovieView(string name, string videoFileName, string onSkipOrCompleteAction)
    {
        StreamingAssetsVideoResource movie = ScriptableObject.CreateInstance<StreamingAssetsVideoResource>();
        SetField(movie, "m_VideoFileName", videoFileName);
        SetField(movie, "m_OnSkipOrCompleteAction", onSkipOrCompleteAction);

        GameObject view = new GameObject(name);
        view.AddComponent<View>();
        SetField(view.AddComponent<PlayMovieOnOpen>(), "m_Movie", movie);
        return view;
    }

    /// <summary>Builds a prefab as an asset (its scripts don't run) and registers it at its Resources path.</summary>
    private static void RegisterPrefab(string path, Func<GameObject> build)
    {
        EngineHost.BuildingAssets = true;
        try
        {
            Resources.Register(path, build());
        }
        finally
        {
            EngineHost.BuildingAssets = false;
        }
    }

    /// <summary>Sets a serialized field, as the inspector does.</summary>
    private static void SetField(object target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
