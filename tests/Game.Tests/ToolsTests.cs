using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The tools with no caller in the game: the scripted event loaders, the asset loader, the scroll-tray
/// kit and the in-app log console.
/// </summary>
public class ToolsTests : GameTest
{
    /// <summary>The owner or listener the scripts call: it records each call with its arguments.</summary>
    public class Actor
    {
        public readonly List<string> m_Calls = new List<string>();

        public void Say(string text, int times)
        {
            m_Calls.Add("Say " + text + " " + times);
        }

        public void Wait()
        {
            m_Calls.Add("Wait");
        }

        public void Move(float distance, bool fast)
        {
            m_Calls.Add("Move " + distance + " " + fast);
        }
    }

    /// <summary>An animated sprite that records its frame events; its behaviour steps each frame.</summary>
    public class FrameEventSprite : LandanoAnimatedSprite
    {
        public readonly List<int> m_Events = new List<int>();
        public AlriLixAnimationBehaviour m_Behaviour;

        public override void TriggerFrameEvent(int frame)
        {
            m_Events.Add(frame);
        }

        void Update()
        {
            m_Behaviour.Update();
        }
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void AScriptedSequenceRunsItsEventsOnTheOwnerWaitsOnABlockingOneAndCallsBackAtItsEnd()
    {
        Resources.Register("XML/Scripts/Intro", new TextAsset(
            "<Sequences>" +
            "<Sequence key=\"INTRO\" blocking=\"true\">" +
            "<Event function=\"Say\" blocking=\"false\"><Parameters><string>hello</string><int>2</int></Parameters></Event>" +
            "<Event function=\"Wait\" blocking=\"true\"/>" +
            "<Event function=\"Move\" blocking=\"false\"><Parameters><float>1.5</float><bool>true</bool></Parameters></Event>" +
            "</Sequence>" +
            "<Sequence key=\"OUTRO\" blocking=\"true\"><Event function=\"Wait\" blocking=\"false\"/></Sequence>" +
            "</Sequences>"));
        Actor owner = new Actor();
        List<string> completed = new List<string>();
        ScriptedEventLoader loader = new ScriptedEventLoader(owner);
        // The script's point decimals read the same on a device that writes a comma.
        InGerman(() => loader.LoadEventScript("XML/Scripts/Intro"));

        loader.PlayFirstSequence(key => completed.Add(key));

        Assert.Equal(new[] { "Say hello 2", "Wait" }, owner.m_Calls);
        Assert.Empty(completed);

        // The owner is done with the blocking event: the sequence goes on to its end, and stops there.
        loader.LoadNextEvent();

        Assert.Equal(new[] { "Say hello 2", "Wait", "Move 1.5 True" }, owner.m_Calls);
        Assert.Equal(new[] { "INTRO" }, completed);

        // A completion callback may play the next sequence past the last one, or another one: the flow is left to it.
        owner.m_Calls.Clear();
        loader.PlaySequenceWithKey("OUTRO", key => loader.PlayNextSequence());
        loader.PlaySequenceWithKey("OUTRO", key => loader.PlaySequenceWithKey("INTRO"));
        loader.LoadNextEvent();

        Assert.Equal(new[] { "Wait", "Wait", "Say hello 2", "Wait", "Move 1.5 True" }, owner.m_Calls);
    }

