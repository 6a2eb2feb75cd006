using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The screen flow through the game's Flow.xml: views are prefabs registered at the paths the XML names.
/// The main camera is orthographic with one world unit per pixel, centred on the world origin.
/// </summary>
public class FlowTests : GameTest
{
    /// <summary>A view that records the steps of its life cycle, as the game's views override them.</summary>
    class RecordingView : View
    {
        /// <summary>Every view's steps in order, as "MainMenu Loaded".</summary>
        public static readonly List<string> s_Log = new List<string>();

        public readonly List<string> m_Steps = new List<string>();

        public Dictionary<string, object> Parameters
        {
            get { return m_Parameters; }
        }

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);
            Record("Loaded");
        }

        protected override void OnViewOpened()
        {
            base.OnViewOpened();
            Record("Opened");
        }

        protected override void OnFocusLost()
        {
            base.OnFocusLost();
            Record("FocusLost");
        }

        protected override void OnFocusGain()
        {
            base.OnFocusGain();
            Record("FocusGain");
        }

        protected override void OnViewClosed()
        {
            base.OnViewClosed();
            Record("Closed");
        }

        void Record(string step)
        {
            m_Steps.Add(step);
            s_Log.Add(name.Replace("(Clone)", "") + " " + step);
        }
    }

    /// <summary>A view whose closing sequence takes 0.1 s.</summary>
    class SlowClosingView : RecordingView
    {
        protected override void StartClosingSequence()
        {
            Invoke("FinishClosing", 0.1f);
        }

        void FinishClosing()
        {
            base.StartClosingSequence();
        }
    }

    static readonly Vector2 CENTRE = new Vector2(512f, 384f);

    /// <summary>Registers a view prefab; with an action, it holds an ActionUIButton of that action at the centre.</summary>
    static void ViewPrefab(string path, System.Type viewType, string buttonAction)
    {
        Prefab(path, () =>
        {
            GameObject view = Make(path.Substring(path.LastIndexOf('/') + 1), null, viewType);
            if (buttonAction != null)
            {
                GameObject button = Make("Button", view.transform, typeof(BoxCollider), typeof(ActionUIButton));
                button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                Set(button.GetComponent<ActionUIButton>(), "m_ActionKey", buttonAction);
            }
            return view;
        });
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void AButtonMovesToTheNextViewAPopupClosesBackToItAndTheBackKeyIsRaised()
    {
        MakeMainCamera();
        ViewPrefab("Prefabs/Views/MainMenu", typeof(RecordingView), "GO_TO_THEME_SELECTION");
        ViewPrefab("Prefabs/Views/ThemeSelection", typeof(RecordingView), null);
        ViewPrefab("Prefabs/Views/MessageBox", typeof(View), "CLOSE");

        FlowManager.Instance.Launch("XML/Flow", "MAIN_MENU");
        EngineHost.RunFrames(1);
        RecordingView mainMenu = (RecordingView)FlowManager.Instance.CurrentView;
        Assert.Equal(new[] { "Loaded", "Opened" }, mainMenu.m_Steps);

        // The main menu's button fires: the main menu closes and the theme selection opens with FROM set.
        TapScreen(CENTRE);
        EngineHost.RunFrames(1);
        RecordingView themeSelection = (RecordingView)FlowManager.Instance.CurrentView;
        Assert.Equal(new[] { "Loaded", "Opened", "Closed" }, mainMenu.m_Steps);
        Assert.True(mainMenu == null);
        Assert.Equal(new[] { "Loaded", "Opened" }, themeSelection.m_Steps);
        Assert.Equal("MAIN_MENU", themeSelection.Parameters["FROM"]);
        Assert.Equal("GO_TO_THEME_SELECTION", themeSelection.Parameters["ACTION"]);
        Assert.Equal("MAIN_MENU", FlowManager.Instance.FromViewKey);

        // A message box opens over it; its CLOSE button gives the theme selection its focus back, not a reload.
        FlowManager.Instance.TriggerAction("GO_TO_MESSAGE_BOX_POPUP");
        EngineHost.RunFrames(1);
        View messageBox = FlowManager.Instance.CurrentView;
        Assert.IsType<View>(messageBox);
        Assert.Equal(new[] { "Loaded", "Opened", "FocusLost" }, themeSelection.m_Steps);

        TapScreen(CENTRE);
        Assert.Same(themeSelection, FlowManager.Instance.CurrentView);
        Assert.True(messageBox == null);
        Assert.Equal(new[] { "Loaded", "Opened", "FocusLost", "FocusGain" }, themeSelection.m_Steps);
        Assert.Equal("MESSAGE_BOX", themeSelection.Parameters["FROM"]);
        Assert.Equal("CLOSE", themeSelection.Parameters["ACTION"]);
        Assert.Equal("CLOSE", FlowManager.Instance.PreviousActionKey);

        // The Android back key.
        int backPressed = 0;
        FlowManager.Instance.OnBackButtonPressed += () => backPressed++;
        Input.SimulateKeyDown(KeyCode.Escape);
        EngineHost.RunFrames(1);
        Assert.Equal(1, backPressed);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ActionsTriggeredWhileTheViewsChangeRunInTurnOnceTheChangeIsDone()
    {
        RecordingView.s_Log.Clear();
        ViewPrefab("Prefabs/Views/MainMenu", typeof(SlowClosingView), null);
        ViewPrefab("Prefabs/Views/ThemeSelection", typeof(RecordingView), null);
        ViewPrefab("Prefabs/Views/MessageBox", typeof(RecordingView), null);
        FlowManager.Instance.Launch("XML/Flow", "MAIN_MENU");
        EngineHost.RunFrames(1);

        // As GameplayController opens a step and a popup step over it, back to back.
        FlowManager.Instance.TriggerAction("GO_TO_THEME_SELECTION");
        FlowManager.Instance.TriggerAction("GO_TO_MESSAGE_BOX_POPUP");
        EngineHost.RunSeconds(0.3f);

        Assert.Equal(new[] { "MainMenu Loaded", "MainMenu Opened", "MainMenu Closed",
                             "ThemeSelection Loaded", "ThemeSelection Opened", "ThemeSelection FocusLost",
                             "MessageBox Loaded", "MessageBox Opened" }, RecordingView.s_Log);
        Assert.Equal("THEME_SELECTION", ((RecordingView)FlowManager.Instance.CurrentView).Parameters["FROM"]);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AnUnknownActionOrACloseWithNoPopupIsLoggedAndLeavesTheViewInPlace()
    {
        ViewPrefab("Prefabs/Views/MainMenu", typeof(RecordingView), null);
        FlowManager.Instance.Launch("XML/Flow", "MAIN_MENU");
        EngineHost.RunFrames(1);
        RecordingView mainMenu = (RecordingView)FlowManager.Instance.CurrentView;

        List<string> errors = Logged(() =>
        {
            FlowManager.Instance.TriggerAction("GO_TO_NOWHERE");
            FlowManager.Instance.TriggerAction("CLOSE");
            EngineHost.RunFrames(2);
        }, LogType.Error);

        Assert.Same(mainMenu, FlowManager.Instance.CurrentView);
        Assert.Equal(new[] { "Loaded", "Opened" }, mainMenu.m_Steps);
        Assert.Equal(2, errors.Count);
    }
}
