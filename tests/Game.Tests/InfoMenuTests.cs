using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The parents' info menu through the game's flow: the main menu's info button opens it, its tab buttons
/// load each tab's scene (registered with the engine's SceneManager, its root named after the scene), and
/// the tabs' buttons are tapped through Input. The main camera shows one world unit per pixel, centred on
/// the world origin.
/// </summary>
public class InfoMenuTests : GameTest
{
    /// <summary>A view that keeps the parameters of its last focus gain.</summary>
    class OpenerView : View
    {
        public Dictionary<string, object> m_FocusParameters;

        public override void GainFocus(Dictionary<string, object> parameters)
        {
            base.GainFocus(parameters);
            m_FocusParameters = parameters;
        }
    }

    static readonly Vector2 INFO_BUTTON_AT = new Vector2(0f, 0f);
    static readonly Vector2 STORE_TAB_AT = new Vector2(-400f, 320f);
    static readonly Vector2 SETTINGS_TAB_AT = new Vector2(-250f, 320f);
    static readonly Vector2 FAQ_TAB_AT = new Vector2(-100f, 320f);
    static readonly Vector2 HOME_AT = new Vector2(400f, 320f);
    static readonly Vector2 SOUND_AT = new Vector2(-400f, 100f);
    static readonly Vector2 SHARE_AT = new Vector2(-250f, 100f);
    static readonly Vector2 RATE_AT = new Vector2(-100f, 100f);
    static readonly Vector2 RESTORE_AT = new Vector2(50f, 100f);
    static readonly Vector2 RESET_AT = new Vector2(200f, 100f);
    static readonly Vector2 FAQ_LINK_AT = new Vector2(0f, -100f);
    static readonly Vector2 BUY_AT = new Vector2(200f, -100f);
    static readonly Vector2 YES_AT = new Vector2(150f, -200f);
    static readonly Vector2 NO_AT = new Vector2(-150f, -200f);
    static readonly Vector2[] ANSWERS_AT = { new Vector2(-200f, -320f), new Vector2(0f, -320f), new Vector2(200f, -320f) };

    const string FAQ_URL = "https://faq.example/dressup";

    public InfoMenuTests()
    {
        MakeMainCamera();

        PackDefinition.Instance.Initialize();
        InAppStore.Instance.InitStore(GameConstants.STORE_KEY);

        MainMenuPrefab();
        InfoMenuPrefab();
        TabScenes();
        PopupPrefabs();
    }

    //----------------------------------------------------------------------------------
    // Prefabs and scenes, as the game's would have them

    /// <summary>A button of the menu's size, 100 x 60.</summary>
    static T Button<T>(string name, Transform parent, Vector2 at) where T : UIButton
    {
        return Button<T>(name, parent, at, new Vector3(100f, 60f, 1f));
    }

    static StarAnimationParticleSystem Stars(Transform parent)
    {
        StarAnimationParticleSystem stars = Make("Stars", parent, typeof(StarAnimationParticleSystem)).GetComponent<StarAnimationParticleSystem>();
        return Set(stars, "m_ParticleSystems", new ParticleSystem[0]);
    }

    static void MainMenuPrefab()
    {
        Prefab("Prefabs/Views/MainMenu", () =>
        {
            GameObject view = Make("MainMenu", null, typeof(OpenerView));
            CustomInfoMenuButton info = Button<CustomInfoMenuButton>("InfoButton", view.transform, INFO_BUTTON_AT);
            Set(info, "m_ActionKey", "GO_TO_INFO_MENU");
            Set(info, "m_StarAnimation", Stars(info.transform));
            return view;
        });
    }

