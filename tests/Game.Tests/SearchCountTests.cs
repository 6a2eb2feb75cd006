using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The search &amp; count minigames (Spooky and Explorer), opened as the loop opens them: GameplayController runs
/// the minigame's sequence of XML/Scenes (the polaroid popup closes by itself, then the game view, then the
/// payoff). The game view prefab is built like the real one: the view, its manager and the spawner whose anchors
/// each hold one item of every id, the progress bar with a bar icon per id, the magnifying glass (lens, handle
/// and render camera) and, in Spooky, the dark overlay and the flashlight. The player drags the glass with real
/// touches: the finger holds the handle, so the lens centre sits at the finger minus the handle's offset.
/// </summary>
public class SearchCountTests : GameTest
{
    const string GOOD_REACTION = "SearchGoodReaction";
    const string BAD_REACTION = "SearchBadReaction";
    const int ITEMS_TO_FIND = 3;
    const int FAKE_ITEMS = 2;
    const float TOOL_SCALE = 1.5f;
    static readonly string[] ITEM_IDS = { "Bat", "Pumpkin", "Ghost", "Candle", "Spider", "Skull" };
    static readonly Vector3[] ANCHORS = { new Vector3(-200f, 100f), new Vector3(0f, 100f), new Vector3(200f, 100f), new Vector3(-200f, -100f), new Vector3(0f, -100f), new Vector3(200f, -100f) };
    static readonly Vector3 HANDLE = new Vector3(-40f, -40f, 0f);
    static readonly Vector3 GLASS_ANCHOR = new Vector3(-300f, -250f, 0f);

    //----------------------------------------------------------------------------------