    [Fact]
    public void AnEventScriptRunsItsTreeOnTheRegisteredListenersInOrder()
    {
        Resources.Register("XML/Scripts/Tree", new TextAsset(
            "<Script><Event><Component>Actor</Component><Function>Say</Function><Blocking>false</Blocking>" +
            "<Parameters><string>root</string><int>1</int></Parameters>" +
            "<ChildNodes>" +
            "<Event><Component>Actor</Component><Function>Wait</Function><Blocking>yes</Blocking>" +
            "<ChildNodes><Event><Component>Actor</Component><Function>Say</Function><Blocking>false</Blocking>" +
            "<Parameters><string>inner</string><int>3</int></Parameters></Event></ChildNodes></Event>" +
            "<Event><Component>Nobody</Component><Function>Wait</Function><Blocking>true</Blocking></Event>" +
            "<Event><Component>Actor</Component><Function>Move</Function><Blocking>false</Blocking>" +
            "<Parameters><float>2</float><bool>no</bool></Parameters></Event>" +
            "</ChildNodes></Event></Script>"));
        Actor actor = new Actor();
        ScriptManager.Instance.RegisterListener("Actor", actor);
        ScriptManager.Instance.m_EventScript = "XML/Scripts/Tree";
        ScriptManager.Instance.LoadEventScript();

        ScriptManager.Instance.MoveToRoot();

        Assert.Equal(new[] { "Say root 1", "Wait" }, actor.m_Calls);

        // The blocking event's listener lets the script go on: its child, then its siblings (an event with
        // no listener is passed over).
        ScriptManager.Instance.LoadNextEvent();

        Assert.Equal(new[] { "Say root 1", "Wait", "Say inner 3", "Move 2 False" }, actor.m_Calls);

        // A grouping event (no listener, no Blocking of its own) passes on to its children; an event without a
        // Blocking of its own does not wait, though its child does; a point decimal reads the same on a device
        // that writes a comma.
        Resources.Register("XML/Scripts/Group", new TextAsset(
            "<Script><Event><ChildNodes><Event><Component>Actor</Component><Function>Move</Function>" +
            "<Parameters><float>2.5</float><bool>yes</bool></Parameters><ChildNodes><Event><Component>Actor</Component>" +
            "<Function>Wait</Function><Blocking>true</Blocking></Event></ChildNodes></Event>" +
            "<Event><Component>Actor</Component><Function>Say</Function><Parameters><string>end</string><int>1</int>" +
            "</Parameters></Event></ChildNodes></Event></Script>"));
        ScriptManager.Instance.m_EventScript = "XML/Scripts/Group";
        InGerman(() => ScriptManager.Instance.LoadEventScript());
        actor.m_Calls.Clear();
        ScriptManager.Instance.MoveToRoot();
        ScriptManager.Instance.LoadNextEvent();

        Assert.Equal(new[] { "Move 2.5 True", "Wait", "Say end 1" }, actor.m_Calls);
        ScriptManager.Instance.UnregisterListener("Actor");
    }

    [Fact]
    public void TheAssetLoaderInstantiatesAPrefabFoundByItsTypeNameOrAGivenFolder()
    {
        Prefab("Prefabs/ColorAnimation/Glow", () => Make("Glow", null, typeof(ColorAnimation)));
        Prefab("Prefabs/Props/Hat", () => Make("Hat"));

        ColorAnimation glow = GameAssetLoader.LoadAsset<ColorAnimation>("Glow");
        GameObject hat = GameAssetLoader.LoadAsset<GameObject>("Hat", "Props");

        Assert.NotNull(glow);
        Assert.NotSame(Resources.Load<ColorAnimation>("Prefabs/ColorAnimation/Glow"), glow);
        Assert.Same(glow, Object.FindObjectOfType<ColorAnimation>());
        Assert.NotNull(hat);
        Assert.NotSame(Resources.Load("Prefabs/Props/Hat"), hat);
        Assert.Null(GameAssetLoader.LoadAsset<GameObject>("Missing", "Props"));
    }

