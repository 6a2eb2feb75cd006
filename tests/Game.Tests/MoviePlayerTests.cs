using System.Collections.Generic;
using TelraTia.VideoResources;
using UnityEngine;
using Xunit;

/// <summary>
/// The native movie player: NativeMoviePlayer.Play opens the player view through the flow, the device's
/// movie player (the AndroidJavaObject stand-in) plays the movie, and the view hands on to the resource's
/// action. The main camera is orthographic with one world unit per pixel, centred on the world origin.
/// </summary>
public class MoviePlayerTests : GameTest, System.IDisposable
{
    static readonly Vector2 CENTRE = new Vector2(512f, 384f);
    // The skip and action buttons sit 300 pixels below the centre.
    static readonly Vector2 BUTTON = new Vector2(512f, 84f);

    readonly List<string> m_Log = new List<string>();

    public MoviePlayerTests()
    {
        Application.logMessageReceived += Record;
    }

    void System.IDisposable.Dispose()
    {
        Application.logMessageReceived -= Record;
        Dispose();
    }

    void Record(string condition, string stackTrace, LogType type)
    {
        m_Log.Add(condition);
    }

    /// <summary>The camera, the views around the movie and the player view prefab, with a skip or an action component.</summary>
    void MakeWorld(bool withActionComponent = false)
    {
        MakeMainCamera();

        Prefab("Prefabs/Views/Splash", () => Make("Splash", null, typeof(View)));
        Prefab("Prefabs/Views/MainMenu", () => Make("MainMenu", null, typeof(View)));
        Prefab("Prefabs/Views/NativeMoviePlayer", () =>
        {
            GameObject view = Make("NativeMoviePlayer", null, typeof(NativeMoviePlayerView));
            System.Type componentType = withActionComponent ? typeof(NativeMoviePlayerActionComponent) : typeof(NativeMoviePlayerSkipComponent);
            System.Type buttonType = withActionComponent ? typeof(UIButton) : typeof(NativeMoviePlayerSkipButton);
            GameObject component = Make("Controls", view.transform, componentType);
            GameObject button = Make("Button", component.transform, typeof(BoxCollider), typeof(MeshRenderer), buttonType);
            button.transform.localPosition = new Vector3(0f, -300f, 0f);
            button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            Set(component.GetComponent(componentType), "m_Button", button.GetComponent(buttonType));
            Set(component.GetComponent(componentType), "m_SubjectsList", new List<Subject> { (Subject)button.GetComponent(buttonType) });
            return view;
        });

        FlowManager.Instance.Launch("XML/Flow", "SPLASH");
        EngineHost.RunFrames(1);
    }

    static StreamingAssetsVideoResource Intro(float skipDelay = 0f)
    {
        return Set(Movie("Intro", "GO_TO_MAIN_MENU"), "m_SkipDelay", skipDelay);
    }

    static Dictionary<string, object> MainMenuParameters()
    {
        View view = FlowManager.Instance.CurrentView;
        Assert.Equal("MainMenu(Clone)", view.name);
        return Parameters(view);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void AMoviePlaysToItsEndThenTheFlowTakesItsActionNotSkipped()
    {
        MakeWorld();
        AndroidJavaObject.MovieLength = 2f;
        StreamingAssetsVideoResource intro = Intro();

        NativeMoviePlayer.Play(intro);
        EngineHost.RunFrames(1);
        Assert.True(NativeMoviePlayer.IsPlaying);
        Assert.Contains("Telemetry: Intro.Game_Started", m_Log);

        // The movie plays its length, then the flow moves on to the resource's action.
        EngineHost.RunSeconds(1.5f);
        Assert.True(NativeMoviePlayer.IsPlaying);
        EngineHost.RunSeconds(1f);

        Assert.False(NativeMoviePlayer.IsPlaying);
        Dictionary<string, object> parameters = MainMenuParameters();
        Assert.Equal(false, parameters["SKIPPED"]);
        Assert.Equal("NATIVE_MOVIE_PLAYER", parameters["FROM"]);
        Assert.False(NativeMoviePlayer.LastMovieSkipped);
        Assert.Equal(1, intro.ViewCount);
        Assert.Contains("Telemetry: Intro.Game_Completed {result=not skipped}", m_Log);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ATapShowsTheSkipButtonWhichSkipsOnlyAfterTheSkipDelay()
    {
        MakeWorld();
        AndroidJavaObject.MovieLength = 10f;
        StreamingAssetsVideoResource intro = Intro(2f);
        NativeMoviePlayer.Play(intro);
        EngineHost.RunFrames(1);
        GameObject skipButton = FlowManager.Instance.CurrentView.GetComponentInChildren<NativeMoviePlayerSkipButton>(true).gameObject;
        Assert.False(skipButton.activeSelf);

        // A tap on the movie shows the skip button; skipping within the delay does nothing.
        TapScreen(CENTRE);
        Assert.True(skipButton.activeSelf);
        TapScreen(BUTTON);
        EngineHost.RunFrames(2);
        Assert.True(NativeMoviePlayer.IsPlaying);

        // After the delay the skip button ends the movie and the flow takes its action, skipped.
        EngineHost.RunSeconds(2f);
        TapScreen(BUTTON);
        EngineHost.RunFrames(1);

        Assert.False(NativeMoviePlayer.IsPlaying);
        Assert.Equal(true, MainMenuParameters()["SKIPPED"]);
        Assert.True(NativeMoviePlayer.LastMovieSkipped);
        Assert.Equal(0, intro.ViewCount);
        Assert.Contains("Telemetry: Intro.Game_Completed {result=skipped}", m_Log);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheActionButtonClosesTheMovieAndTheFlowTakesTheResourcesActionSkipped()
    {
        MakeWorld(withActionComponent: true);
        AndroidJavaObject.MovieLength = 2f;
        StreamingAssetsVideoResource intro = Intro();
        Set(intro, "m_UseActionButton", true);
        Set(intro, "m_ShowActionButtonAtStart", true);

        NativeMoviePlayer.Play(intro);
        EngineHost.RunFrames(1);
        TapScreen(BUTTON);
        EngineHost.RunFrames(1);

        // With no callback set, the view hands on to the resource's action; the closed movie never completes.
        Assert.Equal(true, MainMenuParameters()["SKIPPED"]);
        EngineHost.RunSeconds(3f);
        Assert.Equal(0, intro.ViewCount);
        AssertNoEngineExceptions();
    }
}
