using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Touch dispatch and the button's press rules, through TouchManager as the engine's Input feeds it.
/// The main camera is orthographic with one world unit per pixel, centred on the world origin.
/// </summary>
public class TouchTests : GameTest
{
    class Recorder : IObserver
    {
        public readonly List<object> m_Args = new List<object>();

        public void OnNotify(ISubject aSubject, object aArgs)
        {
            m_Args.Add(aArgs);
        }
    }

    static readonly Vector2 CENTRE = new Vector2(512f, 384f);

    static GameObject MakeTouchable(string name, Type type, float size)
    {
        GameObject go = Make(name, null, typeof(BoxCollider));
        go.GetComponent<BoxCollider>().size = new Vector3(size, size, 1f);
        go.AddComponent(type);
        return go;
    }

    static void Tap(Vector2 down, Vector2 up)
    {
        Input.SimulateTouch(0, down, TouchPhase.Began);
        EngineHost.RunFrames(1);
        if (!up.Equals(down))
        {
            Input.SimulateTouch(0, up, TouchPhase.Moved);
            EngineHost.RunFrames(1);
        }
        Input.SimulateTouch(0, up, TouchPhase.Ended);
        EngineHost.RunFrames(1);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void ATouchGoesDownThePrioritiesToTheHandlersItHitsUntilOneSwallowsIt()
    {
        MakeMainCamera();
        // The button is on the GUI layer: it is hit through the GUI camera, which looks at x = 1000.
        MakeCamera(CameraManager.GUI_CAMERA_NAME, new Vector3(1000f, 0f, -10f));
        GameObject buttonObject = Make("Button");
        buttonObject.layer = LayerMask.NameToLayer(CameraManager.GUI_LAYER_NAME);
        buttonObject.transform.position = new Vector3(1000f, 0f, 0f);
        buttonObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        UIButton button = buttonObject.AddComponent<UIButton>();
        int fired = 0;
        button.ButtonFiredResponse += () => fired++;

        // Above the back object: a handler that does not swallow (priority High); the back one swallows (Medium).
        TouchableObject glass = MakeTouchable("Glass", typeof(TouchableObject), 400f).GetComponent<TouchableObject>();
        Set(glass, "m_TouchPriority", TouchHandler.Priority.High);
        Set(glass, "m_SwallowTouches", false);
        Set(glass, "m_IsDraggable", false);
        TouchableObject back = MakeTouchable("Back", typeof(TouchableObject), 400f).GetComponent<TouchableObject>();
        Set(back, "m_IsDraggable", false);
        Recorder glassRecorder = new Recorder();
        Recorder backRecorder = new Recorder();
        glass.RegisterObserver(glassRecorder);
        back.RegisterObserver(backRecorder);
        EngineHost.RunFrames(1);

        Tap(CENTRE, CENTRE);
        Assert.Equal(1, fired);
        Assert.Empty(glassRecorder.m_Args);
        Assert.Empty(backRecorder.m_Args);

        Vector2 offButton = CENTRE + new Vector2(150f, 0f);
        Tap(offButton, offButton);
        Assert.Equal(1, fired);
        object[] touched = { TouchableComponent.TouchableComponentState.TouchBegan, TouchableComponent.TouchableComponentState.TouchEnded };
        Assert.Equal(touched, glassRecorder.m_Args.ToArray());
        Assert.Equal(touched, backRecorder.m_Args.ToArray());

        // Off every collider nobody is touched.
        Tap(new Vector2(10f, 10f), new Vector2(10f, 10f));
        Assert.Equal(2, backRecorder.m_Args.Count);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AButtonFiresOnlyWhenReleasedOnItAndEnabledAndItsObserversReadTheEventTheyTest()
    {
        MakeMainCamera();
        UIButton button = MakeTouchable("Button", typeof(UIButton), 100f).GetComponent<UIButton>();
        Recorder recorder = new Recorder();
        button.RegisterObserver(recorder);
        int fired = 0;
        button.ButtonFiredResponse += () => fired++;

        Tap(CENTRE, CENTRE);
        Assert.Equal(1, fired);
        Assert.Equal(3, recorder.m_Args.Count);
        // Down, up, fire, as PopStarManager, PrincessMinigameView/PayoffView, ThemeSelectionView and PhotoTakingManager read them.
        Assert.True((UIState)recorder.m_Args[0] == UIState.eButtonDown);
        Assert.True((eButtonEvent)recorder.m_Args[1] == eButtonEvent.ON_UP && (UIState)recorder.m_Args[1] == UIState.eButtonUp);
        Assert.True((int)recorder.m_Args[2] == 4 && recorder.m_Args[2] is ButtonComponent.ButtonState);
        Assert.True((TransformableController.TouchStates)recorder.m_Args[2] == TransformableController.TouchStates.DRAG);
        Assert.True(button.IsFired(button, recorder.m_Args[2]));

        // Pressed, then released off the button: up and cancel, no fire.
        recorder.m_Args.Clear();
        Tap(CENTRE, CENTRE + new Vector2(200f, 0f));
        Assert.Equal(1, fired);
        Assert.True(button.IsCanceled(button, recorder.m_Args[recorder.m_Args.Count - 1]));
        Assert.DoesNotContain((object)ButtonComponent.ButtonState.ButtonFire, recorder.m_Args);

        // A disabled button is not pressed at all.
        recorder.m_Args.Clear();
        button.SetEnabled(false);
        Tap(CENTRE, CENTRE);
        Assert.Equal(1, fired);
        Assert.Empty(recorder.m_Args);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AToggleButtonPressedAndReleasedOffItKeepsTheSpriteOfItsState()
    {
        MakeMainCamera();
        UIToggleButton toggle = MakeTouchable("Toggle", typeof(UIToggleButton), 100f).GetComponent<UIToggleButton>();
        AlriLix sprite = Sprite("Sprite", toggle.transform, Atlas(toggle.transform, "Up", "Down"));
        Set(Set(Set(toggle, "m_Sprite", sprite), "m_ButtonUpSpriteName", "Up"), "m_ButtonDownSpriteName", "Down");

        Tap(CENTRE, CENTRE);
        Assert.Equal("Down", sprite.CurrentSprite);
        Tap(CENTRE, CENTRE + new Vector2(200f, 0f));
        Assert.Equal("Down", sprite.CurrentSprite);

        Tap(CENTRE, CENTRE);
        Tap(CENTRE, CENTRE + new Vector2(200f, 0f));
        Assert.Equal("Up", sprite.CurrentSprite);
        AssertNoEngineExceptions();
    }
}