    /// <summary>
    /// A tray (a DraggableScrollItemController heard by the example item manager, which logs what it hears)
    /// of items 100 pixels square, the first at the centre of the screen, under a camera of one world unit per
    /// pixel. It begins and ends 384 pixels from the centre: at the top and bottom, or left and right.
    /// </summary>
    static DraggableScrollItemController MakeTray(bool isVertical, bool handleTouchesOutOfBounds, params string[] itemIds)
    {
        MakeMainCamera();

        GameObject root = Make("TrayManager");
        root.SetActive(false);
        root.AddComponent<DraggableScrollItemControllerModuleExample>();

        ScrollData data = Make("Data", root.transform, typeof(ScrollData)).GetComponent<ScrollData>();
        foreach (string itemId in itemIds)
        {
            DraggableScrollDataItem item = Make(itemId, data.transform, typeof(DraggableScrollDataItem)).GetComponent<DraggableScrollDataItem>();
            item.m_ItemId = itemId;
            item.m_ToBeDisplayed = Make(itemId + "Art", item.transform, typeof(BoxCollider));
            item.m_ToBeDisplayed.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            data.m_ComponentList.Add(item);
        }

        GameObject tray = Make("Tray", root.transform);
        DraggableScrollItemController controller = tray.AddComponent<DraggableScrollItemController>();
        controller.m_InitialScrollData = data;
        controller.m_ItemContainersManager = Make("Containers", root.transform, typeof(DraggableItemContainerManager)).GetComponent<DraggableItemContainerManager>();
        Set(controller, "m_IsVertical", isVertical);
        controller.m_HandleTouchesOutOfBounds = handleTouchesOutOfBounds;
        Set(controller, "m_CenterPoint", Make("Center", tray.transform).transform);
        Set(controller, "m_BeginClippingPoint", Make("Begin", tray.transform).transform);
        Set(controller, "m_EndClippingPoint", Make("End", tray.transform).transform);
        controller.BeginClippingPoint.position = isVertical ? new Vector3(0f, 384f, 0f) : new Vector3(-384f, 0f, 0f);
        controller.EndClippingPoint.position = isVertical ? new Vector3(0f, -384f, 0f) : new Vector3(384f, 0f, 0f);
        root.SetActive(true);
        EngineHost.RunFrames(1);
        return controller;
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        Input.SimulateTouch(0, from, TouchPhase.Began);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, (from + to) * 0.5f, TouchPhase.Moved);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, to, TouchPhase.Moved);
        EngineHost.RunFrames(1);
    }

    [Fact]
    public void ATrayItemDraggedSidewaysComesOutAsACopyButALockedOneStaysInTheTray()
    {
        PackDefinition.Instance.Initialize();
        Make("Assets", null, typeof(ScrollItemAssetManager));
        // "Lemon" is held by a pack that is not free and was not bought.
        DraggableScrollItemController tray = MakeTray(true, true, "Bow", "Lemon");
        DraggableItemContainerManager containers = tray.m_ItemContainersManager;
        GameObject bow = tray.ItemContainers[0];
        List<string> log = new List<string>();
        Application.LogCallback record = (message, stackTrace, type) => log.Add(message);
        Application.logMessageReceived += record;

        Drag(new Vector2(512f, 384f), new Vector2(812f, 384f));

        // The touched container follows the finger; a copy of it takes its place in the tray.
        Assert.Same(bow, containers.CurrentDraggableItemContainer);
        Assert.Equal(300f, bow.transform.position.x, 1);
        Assert.NotSame(bow, tray.ItemContainers[0]);
        Assert.Equal(0f, tray.ItemContainers[0].transform.position.x, 1);
        Assert.Equal("Bow", tray.ItemContainers[0].GetComponent<ItemContainer>().m_ItemId);

        Input.SimulateTouch(0, new Vector2(812f, 384f), TouchPhase.Ended);
        EngineHost.RunFrames(1);
        Application.logMessageReceived -= record;

        // The drop, which ended the touch, is not followed by a scroll move.
        Assert.EndsWith("OnItemTouchDrop: Bow", log.FindLast(line => line.StartsWith("******")));
        Assert.True(bow == null);
        Assert.Null(containers.CurrentDraggableItemContainer);

        // The locked item, 100 pixels below, does not come out.
        GameObject lemon = tray.ItemContainers[1];
        Drag(new Vector2(512f, 284f), new Vector2(812f, 284f));

        Assert.Null(containers.CurrentDraggableItemContainer);
        Assert.Same(lemon, tray.ItemContainers[1]);
        Assert.Equal(0f, lemon.transform.position.x, 1);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AHorizontalTrayThatKeepsItsTouchesInItsBoundsLetsAnItemWithinThemBeDraggedOut()
    {
        // A horizontal tray begins on the left, where ScrollBehaviour lays its first item.
        DraggableScrollItemController tray = MakeTray(false, false, "Bow", "Hat");
        GameObject bow = tray.ItemContainers[0];

        Drag(new Vector2(512f, 384f), new Vector2(512f, 684f));

        Assert.Same(bow, tray.m_ItemContainersManager.CurrentDraggableItemContainer);
        Assert.Equal(300f, bow.transform.position.y, 1);

        // A position that is not a number is put back where the item last was.
        bow.transform.position = new Vector3(float.NaN, float.NaN, 0f);
        EngineHost.RunFrames(1);
        Assert.Equal(300f, bow.transform.position.y, 1);
    }

    [Fact]
    public void ADroppedItemTakesOnItsDropWithItsColliderAndADragControllerOrGoesWhenThereIsNone()
    {
        Prefab("Prefabs/Drops/Bow", () =>
        {
            GameObject bow = Make("Bow", null, typeof(BoxCollider));
            bow.GetComponent<BoxCollider>().size = new Vector3(40f, 20f, 1f);
            return bow;
        });
        GameObject assetsObject = Make("Assets");
        assetsObject.SetActive(false);
        Set(assetsObject.AddComponent<ScrollItemAssetManager>(), "m_DropItems", new List<ResourceAssetLoader.sAssetKeyValuePair>
        {
            new ResourceAssetLoader.sAssetKeyValuePair { key = "Bow", AssetPath = "Prefabs/Drops/Bow" }
        });
        assetsObject.SetActive(true);
        DroppedItem dropped = Make("Dropped", null, typeof(DroppedItem)).GetComponent<DroppedItem>();
        DroppedItem nothing = Make("Nothing", null, typeof(DroppedItem)).GetComponent<DroppedItem>();

        dropped.LoadDropItem("Bow", null);
        nothing.LoadDropItem("Hat", null);
        EngineHost.RunFrames(1);

        Assert.Equal("Bow", dropped.ItemId);
        Assert.Equal(1, dropped.transform.childCount);
        Assert.Equal(new Vector3(40f, 20f, 1f), dropped.GetComponent<BoxCollider>().size);
        Assert.NotNull(dropped.GetComponent<TransformableController>());
        Assert.True(nothing == null);
    }

    [Fact]
    public void TheInAppConsoleKeepsTheLogLinesWhileItIsEnabled()
    {
        InAppConsoleDisplay console = Make("Console", null, typeof(InAppConsoleDisplay)).GetComponent<InAppConsoleDisplay>();
        EngineHost.RunFrames(1);

        Debug.Log("first line");
        Debug.LogWarning("second line");
        console.gameObject.SetActive(false);
        Debug.Log("not kept");

        IList logs = Get<IList>(console, "m_Logs");
        Assert.Equal(2, logs.Count);
        Assert.Equal("second line", Get<string>(logs[1], "m_Message"));

        // Back on, its Console button (bottom left, 100 by 40) shows the window over the top half: a 30-pixel
        // row for each line, then Clear and Collapse sharing one.
        console.gameObject.SetActive(true);
        TapScreen(new Vector2(50f, 20f));
        Assert.True(Get<bool>(console, "m_Show"));
        TapScreen(new Vector2(256f, 768f - 75f));
        Assert.Empty(logs);
        Assert.False(Get<bool>(console, "m_Collapse"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AVOAnimationEndsEachTransitionOnceEvenWhenItsClipIsMissing()
    {
        GameObject character = Make("Character", null, typeof(VOAnimation));
        VOAnimation vo = Set(character.GetComponent<VOAnimation>(), "m_AssetAnimation", Animated(Make("Asset", character.transform), Clip("Instruction", 1f)));
        int ended = 0;
        vo.m_OnTransitionEnded = () => ended++;

        vo.PlayAnimation("Wave");
        EngineHost.RunFrames(5);
        Assert.Equal(1, ended);

        vo.PlayAnimation(null);
        EngineHost.RunFrames(5);
        Assert.Equal(2, ended);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ASpriteClipPlayedInReverseOrPingPongFiresEachFramesEventOnceAsItPasses()
    {
        AlriLixAtlasData atlas = Atlas(null, "F0", "F1", "F2", "F3");
        FrameEventSprite sprite = Make("Sprite", null, typeof(MeshRenderer), typeof(MeshFilter), typeof(FrameEventSprite)).GetComponent<FrameEventSprite>();
        AlriLixAnimationClip clip = Set(new AlriLixAnimationClip(), "m_FPS", 15f);
        for (int i = 0; i < 4; i++)
        {
            clip.ClipFrames.Add(new AlriLixAnimationClip.Frame { SpriteAtlas = atlas, SpriteId = i, TriggerEvent = true });
        }
        Set(Set(sprite, "m_AtlasData", atlas), "m_CurrentClip", clip);

        sprite.m_Behaviour = new AlriLixAnimationBehaviourPlayLoop(sprite);
        sprite.m_Behaviour.Play(-1, true);
        EngineHost.RunFrames(11);
        Assert.Equal(new[] { 3, 2, 1, 0, 3, 2 }, sprite.m_Events);

        sprite.m_Events.Clear();
        sprite.m_Behaviour = new AlriLixAnimationBehaviourPingPong(sprite);
        sprite.m_Behaviour.Play(-1, false);
        EngineHost.RunFrames(16);
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0, 1, 2 }, sprite.m_Events);
        AssertNoEngineExceptions();
    }
}