    /// <summary>Opens the minigame through GameplayController; returns its view once the glass is ready.</summary>
    static SearchCountView OpenGame(GameEnums.eMinigames minigame)
    {
        MakeMainCamera();

        GameEnums.eCharacters character = minigame == GameEnums.eMinigames.SPOOKY ? GameEnums.eCharacters.BLUE : GameEnums.eCharacters.ORANGE;
        PuppetPrefabs.PutOnStage(character, minigame, GOOD_REACTION, BAD_REACTION, "SpookiePayOff", "ExplorerPayOff");
        foreach (string gift in new string[] { "BlueUberGift", "OrangeUberGift", "GenericGift", "Trophy" })
        {
            Prefab("Prefabs/CollectionSystem/Gifts/" + gift, () => Make(gift, null, typeof(Gift)));
        }
        FlashPrefab();
        OutroViewPrefabs();
        string name = minigame == GameEnums.eMinigames.SPOOKY ? "Spooky" : "Explorer";
        Prefab("Prefabs/Views/" + name, () => GameView(name, minigame == GameEnums.eMinigames.SPOOKY));

        GameplayController.Initialize<CustomGamePlayController>();
        FlowManager.Instance.Launch("XML/Flow", "SELECTION_SCENE");
        EngineHost.RunFrames(2);
        GameplayController.Instance.LoadMinigame("MainScene", name, true, new Dictionary<string, object>());

        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView is SearchCountView view && Glass(view).IsActive, 600),
            string.Join("\n", EngineHost.Exceptions));
        return (SearchCountView)FlowManager.Instance.CurrentView;
    }

    /// <summary>The game view as its prefab has it.</summary>
    static GameObject GameView(string name, bool isSpooky)
    {
        System.Type managerType = isSpooky ? typeof(SpookySearchCountManager) : typeof(ExplorerSearchCountManager);
        GameObject root = Make(name, null, typeof(OutroController), isSpooky ? typeof(SpookySearchCountView) : typeof(SearchCountView), managerType);
        SearchCountView view = root.GetComponent<SearchCountView>();
        SearchCountManager manager = (SearchCountManager)root.GetComponent(managerType);
        Set(view, "m_SearchCountManager", manager);
        Set(view, "m_PuppetAnchor", Make("PuppetAnchor", root.transform).transform);

        // The bar: an anchor per item to find, an icon per item id, the checkmark and its particles.
        GameObject bar = Make("ProgressBar", root.transform, typeof(UIPanel), typeof(SearchProgressionBar));
        SearchProgressionBar progression = bar.GetComponent<SearchProgressionBar>();
        Set(progression, "m_RewardAnchor", Make("RewardAnchor", bar.transform).transform);
        GameObject barAnchors = Make("ItemAnchors", bar.transform);
        for (int i = 0; i < ITEMS_TO_FIND; i++)
        {
            Make("Anchor" + i, barAnchors.transform).transform.localPosition = new Vector3(100f * i - 100f, 330f, 0f);
        }
        GameObject icons = Make("Items", bar.transform);
        foreach (string id in ITEM_IDS)
        {
            GameObject icon = Make(id + "Icon", icons.transform, typeof(SearchBarItem));
            Set(icon.GetComponent<SearchBarItem>(), "m_ItemID", id);
            icon.SetActive(false);
        }
        GameObject particles = Make("Particles", bar.transform, typeof(StarAnimationParticleSystem));
        Set(particles.GetComponent<StarAnimationParticleSystem>(), "m_ParticleSystems", new ParticleSystem[0]);
        Set(progression, "m_ItemAnchors", barAnchors);
        Set(progression, "m_Items", icons);
        Set(progression, "m_Checkmark", Make("Checkmark", bar.transform));
        Set(progression, "m_Particles", particles.GetComponent<StarAnimationParticleSystem>());
        Set(view, "m_ProgressBar", progression);

        // The spawner: every anchor holds one item of each id (a sprite with its idle and found clips).
        GameObject spawner = Make("Spawner", root.transform, typeof(SearchCountItemSpawner));
        Set(spawner.GetComponent<SearchCountItemSpawner>(), "m_NumberItemsToFind", ITEMS_TO_FIND);
        Set(spawner.GetComponent<SearchCountItemSpawner>(), "m_NumberFakeItems", FAKE_ITEMS);
        Set(spawner.GetComponent<SearchCountItemSpawner>(), "m_ProgressBar", progression);
        for (int a = 0; a < ANCHORS.Length; a++)
        {
            GameObject anchor = Make("ItemAnchor" + a, spawner.transform, typeof(ItemAnchor));
            anchor.transform.localPosition = ANCHORS[a];
            foreach (string id in ITEM_IDS)
            {
                GameObject item = Make(id + "Item", anchor.transform, typeof(BoxCollider), isSpooky ? typeof(SearchCountItem) : typeof(ExplorerSearchCountItem));
                item.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
                Set(item.GetComponent<SearchCountItem>(), "m_ItemID", id);
                Animation sprite = Quad("Sprite", item.transform).gameObject.AddComponent<Animation>();
                sprite.AddClip(new AnimationClip(), id + SearchCountItem.ITEM_IDLE_ANIMATION_NAME);
                sprite.AddClip(new AnimationClip(), id + SearchCountItem.ITEM_FOUND_ANIMATION_NAME);
            }
        }

        // The glass: the lens (texture container) with its handle and render camera.
        GameObject glass = Make("MagnifyingGlass", root.transform, isSpooky ? typeof(SpookyMagnifyingGlass) : typeof(MagnifyingGlass));
        MagnifyingGlass tool = glass.GetComponent<MagnifyingGlass>();
        GameObject lens = Make("TextureContainer", glass.transform);
        Make("HandleAnchor", lens.transform).transform.localPosition = HANDLE;
        Camera renderCamera = Make("RenderCamera", lens.transform, typeof(Camera)).GetComponent<Camera>();
        renderCamera.orthographic = true;
        renderCamera.orthographicSize = 50f;
        Set(tool, "m_RenderCamera", renderCamera);
        Set(tool, "m_TextureContainer", lens.transform);
        Set(tool, "m_HandleAnchor", lens.transform.Find("HandleAnchor"));
        Set(tool, "m_CameraMagnifiedScale", 2f);
        Set(tool, "m_DragMinDuration", 0.1f);
        Set(tool, "m_ToolScaleDuration", 0.2f);
        Set(tool, "m_ToolMagnifiedScale", TOOL_SCALE);
        Set(tool, "m_ToolMagnifiedScaleConfigKey", name + "_ToolMagnifiedScale");
        Set(tool, "m_CameraMagnifiedScaleConfigKey", name + "_CameraMagnifiedScale");
        GameObject glassAnchor = Make("GlassAnchor", root.transform);
        glassAnchor.transform.localPosition = GLASS_ANCHOR;

        Set(manager, "m_ProgressionBar", progression);
        Set(manager, "m_MagnifyingGlass", tool);
        Set(manager, "m_MagnifyingGlassInitialAnchor", glassAnchor.transform);
        Set(manager, "m_ItemSpawner", spawner.GetComponent<SearchCountItemSpawner>());
        Set(manager, "m_FindDelayConfigKey", name + "_FindDelay");
        Set(manager, "m_CharacterGoodReactionAnimationName", GOOD_REACTION);
        Set(manager, "m_CharacterBadReactionAnimationName", BAD_REACTION);

        if (isSpooky)
        {
            Set(tool, "m_PulseHintObject", Make("PulseHint", lens.transform));
            Set(manager, "m_DarkOverlay", Quad("DarkOverlay", root.transform));

            // The flashlight on the lens; its light cone comes from the bottom of the screen.
            FlashlightController flashlight = Make("Flashlight", root.transform, typeof(FlashlightController)).GetComponent<FlashlightController>();
            GameObject container = Make("FlashlightContainer", lens.transform);
            GameObject lightAnchor = Make("LightAnchor", root.transform);
            lightAnchor.transform.localPosition = new Vector3(0f, -384f, 0f);
            Set(flashlight, "m_Flashlight", Make("FlashlightSprite", container.transform).transform);
            Set(flashlight, "m_FlashlightContainer", container.transform);
            Set(flashlight, "m_LightCone", Make("LightCone", lightAnchor.transform, typeof(MeshRenderer)).transform);
            Set(flashlight, "m_Anchor", lightAnchor.transform);
            Set(flashlight, "m_ToolSizeConfigValue", 1f);
            Set(flashlight, "m_ToolTabletSizeConfigKey", "Spooky_ToolTabletSize");
            Set(flashlight, "m_ToolIPhoneSizeConfigKey", "Spooky_ToolIPhoneSize");
        }
        return root;
    }

    static MagnifyingGlass Glass(SearchCountView view)
    {
        return Get<MagnifyingGlass>(Manager(view), "m_MagnifyingGlass");
    }

    static SearchCountManager Manager(SearchCountView view)
    {
        return Get<SearchCountManager>(view, "m_SearchCountManager");
    }

    /// <summary>The spawned items (the real ones first, as spawned).</summary>
    static List<SearchCountItem> Spawned(SearchCountView view)
    {
        return new List<SearchCountItem>(Get<List<SearchCountItem>>(Manager(view), "m_Items"));
    }

    /// <summary>The finger on the glass's handle when the lens centre is at lensCentre.</summary>
    static Vector3 Handle(Vector3 lensCentre)
    {
        return lensCentre + HANDLE * TOOL_SCALE;
    }

    /// <summary>
    /// Takes the glass by its handle, drags it until the lens centre is over the target, holds it there for the
    /// given time, then lets go.
    /// </summary>
    static void DragGlassTo(SearchCountView view, Vector3 target, float hold = 0.5f)
    {
        Vector3 from = Handle(Glass(view).CenterPosition);
        Vector3 to = Handle(target);
        Input.SimulateTouch(0, ScreenPoint(from), TouchPhase.Began);
        EngineHost.RunFrames(1);
        for (int step = 1; step <= 8; step++)
        {
            Input.SimulateTouch(0, ScreenPoint(Vector3.Lerp(from, to, System.Math.Min(1f, step / 5f))), TouchPhase.Moved);
            EngineHost.RunFrames(1);
        }
        EngineHost.RunSeconds(hold);
        Input.SimulateTouch(0, ScreenPoint(to), TouchPhase.Ended);
        EngineHost.RunFrames(1);
    }

    static bool PuppetPlays(string clip)
    {
        return DressUpFlowManager.Instance.CurrentPuppet.GetComponent<Animation>().IsPlaying(clip);
    }

    static List<Transform> Checkmarks(SearchCountView view)
    {
        List<Transform> checkmarks = new List<Transform>();
        foreach (Transform child in Get<SearchProgressionBar>(view, "m_ProgressBar").transform)
        {
            if (child.name == "Checkmark(Clone)")
            {
                checkmarks.Add(child);
            }
        }
        return checkmarks;
    }

    /// <summary>Finds every real item with the glass, checking each find; the game then completes.</summary>
    static void FindAllAndWin(SearchCountView view)
    {
        SearchProgressionBar bar = Get<SearchProgressionBar>(view, "m_ProgressBar");
        List<SearchBarItem> icons = Get<List<SearchBarItem>>(bar, "m_ProgressBarItems");
        int found = 0;
        foreach (SearchCountItem item in Spawned(view).FindAll(i => !i.IsFake))
        {
            DragGlassTo(view, item.transform.position);
            found++;
            Assert.True(item.IsFound);
            Assert.Equal(found, Manager(view).NumberItemsFound);
            Assert.True(item.GetComponentInChildren<Animation>().IsPlaying(item.ItemID + SearchCountItem.ITEM_FOUND_ANIMATION_NAME));
            Assert.Equal(SearchCountItem.ITEM_FOUND_Z_POSITION, item.transform.position.z);
            Assert.True(PuppetPlays(GOOD_REACTION));

            // When the found clip ends, a checkmark flies onto the item's bar icon.
            EngineHost.RunSeconds(2.1f);
            Assert.Equal(found, Checkmarks(view).Count);
            Vector3 icon = icons.Find(i => i.ItemID == item.ItemID).transform.position;
            Assert.Contains(Checkmarks(view), c => (c.position - icon).magnitude < 2f);
        }

        View payoff = null;
        Assert.True(EngineHost.RunUntil(() => (payoff = FlowManager.Instance.CurrentView) != null && payoff.name == "PayoffSequence(Clone)", 900),
            string.Join("\n", EngineHost.Exceptions));
        Assert.True(Get<bool>(view, "m_MinigameCompleted"));
        Assert.Equal("PAYOFF_SEQUENCE", GameplayController.Instance.CurrentMinigameData.MinigameType);
    }

    /// <summary>The spawn: the configured real items and decoys on distinct random anchors, the bar shows the real ones.</summary>
    static void AssertSpawned(SearchCountView view)
    {
        List<SearchCountItem> spawned = Spawned(view);
        Assert.Equal(ITEMS_TO_FIND, spawned.FindAll(i => !i.IsFake).Count);
        Assert.Equal(FAKE_ITEMS, spawned.FindAll(i => i.IsFake).Count);
        Assert.All(spawned, i => Assert.True(i.gameObject.activeInHierarchy && i.transform.parent.GetComponent<ItemAnchor>().AssignedItem == i));
        Assert.Equal(spawned.Count, new HashSet<Transform>(spawned.ConvertAll(i => i.transform.parent)).Count);
        Assert.Equal(spawned.Count, new HashSet<string>(spawned.ConvertAll(i => i.ItemID)).Count);
        Assert.Equal(ANCHORS.Length * ITEM_IDS.Length - spawned.Count, new List<SearchCountItem>(view.GetComponentsInChildren<SearchCountItem>(true)).FindAll(i => !i.gameObject.activeSelf).Count);

        List<SearchBarItem> icons = Get<List<SearchBarItem>>(Get<SearchProgressionBar>(view, "m_ProgressBar"), "m_ProgressBarItems");
        Assert.Equal(spawned.FindAll(i => !i.IsFake).ConvertAll(i => i.ItemID), icons.ConvertAll(i => i.ItemID));
        Assert.All(icons, i => Assert.True(i.gameObject.activeInHierarchy && i.transform.parent.parent.name == "ItemAnchors"));
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void SpookyIsDarkenedAndIsWonByFindingEveryRealItemWithTheGlass()
    {
        ConfigurationManager.Instance.SetValue("Spooky_OverlayAlpha", 0.6f);
        SearchCountView view = OpenGame(GameEnums.eMinigames.SPOOKY);

        AssertSpawned(view);
        Assert.Equal(new Color(0f, 0f, 0f, 0.6f), Get<Renderer>(Manager(view), "m_DarkOverlay").material.GetColor("_Color"));

        // Held at the bottom edge, the flashlight is nearer its anchor than its own size: the light cone shrinks to nothing, unmirrored.
        FlashlightController flashlight = view.GetComponentInChildren<FlashlightController>();
        Vector2 bottom = ScreenPoint(new Vector3(-60f, -350f, 0f));
        Input.SimulateTouch(0, bottom, TouchPhase.Began);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, bottom, TouchPhase.Moved);
        EngineHost.RunSeconds(0.5f);
        Assert.True((Get<Transform>(flashlight, "m_Flashlight").position - Get<Transform>(flashlight, "m_Anchor").position).magnitude < 60f);
        Assert.Equal(new Vector3(0f, 0f, 1f), Get<Transform>(flashlight, "m_LightCone").localScale);
        Input.SimulateTouch(0, bottom, TouchPhase.Ended);
        EngineHost.RunFrames(1);

        FindAllAndWin(view);

        // The flashlight's light cone points from its anchor to the flashlight on the lens.
        Vector3 towards = Get<Transform>(flashlight, "m_Flashlight").position - Get<Transform>(flashlight, "m_Anchor").position;
        Assert.Equal(Mathf.Atan2(towards.y, towards.x) * Mathf.Rad2Deg, Get<Transform>(flashlight, "m_LightCone").eulerAngles.z, 1);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ExplorerShowsItemsHalfTransparentUntilTheGlassPassesAndIsWonByFindingEveryRealItem()
    {
        SearchCountView view = OpenGame(GameEnums.eMinigames.EXPLORER);

        AssertSpawned(view);
        List<SearchCountItem> spawned = Spawned(view);
        Assert.All(spawned, i => Assert.Equal(0.5f, i.Alpha));

        // Over a decoy it shows fully, and half again once the glass has moved on.
        SearchCountItem decoy = spawned.Find(i => i.IsFake);
        DragGlassTo(view, decoy.transform.position + new Vector3(30f, 0f, 0f), 0f);
        Assert.Equal(1f, decoy.Alpha);
        DragGlassTo(view, GLASS_ANCHOR, 0f);
        Assert.Equal(0.5f, decoy.Alpha);

        FindAllAndWin(view);
        Assert.All(spawned.FindAll(i => !i.IsFake), i => Assert.Equal(1f, i.Alpha));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void HoldingTheGlassOverADecoyMakesThePuppetReactBadlyAndCountsNothing()
    {
        SearchCountView view = OpenGame(GameEnums.eMinigames.SPOOKY);
        SearchCountItem decoy = Spawned(view).Find(i => i.IsFake);

        DragGlassTo(view, decoy.transform.position);
        Assert.True(PuppetPlays(BAD_REACTION));
        EngineHost.RunSeconds(2.1f);
        Tap(decoy.transform.position);
        EngineHost.RunSeconds(2.1f);

        Assert.Equal(0, Manager(view).NumberItemsFound);
        Assert.Equal(ITEMS_TO_FIND, Get<List<SearchCountItem>>(Manager(view), "m_ItemsToFind").Count);
        Assert.Empty(Checkmarks(view));
        Assert.False(Get<bool>(view, "m_MinigameCompleted"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AFoundItemTappedOrSearchedAgainDoesNotCountTwice()
    {
        SearchCountView view = OpenGame(GameEnums.eMinigames.SPOOKY);
        SearchCountItem item = Spawned(view).Find(i => !i.IsFake);
        DragGlassTo(view, item.transform.position);
        Assert.Equal(1, Manager(view).NumberItemsFound);
        EngineHost.RunSeconds(2.1f);

        for (int i = 0; i < ITEMS_TO_FIND; i++)
        {
            Tap(item.transform.position);
        }
        DragGlassTo(view, item.transform.position);
        EngineHost.RunSeconds(2.1f);

        Assert.Equal(1, Manager(view).NumberItemsFound);
        Assert.Single(Checkmarks(view));
        Assert.False(Get<bool>(view, "m_MinigameCompleted"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AfterInactivityAnUnfoundItemAndTheGlassPulseTouchingStopsTheGlassAndAFindTheItem()
    {
        SearchCountView view = OpenGame(GameEnums.eMinigames.EXPLORER);
        List<HintData> hints = Get<List<HintData>>(HintManager.Instance, "m_Hints");
        EngineHost.RunSeconds(4f);
        Assert.Empty(hints);

        Assert.True(EngineHost.RunUntil(() => hints.Exists(h => h.m_Id == SearchCountManager.HINT_ID), 900));
        SearchCountItem pulsing = hints.Find(h => h.m_Id == SearchCountManager.HINT_ID).m_Hint.GetComponent<SearchCountItem>();
        Assert.False(pulsing.IsFake || pulsing.IsFound);
        Assert.True(EngineHost.RunUntil(() => pulsing.transform.localScale.x > 1.1f, 60));
        Assert.True(EngineHost.RunUntil(() => hints.Exists(h => h.m_Id == MagnifyingGlass.HINT_ID), 900));

        Input.SimulateTouch(0, ScreenPoint(Handle(Glass(view).CenterPosition)), TouchPhase.Began);
        EngineHost.RunFrames(1);
        Assert.DoesNotContain(hints, h => h.m_Id == MagnifyingGlass.HINT_ID);
        Input.SimulateTouch(0, ScreenPoint(Handle(Glass(view).CenterPosition)), TouchPhase.Ended);
        EngineHost.RunFrames(1);

        DragGlassTo(view, Spawned(view).Find(i => !i.IsFake && i != pulsing).transform.position);
        Assert.DoesNotContain(hints, h => h.m_Id == SearchCountManager.HINT_ID);
        Assert.Equal(Vector3.one, pulsing.transform.localScale);
        AssertNoEngineExceptions();
    }
}
