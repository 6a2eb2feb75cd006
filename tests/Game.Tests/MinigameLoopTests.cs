using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The minigame loop: GameplayController runs the Pop Star sequence of XML/Scenes (the polaroid, the game, the
/// payoff) through the game's Flow.xml, from the customization view (a plain view here) to the main menu (a
/// plain view that keeps its parameters). Cherry's puppet is on stage for Pop Star (her own minigame, so her
/// uber rewards come first). The game step is a CustomMinigameView with a fill bar; the test plays the game's
/// manager (it fills the bar, whose meter-filled callback completes the game, as PopStarManager does).
/// </summary>
public class MinigameLoopTests : GameTest
{
    const string GIFTS = "Prefabs/CollectionSystem/Gifts/";
    static readonly Vector2 CENTRE = new Vector2(512f, 384f);
    static readonly Vector2 CORNER = new Vector2(50f, 50f);

    //----------------------------------------------------------------------------------

    static void MakeWorld()
    {
        MakeMainCamera();

        PuppetPrefabs.PutOnStage(GameEnums.eCharacters.CHERRY, GameEnums.eMinigames.POP_STAR);

        FlashPrefab();
        foreach (string gift in new string[] { "CherryUberGift", "GenericGift", "Trophy" })
        {
            Prefab(GIFTS + gift, () =>
            {
                GameObject go = Make(gift, null, typeof(Gift));
                go.tag = "Gift";
                return Set(go.GetComponent<Gift>(), "m_Name", gift).gameObject;
            });
        }

        OutroViewPrefabs();
        Prefab("Prefabs/Views/MainMenu", () => Make("MainMenu", null, typeof(View)));
        Prefab("Prefabs/Views/PopStar", GameView);
        Prefab("Prefabs/Views/PayoffSequence", PayoffView);
        Prefab("Prefabs/Views/Pause", PauseView);

        GameplayController.Initialize<CustomGamePlayController>();
        FlowManager.Instance.Launch("XML/Flow", "SELECTION_SCENE");
        EngineHost.RunFrames(2);
    }

    /// <summary>The game view: the puppet anchor, the fill bar (a UIPanel) and the home button's panel.</summary>
    static GameObject GameView()
    {
        GameObject root = Make("PopStar", null, typeof(OutroController), typeof(CustomMinigameView));
        CustomMinigameView view = root.GetComponent<CustomMinigameView>();
        Set(view, "m_PuppetAnchor", Make("PuppetAnchor", root.transform).transform);

        GameObject bar = Make("ProgressBar", root.transform, typeof(UIPanel), typeof(FillProgressionBar));
        Set(bar.GetComponent<FillProgressionBar>(), "m_RewardAnchor", Make("RewardAnchor", bar.transform).transform);
        Set(bar.GetComponent<FillProgressionBar>(), "m_MeterFillMaterial", Quad("Meter", bar.transform));
        Set(bar.GetComponent<FillProgressionBar>(), "m_FillEffect", Make("FillEffect", bar.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(view, "m_ProgressBar", bar.GetComponent<FillProgressionBar>());

        GameObject home = Make("HomeButton", root.transform, typeof(UIPanel));
        GameObject button = Make("Button", home.transform, typeof(BoxCollider), typeof(StarAnimationParticleSystem), typeof(MinigameHomeButton));
        button.transform.localPosition = new Vector3(CORNER.x - 512f, CORNER.y - 384f, 0f);
        button.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
        Set(button.GetComponent<StarAnimationParticleSystem>(), "m_ParticleSystems", new ParticleSystem[0]);
        Set(button.GetComponent<MinigameHomeButton>(), "m_StarAnimation", button.GetComponent<StarAnimationParticleSystem>());
        Set(view, "m_HomeButton", home.GetComponent<UIPanel>());
        return root;
    }

    /// <summary>The payoff: the gift and trophy anchors, a full-screen tap area it observes, its particles.</summary>
    static GameObject PayoffView()
    {
        GameObject root = Make("PayoffSequence", null, typeof(OutroController), typeof(PayoffView));
        PayoffView view = root.GetComponent<PayoffView>();
        Set(view, "m_GiftPayoffAnchor", Make("GiftAnchor", root.transform).transform);
        Set(view, "m_TrophyPayoffAnchor", Make("TrophyAnchor", root.transform).transform);
        Set(view, "m_TrailSystem", Make("Trail", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(view, "m_ExplosionSystem", Make("Explosion", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        GameObject area = Make("TapArea", root.transform, typeof(BoxCollider), typeof(UIButton));
        area.GetComponent<BoxCollider>().size = new Vector3(400f, 400f, 1f);
        Set(view, "m_TappableArea", area.GetComponent<UIButton>());
        Set(view, "m_SubjectsList", new List<Subject> { area.GetComponent<UIButton>() });
        return root;
    }

    /// <summary>The pause popup with its main-menu button at the centre.</summary>
    static GameObject PauseView()
    {
        GameObject root = Make("Pause", null, typeof(PausingView));
        GameObject button = Make("MainMenuButton", root.transform, typeof(BoxCollider), typeof(UIButton));
        button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        return Set(root.GetComponent<PausingView>(), "m_MainMenuButton", button.GetComponent<UIButton>()).gameObject;
    }

    /// <summary>The gift's opening animation (the payoff's prize) and the reward icon it reveals.</summary>
    static void RegisterGiftOpening(string gift, string reward)
    {
        Prefab("Prefabs/CollectionSystem/GiftPayoffAnimations/" + gift, () =>
        {
            GameObject root = Make(gift, null, typeof(Animation));
            foreach (string clip in new string[] { "IDLE", "GIFTOPENINGTap1", "GIFTOPENINGTap2", "GIFTOPENINGTap3", "TrophyTap1", "TrophyTap2", "TrophyTap3" })
            {
                root.GetComponent<Animation>().AddClip(new AnimationClip(), clip);
            }
            Make("NullObjects_child", root.transform);
            return root;
        });
        if (reward != null)
        {
            Prefab("Prefabs/Rewards/Payoff/PopStar/" + reward, () => Make(reward));
        }
    }

    /// <summary>The collection popup and its row: 3 generic and 3 uber slots, the icons they load.</summary>
    static void RegisterCollection()
    {
        Prefab("Prefabs/Views/Collection", () =>
        {
            GameObject root = Make("Collection", null, typeof(CollectionPopupView));
            Set(root.GetComponent<CollectionPopupView>(), "m_Overlay", Quad("Overlay", root.transform));
            return Set(root.GetComponent<CollectionPopupView>(), "m_CloseButtons", new GameObject[0]).gameObject;
        });
        Prefab(CollectionPopupView.ROW_PREFAB_PATH, () =>
        {
            GameObject root = Make("Row", null, typeof(CollectionPopupRow));
            CollectionPopupRow row = root.GetComponent<CollectionPopupRow>();
            Set(row, "m_IconAnchor", Make("IconAnchor", root.transform).transform);
            Set(row, "m_Background", Quad("Background", root.transform));
            foreach (string list in new string[] { "m_GenericItems", "m_UberItems" })
            {
                List<CollectionPopupItem> items = new List<CollectionPopupItem>();
                for (int i = 0; i < 3; i++)
                {
                    CollectionPopupItem item = Make(list + i, root.transform, typeof(CollectionPopupItem)).GetComponent<CollectionPopupItem>();
                    Set(item, "m_LockedAnchor", Make("Locked", item.transform).transform);
                    Set(item, "m_UnlockedAnchor", Make("Unlocked", item.transform).transform);
                    items.Add(item);
                }
                Set(row, list, items);
            }
            return root;
        });
        foreach (GameEnums.eMinigames minigame in System.Enum.GetValues(typeof(GameEnums.eMinigames)))
        {
            string name = TelraTia.Extensions.EnumExtensions.EnumToAssetName(minigame.ToString());
            Prefab("Prefabs/CollectionSystem/Popup/MinigameIcons/" + name + "Icon", () =>
            {
                GameObject icon = Make(name + "Icon", null, typeof(Animation));
                foreach (string clip in new string[] { "Fixe", "Activated", "LoopEnd", "Idle" })
                {
                    icon.GetComponent<Animation>().AddClip(new AnimationClip(), clip);
                }
                return icon;
            });
        }
        foreach (GameEnums.eCharacters character in System.Enum.GetValues(typeof(GameEnums.eCharacters)))
        {
            string gift = TelraTia.Extensions.EnumExtensions.EnumToAssetName(character.ToString()) + "UberGift";
            Prefab("Prefabs/CollectionSystem/Popup/" + gift, () => Make(gift));
        }
        Prefab("Prefabs/CollectionSystem/Popup/GenericGift", () => Make("GenericGift"));
    }

    /// <summary>Runs until the view of that prefab name is on top and loaded; returns it.</summary>
    static View RunUntilLoaded(string name, int maxFrames = 900)
    {
        bool loaded = EngineHost.RunUntil(() =>
        {
            View top = FlowManager.Instance.CurrentView;
            return top != null && top.name == name + "(Clone)" && Parameter(top, "FROM") != null;
        }, maxFrames);
        Assert.True(loaded, name + " never came on top\n" + string.Join("\n", EngineHost.Exceptions));
        return FlowManager.Instance.CurrentView;
    }

    static object Parameter(View view, string key)
    {
        Dictionary<string, object> parameters = Parameters(view);
        return parameters.ContainsKey(key) ? parameters[key] : null;
    }

    static bool IsSavedCompleted(string achievement)
    {
        return SaveManager.Instance.Load("ACHIEVEMENT_COMPLETED_" + achievement, false);
    }

    /// <summary>Starts the Pop Star sequence; the polaroid (no photo) closes by itself; returns the game view.</summary>
    static CustomMinigameView RunToGame()
    {
        GameplayController.Instance.LoadMinigame("MainScene", "PopStar", true, new Dictionary<string, object>());
        RunUntilLoaded("Polaroid");
        return (CustomMinigameView)RunUntilLoaded("PopStar");
    }

    /// <summary>Plays the game's manager: fills the bar, whose meter-filled callback wins the game.</summary>
    static void WinGame(CustomMinigameView game)
    {
        EngineHost.RunSeconds(3f);
        FillProgressionBar bar = Get<FillProgressionBar>(game, "m_ProgressBar");
        bar.m_OnMeterFilled = game.MinigameCompleted;
        bar.UpdateFill(1f);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void ASequenceRunsThePolaroidTheGameAndThePayoffThenEndsAtTheMainMenuWithASuccess()
    {
        MakeWorld();

        Assert.True(SaveManager.Instance.MinigameFirstLaunch[GameEnums.eMinigames.POP_STAR]);
        CustomMinigameView game = RunToGame();
        Assert.Equal("POP_STAR", GameplayController.Instance.CurrentMinigameData.MinigameType);
        Assert.Equal(true, Parameter(game, "MAIN_VIEW"));
        Assert.Same(GameplayController.Instance, Parameter(game, "GAMEPLAY_CONTROLLER"));

        WinGame(game);
        Assert.False(SaveManager.Instance.MinigameFirstLaunch[GameEnums.eMinigames.POP_STAR]);
        RunUntilLoaded("PayoffSequence");
        Assert.Equal("PAYOFF_SEQUENCE", GameplayController.Instance.CurrentMinigameData.MinigameType);

        View menu = RunUntilLoaded("MainMenu");
        Assert.Equal("GameSuccess", Parameter(menu, "GameResult"));
        Assert.Equal("PAYOFF_SEQUENCE", Parameter(menu, "FROM"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AGameViewWithoutAProgressBarClosesOnceCompleted()
    {
        MakeWorld();
        CustomMinigameView.m_CurrentProgressBar = null;
        Prefab("Prefabs/Views/PopStar", () => Set(GameView().GetComponent<CustomMinigameView>(), "m_ProgressBar", null).gameObject);
        // The payoff shows the gift that the bar holds: here a plain view.
        Prefab("Prefabs/Views/PayoffSequence", () => Make("PayoffSequence", null, typeof(View)));

        CustomMinigameView game = RunToGame();
        EngineHost.RunSeconds(3f);
        game.MinigameCompleted();

        RunUntilLoaded("PayoffSequence");
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheHomeButtonQuitsTheMinigameToTheMainMenuWithAFailure()
    {
        MakeWorld();
        RunToGame();
        EngineHost.RunSeconds(2f);

        TapScreen(CORNER);

        View menu = RunUntilLoaded("MainMenu", 30);
        Assert.Equal("GameFailed", Parameter(menu, "GameResult"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ThePauseStopsTheInactivityTimersClosingItResumesThemAndItsMainMenuButtonQuits()
    {
        MakeWorld();
        CustomMinigameView game = RunToGame();
        Assert.True(EngineHost.RunUntil(() => Get<Timer>(game, "m_PromptTimer") != null, 300));

        FlowManager.Instance.TriggerAction("GO_TO_PAUSE");
        RunUntilLoaded("Pause", 5);
        float left = Get<Timer>(game, "m_PromptTimer").TimeLeft;
        EngineHost.RunSeconds(1f);
        Assert.True(PauseManager.Instance.IsPaused);
        Assert.Equal(left, Get<Timer>(game, "m_PromptTimer").TimeLeft);

        FlowManager.Instance.TriggerAction("CLOSE");
        EngineHost.RunSeconds(3f);
        Assert.False(PauseManager.Instance.IsPaused);
        left = Get<Timer>(game, "m_PromptTimer").TimeLeft;
        EngineHost.RunSeconds(1f);
        Assert.True(Get<Timer>(game, "m_PromptTimer").TimeLeft < left - 0.9f);

        FlowManager.Instance.TriggerAction("GO_TO_PAUSE");
        RunUntilLoaded("Pause", 5);
        TapScreen(CENTRE);
        View menu = RunUntilLoaded("MainMenu", 30);
        Assert.Equal("GameFailed", Parameter(menu, "GameResult"));
        Assert.False(PauseManager.Instance.IsPaused);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ThePayoffCompletesTheNextRewardThreeTapsOpenItAndTheCollectionGetsItAndTheSuperPower()
    {
        MakeWorld();
        RegisterGiftOpening("CherryUberGift", "Hair3");
        RegisterCollection();
        AchievementManager.Instance.GetAchievements("PopStar_Uber")["PopStar_Uber_2"].IsCompleted = true;
        AchievementManager.Instance.GetAchievements("PopStar_Uber")["PopStar_Uber_3"].IsCompleted = true;
        // The collection waits for its first payoff VO (a few seconds long, as the recorded one) before it closes.
        Set(Resources.Load<AudioClip>("Audio/VO/" + VOData.COLLECTION_PAYOFF_INTRO_FTUX.m_VOPath), "m_Length", 4f);
        WinGame(RunToGame());

        PayoffView payoff = (PayoffView)RunUntilLoaded("PayoffSequence");
        Assert.True(IsSavedCompleted("PopStar_Uber_1"));
        Assert.False(IsSavedCompleted("PopStar_1"));

        UIButton area = Get<UIButton>(payoff, "m_TappableArea");
        for (int tap = 0; tap < 3; tap++)
        {
            Assert.True(EngineHost.RunUntil(() => area.gameObject.activeSelf, 60));
            TapScreen(CENTRE);
            Assert.False(area.gameObject.activeSelf);
        }

        CollectionPopupView collection = (CollectionPopupView)RunUntilLoaded("Collection", 120);
        Assert.Equal("Hair3(Clone)", ((GameObject)Parameter(collection, "Reward")).name);
        Assert.Equal("PopStar_Uber_1", ((CustomAchievement)Parameter(collection, "Achievement")).Name);
        Assert.True(SaveManager.Instance.MinigameNewPowerUnlocked[GameEnums.eMinigames.POP_STAR]);
        Transform slot = Get<Transform>(collection, "m_NewRewardItem");
        Assert.False(slot.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => slot.gameObject.activeSelf, 300));
        Assert.Null(Get<GameObject>(collection, "m_Reward"));
        Assert.Same(collection, FlowManager.Instance.CurrentView);

        View menu = RunUntilLoaded("MainMenu");
        Assert.Equal("GameSuccess", Parameter(menu, "GameResult"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void WithNoRewardLeftThePayoffIsATrophyThatOpensByItself()
    {
        MakeWorld();
        RegisterGiftOpening("Trophy", null);
        RegisterCollection();
        foreach (string group in new string[] { "PopStar", "PopStar_Uber" })
        {
            foreach (Achievement achievement in AchievementManager.Instance.GetAchievements(group).Values)
            {
                achievement.IsCompleted = true;
            }
        }
        WinGame(RunToGame());

        PayoffView payoff = (PayoffView)RunUntilLoaded("PayoffSequence");
        Assert.Equal("Trophy", Get<string>(payoff, "m_PayoffType"));
        Assert.Null(Get<CustomAchievement>(payoff, "m_CurAchievement"));

        CollectionPopupView collection = (CollectionPopupView)RunUntilLoaded("Collection", 300);
        Assert.Null(Parameter(collection, "Achievement"));
        RunUntilLoaded("MainMenu");
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheCollectionShowsACompletedRewardUnlockedAndTheOthersLocked()
    {
        MakeWorld();
        RegisterCollection();
        AchievementManager.Instance.GetAchievements("PopStar")["PopStar_2"].IsCompleted = true;

        FlowManager.Instance.TriggerAction("GO_TO_COLLECTION");
        CollectionPopupView collection = (CollectionPopupView)RunUntilLoaded("Collection", 5);

        CollectionPopupRow row = System.Array.Find(Get<CollectionPopupRow[]>(collection, "m_Rows"), r => r != null && r.Minigame == GameEnums.eMinigames.POP_STAR);
        Assert.Equal("PopStar_2", row.GenericItems[1].Achievement.Name);
        Assert.True(Get<Transform>(row.GenericItems[1], "m_UnlockedAnchor").gameObject.activeSelf);
        Assert.False(Get<Transform>(row.GenericItems[1], "m_LockedAnchor").gameObject.activeSelf);
        Assert.True(Get<Transform>(row.GenericItems[0], "m_LockedAnchor").gameObject.activeSelf);
        Assert.True(Get<Transform>(row.UberItems[0], "m_LockedAnchor").gameObject.activeSelf);
        Assert.False(row.NoAchievementsInRowCompleted);
        AssertNoEngineExceptions();
    }
}