    static void InfoMenuPrefab()
    {
        Prefab("Prefabs/Views/InfoMenu", () =>
        {
            GameObject view = Make("InfoMenu", null, typeof(CustomInfoMenuView));
            CustomInfoMenuView info = view.GetComponent<CustomInfoMenuView>();
            List<Subject> tabButtons = new List<Subject>();
            tabButtons.Add(Set(Button<TabButton>("StoreTabButton", view.transform, STORE_TAB_AT), "m_TabType", InfoView.eTabType.STORE_TAB));
            tabButtons.Add(Set(Button<TabButton>("SettingsTabButton", view.transform, SETTINGS_TAB_AT), "m_TabType", InfoView.eTabType.SETTINGS_TAB));
            tabButtons.Add(Set(Button<TabButton>("FAQTabButton", view.transform, FAQ_TAB_AT), "m_TabType", InfoView.eTabType.FAQ_TAB));
            Set(info, "m_SubjectsList", tabButtons);
            Set(info, "m_BackgroundParticles", Make("Particles", view.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());

            // The home button hangs from a spring panel; the close button shows instead when the menu is a popup.
            SpringUIPanel panel = Make("HomePanel", view.transform, typeof(SpringUIPanel)).GetComponent<SpringUIPanel>();
            StringAccessoriesBehavior spring = Make("Spring", panel.transform, typeof(Rigidbody2D), typeof(SpringJoint2D), typeof(LineRenderer), typeof(StringAccessoriesBehavior)).GetComponent<StringAccessoriesBehavior>();
            spring.m_ObjectOnString = Make("Weight", spring.transform);
            spring.m_SpringJoint = spring.GetComponent<SpringJoint2D>();
            spring.GetComponent<LineRenderer>().SetVertexCount(2);
            Set(spring, "m_LineRenderer", spring.GetComponent<LineRenderer>());
            Set(panel, "m_SpringRigidBody", spring);
            Set(info, "m_HomeButtonUIPanel", panel);
            HomeButton home = Set(Button<HomeButton>("Home", panel.transform, HOME_AT), "m_ActionKey", "GO_TO_MAIN_MENU");
            Set(home, "m_StarAnimation", Stars(home.transform));
            Set(info, "m_HomeButton", home.gameObject);
            Set(info, "m_CloseButton", Set(Button<ActionUIButton>("Close", view.transform, HOME_AT), "m_ActionKey", "CLOSE").gameObject);
            return view;
        });
    }

    static void TabScenes()
    {
        SceneManager.RegisterScene(InfoView.SETTINGS_SCENE, () =>
        {
            CustomSettingsTabView tab = Make(InfoView.SETTINGS_SCENE, null, typeof(CustomSettingsTabView)).GetComponent<CustomSettingsTabView>();
            tab.m_VersionLabel = Make("Version", tab.transform, typeof(TextMesh)).GetComponent<TextMesh>();
            Button<CustomToggleSettings>("Sound", tab.transform, SOUND_AT);
            tab.m_ShareThisAppButton = Set(Button<EmailButton>("Share", tab.transform, SHARE_AT), "m_EmailAddress", "friend@mail.example");
            tab.m_RateThisAppButton = Button<UIButton>("Rate", tab.transform, RATE_AT);
            tab.m_RestorePurchasesButton = Button<UIButton>("Restore", tab.transform, RESTORE_AT);
            tab.m_ResetGameButton = Button<UIButton>("Reset", tab.transform, RESET_AT);
            GameObject promo = Make("Promo", tab.transform, typeof(PromoToggleSettings));
            promo.SetActive(false);
            Set(tab, "m_PromoToggleSettings", promo.GetComponent<PromoToggleSettings>());
            Set(tab, "m_SubjectsList", new List<Subject> { tab.m_ShareThisAppButton, tab.m_RateThisAppButton, tab.m_RestorePurchasesButton, tab.m_ResetGameButton });
        });

        SceneManager.RegisterScene(InfoView.FAQ_SCENE, () =>
        {
            CustomFAQTabView tab = Make(InfoView.FAQ_SCENE, null, typeof(CustomFAQTabView)).GetComponent<CustomFAQTabView>();
            tab.URLLink1 = Button<UIButton>("Link", tab.transform, FAQ_LINK_AT);
            Set(tab, "m_URL1", FAQ_URL);
            Set(tab, "m_SubjectsList", new List<Subject> { tab.URLLink1 });
        });

        SceneManager.RegisterScene(InfoView.STORE_SCENE, () =>
        {
            CustomStoreTabView tab = Make(InfoView.STORE_SCENE, null, typeof(CustomStoreTabView)).GetComponent<CustomStoreTabView>();
            Set(tab, "m_PurchaseSuccessSFX", Resources.Load<AudioClip>(GameConstants.PURCHASE_SUCCESS_SFX_PATH));
            UIButton button = Button<UIButton>("BuyCherry", tab.transform, BUY_AT);
            CustomStoreBuyButton buy = button.gameObject.AddComponent<CustomStoreBuyButton>();
            Set(buy, "m_Button", button);
            Set(buy, "m_ProductName", "Cherry");
            Set(buy, "m_GiftBoxSprite", Sprite("Sprite", button.transform, Atlas(button.transform, "GiftBoxOpenBlue", "GiftBoxOpenBluePress", "GiftBoxOpenRed", "GiftBoxOpenRedPress")));
            Set(buy, "m_SaleTag", Make("SaleTag", button.transform));
            Set(buy, "m_BestValueTag", Make("BestValueTag", button.transform));
        });
    }

    static void PopupPrefabs()
    {
        Prefab("Prefabs/Views/MessageBox", () => Make("MessageBox", null, typeof(View)));

        Prefab("Prefabs/Views/ResetMessageBox", () =>
        {
            GameObject view = Make("ResetMessageBox", null, typeof(View));
            Set(Button<ActionUIButton>("Yes", view.transform, YES_AT), "m_ActionKey", "YES");
            Set(Button<ActionUIButton>("No", view.transform, NO_AT), "m_ActionKey", "NO");
            return view;
        });

        Prefab("Prefabs/Views/AgeGatePopup", () =>
        {
            GameObject view = Make("AgeGatePopup", null, typeof(CustomMultiplicationAgeGateView));
            CustomMultiplicationAgeGateView gate = view.GetComponent<CustomMultiplicationAgeGateView>();
            Set(gate, "m_QuestionText", Make("Question", view.transform, typeof(TextMesh)).GetComponent<TextMesh>());
            Set(gate, "m_IsLeavingAppIndicator", Make("LeavingApp", view.transform));
            List<UIButton> answers = new List<UIButton>();
            foreach (Vector2 at in ANSWERS_AT)
            {
                UIButton answer = Button<UIButton>("Answer", view.transform, at);
                Make("Label", answer.transform, typeof(TextMesh));
                answers.Add(answer);
            }
            Set(gate, "m_AnswerButtons", answers);
            Set(gate, "m_SubjectsList", new List<Subject>(answers));
            return view;
        });
    }

    //----------------------------------------------------------------------------------
    // Steps

    static void StartAtTheMainMenu()
    {
        FlowManager.Instance.Launch("XML/Flow", "MAIN_MENU");
        EngineHost.RunFrames(1);
    }

    /// <summary>The info menu opened by the flow on the given tab (GO_TO_TAB_KEY), over the main menu when asPopup.</summary>
    static InfoView OpenInfoMenuOn(string tab, bool asPopup = false)
    {
        if (FlowManager.Instance.CurrentView == null)
        {
            StartAtTheMainMenu();
        }
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters[InfoView.GO_TO_TAB_KEY] = tab;
        if (asPopup)
        {
            parameters[InfoView.IS_POPUP_KEY] = true;
        }
        FlowManager.Instance.TriggerAction(asPopup ? "GO_TO_INFO_MENU_POPUP" : "GO_TO_INFO_MENU", parameters);
        EngineHost.RunFrames(4);
        return (InfoView)FlowManager.Instance.CurrentView;
    }

    static bool IsTabButtonSelected(string name)
    {
        return !GameObject.Find(name).GetComponent<TabButton>().m_IsEnabled;
    }

    static T Tab<T>() where T : TabView
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Taps the right (or a wrong) answer of the age gate on screen.</summary>
    static void AnswerAgeGate(bool right)
    {
        MultiplicationAgeGateView gate = (MultiplicationAgeGateView)FlowManager.Instance.CurrentView;
        string[] factors = Get<TextMesh>(gate, "m_QuestionText").text.Split(" x ");
        string answer = (int.Parse(factors[0]) * int.Parse(factors[1])).ToString();
        foreach (UIButton button in Get<List<UIButton>>(gate, "m_AnswerButtons"))
        {
            if ((button.GetComponentInChildren<TextMesh>().text == answer) == right)
            {
                Tap(button.transform.position);
                EngineHost.RunFrames(1);
                return;
            }
        }
        throw new InvalidOperationException("no such answer on the age gate");
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void TheInfoButtonOpensTheInfoMenuAndEachTabButtonLoadsItsTabScene()
    {
        StartAtTheMainMenu();
        Tap(INFO_BUTTON_AT);
        EngineHost.RunFrames(2);
        InfoView info = (InfoView)FlowManager.Instance.CurrentView;
        Assert.Equal("MAIN_MENU", FlowManager.Instance.FromViewKey);
        Assert.True(AudioManager.Instance.IsVOPlaying);

        Tap(SETTINGS_TAB_AT);
        EngineHost.RunFrames(3);
        SettingsTabView settings = Tab<SettingsTabView>();
        Assert.Equal(InfoView.SETTINGS_SCENE, info.CurrentTabType);
        Assert.Same(info.transform, settings.transform.parent);
        Assert.Equal("Version 1.0", settings.m_VersionLabel.text);
        Assert.True(IsTabButtonSelected("SettingsTabButton"));

        Tap(FAQ_TAB_AT);
        EngineHost.RunFrames(3);
        Assert.True(settings == null);
        Assert.NotNull(Tab<FAQTabView>());
        Assert.Equal(InfoView.SETTINGS_SCENE, info.PreviousTabType);
        Assert.False(IsTabButtonSelected("SettingsTabButton"));
        Assert.True(IsTabButtonSelected("FAQTabButton"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void GoToTabOpensThatTabAndTheSettingsInsteadOfTheStoreOnceEveryPackIsBought()
    {
        OpenInfoMenuOn(InfoView.FAQ_SCENE);
        Assert.NotNull(Tab<FAQTabView>());

        OpenInfoMenuOn(InfoView.STORE_SCENE);
        Assert.NotNull(Tab<StoreTabView>());
        Assert.True(IsTabButtonSelected("StoreTabButton"));

        InAppStore.Instance.SetProductPaidForTesting(GameConstants.ALL_PACKS);
        InfoView info = OpenInfoMenuOn(InfoView.STORE_SCENE);
        Assert.Null(Tab<StoreTabView>());
        Assert.NotNull(Tab<SettingsTabView>());
        Assert.Equal(InfoView.SETTINGS_SCENE, info.CurrentTabType);
        Assert.True(IsTabButtonSelected("SettingsTabButton"));
        Assert.False(IsTabButtonSelected("StoreTabButton"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheSoundToggleMutesAndUnmutesMusicAndSfxAndSavesTheChoice()
    {
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);

        Tap(SOUND_AT);
        Assert.True(AudioManager.Instance.IsMusicMuted);
        Assert.True(AudioManager.Instance.IsSFXMuted);
        SaveManager.Instance.LoadSettings();
        Assert.False(SaveManager.Instance.IsMusicOn);
        Assert.False(SaveManager.Instance.IsSFXOn);

        Tap(SOUND_AT);
        Assert.False(AudioManager.Instance.IsMusicMuted);
        Assert.False(AudioManager.Instance.IsSFXMuted);
        SaveManager.Instance.LoadSettings();
        Assert.True(SaveManager.Instance.IsMusicOn);
        Assert.True(SaveManager.Instance.IsSFXOn);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void RestoringWithNothingBoughtRestoresAndUnlocksNothing()
    {
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);

        Tap(RESTORE_AT);

        Assert.False(InAppStoreController.Instance.AreAllPacksUnlocked());
        Assert.False(LockableItem.IsItemUnlocked("Cherry"));
        Assert.False(Get<PromoToggleSettings>(Tab<CustomSettingsTabView>(), "m_PromoToggleSettings").gameObject.activeSelf);
        Assert.IsAssignableFrom<InfoView>(FlowManager.Instance.CurrentView);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ResetGameAsksFirstAndOnlyYesClearsAchievementsFirstTimeDataAndSavedOutfits()
    {
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);
        string outfitKey = string.Format(GameConstants.LAST_CLOTHING_SAVE_KEY, GameEnums.eCharacters.CHERRY);
        Achievement achievement = AchievementManager.Instance.GetAchievements("Spooky")["Spooky_1"];
        achievement.IsCompleted = true;
        SaveManager.Instance.IsFirstMinigameCompleted = true;
        SaveManager.Instance.Save(outfitKey, "{}");

        Tap(RESET_AT);
        EngineHost.RunFrames(1);
        Assert.Equal(LocalizationManager.Instance.GetLocalizedString("RESET_ALL_CONFIRM_MSG"), Parameters(FlowManager.Instance.CurrentView)[GameConstants.MESSAGE_BOX_TEXT_KEY]);
        Tap(NO_AT);
        EngineHost.RunFrames(1);
        Assert.True(achievement.IsCompleted);
        Assert.True(SaveManager.Instance.IsFirstMinigameCompleted);
        Assert.Equal("{}", SaveManager.Instance.Load(outfitKey, string.Empty));

        Tap(RESET_AT);
        EngineHost.RunFrames(1);
        Tap(YES_AT);
        EngineHost.RunFrames(1);
        Assert.IsAssignableFrom<InfoView>(FlowManager.Instance.CurrentView);
        Assert.False(achievement.IsCompleted);
        Assert.False(SaveManager.Instance.IsFirstMinigameCompleted);
        Assert.Equal(string.Empty, SaveManager.Instance.Load(outfitKey, string.Empty));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ShareSendsTheEmailOnlyOnceTheAgeGateSucceeds()
    {
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);

        Tap(SHARE_AT);
        EngineHost.RunFrames(1);
        Assert.True(Get<GameObject>(FlowManager.Instance.CurrentView, "m_IsLeavingAppIndicator").activeSelf);
        AnswerAgeGate(false);
        Assert.Empty(Application.OpenedURLs);

        Tap(SHARE_AT);
        EngineHost.RunFrames(1);
        AnswerAgeGate(true);
        Assert.StartsWith("mailto:friend@mail.example", Assert.Single(Application.OpenedURLs));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void RateThisAppOpensTheStorePageOnlineAndTheNoInternetPopupOffline()
    {
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);

        Tap(RATE_AT);
        Assert.StartsWith("market://", Assert.Single(Application.OpenedURLs));

        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(RATE_AT);
        EngineHost.RunFrames(1);
        Assert.Single(Application.OpenedURLs);
        Assert.Equal("MessageBox(Clone)", FlowManager.Instance.CurrentView.name);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheFaqLinkShowsTheNoInternetPopupOfflineAndOpensTheAgeGateOnline()
    {
        OpenInfoMenuOn(InfoView.FAQ_SCENE);

        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(FAQ_LINK_AT);
        EngineHost.RunFrames(1);
        View popup = FlowManager.Instance.CurrentView;
        Assert.Equal("MessageBox(Clone)", popup.name);
        Assert.Equal(LocalizationManager.Instance.GetLocalizedString(GameConstants.NO_INTERNET_POPUP_MSG), Parameters(popup)[GameConstants.MESSAGE_BOX_TEXT_KEY]);
        FlowManager.Instance.TriggerAction("CLOSE");
        EngineHost.RunFrames(1);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap(FAQ_LINK_AT);
        EngineHost.RunFrames(1);
        Assert.IsType<CustomMultiplicationAgeGateView>(FlowManager.Instance.CurrentView);
        AnswerAgeGate(true);
        Assert.Equal(FAQ_URL, Assert.Single(Application.OpenedURLs));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ABuyThroughTheUnpaidStoreUnlocksNothingAndTheStoreStays()
    {
        OpenInfoMenuOn(InfoView.STORE_SCENE, true);
        CustomStoreBuyButton buy = UnityEngine.Object.FindObjectOfType<CustomStoreBuyButton>();
        Assert.False(Get<GameObject>(buy, "m_SaleTag").activeSelf);
        Assert.True(Get<GameObject>(buy, "m_BestValueTag").activeSelf);
        Assert.Equal("GiftBoxOpenBlue", Get<AlriLix>(buy, "m_GiftBoxSprite").CurrentSprite);

        List<string> log = Logged(() =>
        {
            Tap(BUY_AT);
            EngineHost.RunFrames(1);
            AnswerAgeGate(true);
            EngineHost.RunFrames(2);
        });

        Assert.Contains(log, line => line.Contains("purchase of Cherry not completed"));
        Assert.False(LockableItem.IsPackUnlocked("Cherry"));
        Assert.IsAssignableFrom<InfoView>(FlowManager.Instance.CurrentView);
        Assert.NotNull(Tab<StoreTabView>());
        Assert.False(Get<bool>(Tab<CustomStoreTabView>(), "m_PurchaseWasSuccessful"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void APaidPurchasePlaysItsSfxAndClosesTheStoreWhenItGetsFocusBack()
    {
        OpenInfoMenuOn(InfoView.STORE_SCENE, true);
        AudioClip purchaseSFX = Resources.Load<AudioClip>(GameConstants.PURCHASE_SUCCESS_SFX_PATH);

        InAppStore.Instance.SetProductPaidForTesting("Cherry");
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), source => source.clip == purchaseSFX && source.isPlaying);
        Assert.IsAssignableFrom<InfoView>(FlowManager.Instance.CurrentView);

        Tap(BUY_AT);
        EngineHost.RunFrames(1);
        AnswerAgeGate(false);
        EngineHost.RunFrames(2);
        Assert.IsType<OpenerView>(FlowManager.Instance.CurrentView);
        Assert.True(LockableItem.IsItemUnlocked("PopStar"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheAgeGateReturnsSuccessOnlyForTheRightAnswerAndShowsTheLeavingAppFlag()
    {
        StartAtTheMainMenu();
        OpenerView opener = (OpenerView)FlowManager.Instance.CurrentView;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["PARAMETER"] = "Cherry";
        parameters[CustomMultiplicationAgeGateView.IS_LEAVING_APP_KEY] = false;

        FlowManager.Instance.TriggerAction(GameConstants.AGE_GATE_POPUP_KEY, parameters);
        EngineHost.RunFrames(1);
        Assert.Matches(@"^[2-9] x [2-9]$", Get<TextMesh>(FlowManager.Instance.CurrentView, "m_QuestionText").text);
        Assert.False(Get<GameObject>(FlowManager.Instance.CurrentView, "m_IsLeavingAppIndicator").activeSelf);
        AnswerAgeGate(false);
        Assert.Same(opener, FlowManager.Instance.CurrentView);
        Assert.Equal("CLOSE", opener.m_FocusParameters["ACTION"]);
        Assert.False(opener.m_FocusParameters.ContainsKey("PARAMETER"));

        FlowManager.Instance.TriggerAction(GameConstants.AGE_GATE_POPUP_KEY, parameters);
        EngineHost.RunFrames(1);
        AnswerAgeGate(true);
        Assert.Same(opener, FlowManager.Instance.CurrentView);
        Assert.Equal("AGE_GATE_POPUP", opener.m_FocusParameters["FROM"]);
        Assert.Equal("SUCCESS", opener.m_FocusParameters["ACTION"]);
        Assert.Equal("Cherry", opener.m_FocusParameters["PARAMETER"]);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheHomeButtonAndTheBackKeyGoBackToTheMainMenuAndUnloadThePuppet()
    {
        PuppetPrefabs.PutOnStage(GameEnums.eCharacters.SSC, GameEnums.eMinigames.HERO);
        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);
        Assert.True(GameObject.Find("Home").activeSelf);
        Assert.True(DressUpFlowManager.Instance.IsPuppetLoaded);

        Tap(HOME_AT);
        EngineHost.RunFrames(2);
        Assert.IsType<OpenerView>(FlowManager.Instance.CurrentView);
        Assert.Equal("INFO_MENU", FlowManager.Instance.FromViewKey);
        Assert.False(DressUpFlowManager.Instance.IsPuppetLoaded);

        OpenInfoMenuOn(InfoView.SETTINGS_SCENE);
        Input.SimulateKeyDown(KeyCode.Escape);
        EngineHost.RunFrames(3);
        Assert.IsType<OpenerView>(FlowManager.Instance.CurrentView);
        Assert.Equal("GO_TO_MAIN_MENU", FlowManager.Instance.PreviousActionKey);
        AssertNoEngineExceptions();
    }
}
