using System;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Extensions;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The main menu and the theme selection through the game's flow, with the store's packs of
/// Resources/XML/Packs and the billing stand-in unpaid unless a test pays a pack. Every character stands on
/// the main menu in a row (its puppet from PuppetPrefabs when unlocked, its sleeping prefab when locked); the
/// theme selection holds six theme slots in a row. Buttons are tapped through Input; the main camera shows
/// one world unit per pixel, centred on the world origin.
/// </summary>
public class MainMenuTests : GameTest
{
    static readonly Vector2 PRIVACY_AT = new Vector2(400f, -300f);
    const float CHEST_CLIP_LENGTH = 0.5f;

    public MainMenuTests()
    {
        MakeMainCamera();

        PackDefinition.Instance.Initialize();
        InAppStore.Instance.InitStore(GameConstants.STORE_KEY);

        FlashPrefab();
        foreach (GameEnums.eCharacters character in Enum.GetValues(typeof(GameEnums.eCharacters)))
        {
            SleepingCharacterPrefab(character);
        }
        foreach (string gift in new[] { "GenericGift", "SscUberGift" })
        {
            Prefab("Prefabs/CollectionSystem/Gifts/" + gift, () => Quad(gift, null).gameObject);
        }
        MainMenuPrefab();
        ThemeSelectionPrefab();
        InfoMenuPrefab();
        Prefab("Prefabs/Views/Splash", () => Make("Splash", null, typeof(View)));
        Prefab("Prefabs/Views/MessageBox", () => Make("MessageBox", null, typeof(View)));
        Prefab("Prefabs/Views/SelectionScene", () => Make("SelectionScene", null, typeof(View)));
    }

    //----------------------------------------------------------------------------------
    // Prefabs, as the game's would have them

    static Vector2 CharacterAt(GameEnums.eCharacters character)
    {
        return new Vector2(-450f + 150f * (int)character, 100f);
    }

    static Vector2 ThemeSlotAt(int slot)
    {
        return new Vector2(-375f + 150f * slot, 0f);
    }

    static T Button<T>(GameObject go, Vector2 size) where T : UIButton
    {
        go.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
        return go.AddComponent<T>();
    }

    static void SleepingCharacterPrefab(GameEnums.eCharacters character)
    {
        string name = character.ToString().EnumToAssetName();
        Prefab("Prefabs/GameScene/MainMenu/SleepingCharacter/" + name, () =>
        {
            GameObject sleeping = Make(name + "Sleeping", null);
            Animated(sleeping, Clip("Snooze", 2f));
            return Set(sleeping.AddComponent<SleepingCharacter>(), "m_AnimationName", "Snooze").gameObject;
        });
    }

    static ThoughtBubble Bubble(Transform parent)
    {
        ThoughtBubble bubble = Make("ThoughtBubble", parent, typeof(ThoughtBubble)).GetComponent<ThoughtBubble>();
        AnimationClip appear = Clip("BubbleAppear", 0.5f);
        AnimationClip hold = Clip("BubbleHold", 1f);
        Set(bubble, "m_Animation", Animated(Make("Bubble", bubble.transform), appear, hold));
        Set(bubble, "m_ItemAnchor", Make("ItemAnchor", bubble.transform).transform);
        Set(bubble, "m_BubbleItem", Quad("Item", bubble.transform).transform);
        Set(bubble, "m_AppearAnimationClip", appear);
        return Set(bubble, "m_HoldAnimationClip", hold);
    }

    static void MainMenuPrefab()
    {
        Prefab("Prefabs/Views/MainMenu", () =>
        {
            GameObject root = Make("MainMenu", null, typeof(MainMenuView));
            MainMenuView view = root.GetComponent<MainMenuView>();

            List<LockableCharacter> characters = new List<LockableCharacter>();
            List<Subject> subjects = new List<Subject>();
            foreach (GameEnums.eCharacters type in Enum.GetValues(typeof(GameEnums.eCharacters)))
            {
                GameObject slot = At(type + "Slot", root.transform, CharacterAt(type));
                GameObject unlocked = Make("Unlocked", slot.transform);
                GameObject locked = Make("Locked", slot.transform);
                LockableCharacter character = slot.AddComponent<LockableCharacter>();
                Set(character, "m_CharacterType", type);
                Set(character, "m_UnlockedTranform", unlocked.transform);
                Set(character, "m_LockedTransform", locked.transform);
                Set(character, "m_TempThoughtBubble", Bubble(locked.transform));
                subjects.Add(Set(Button<CharacterSelectionButton>(unlocked, new Vector2(100f, 200f)), "m_LockableCharacter", character));
                Set(Button<LockedCharacterButton>(locked, new Vector2(100f, 200f)), "m_Character", type);
                characters.Add(character);
            }
            Set(view, "m_Characters", characters.ToArray());
            Set(view, "m_SubjectsList", subjects);

            UpsellManager upsell = Make("Upsell", root.transform, typeof(UpsellManager)).GetComponent<UpsellManager>();
            Set(view, "m_UpsellManager", Set(upsell, "m_characters", characters));

            AnimationClip openChest = Clip("OpenTreasureChest", CHEST_CLIP_LENGTH);
            GameObject chest = At("TreasureChest", root.transform, new Vector2(0f, -250f));
            Set(view, "m_OpenTreasureChest", openChest);
            Set(view, "m_TreasureChestAnimation", Animated(chest, openChest));
            Set(view, "m_TreasureChestZoomAnchor", chest.transform);

            Set(view, "m_CurtainUIPanel", Make("Curtain", root.transform, typeof(UIPanel)).GetComponent<UIPanel>());
            Set(view, "m_TouchBlocker", Make("TouchBlocker", root.transform, typeof(TouchBlocker)).GetComponent<TouchBlocker>());
            Set(view, "m_PrivacyPolicyButton", Button<UIButton>(At("Privacy", root.transform, PRIVACY_AT), new Vector2(100f, 60f)));
            Set(view, "m_CollectionGridButton", Button<UIButton>(At("Collection", root.transform, new Vector2(-400f, -300f)), new Vector2(100f, 60f)));

            GameObject selection = Make("SelectionParticles", root.transform, typeof(ParticleSystem));
            selection.SetActive(false);
            Set(view, "m_SelectionParticleSystem", selection);
            StarAnimationParticleSystem shrink = Make("ShrinkParticles", root.transform, typeof(StarAnimationParticleSystem)).GetComponent<StarAnimationParticleSystem>();
            Set(view, "m_ShrinkParticleSystem", Set(shrink, "m_ParticleSystems", new ParticleSystem[0]));
            MagicTwirl twirl = Make("Reveal", root.transform, typeof(MagicTwirl)).GetComponent<MagicTwirl>();
            Animated(Make("Twirl", twirl.transform), Clip("Twirl", 1f));
            Set(view, "m_RevealEffect", Set(twirl, "m_Emitters", new GameObject[0]));
            return root;
        });
    }

    static void ThemeSelectionPrefab()
    {
        Prefab("Prefabs/Views/ThemeSelection", () =>
        {
            GameObject root = Make("ThemeSelection", null, typeof(ThemeSelectionView));
            ThemeSelectionView view = root.GetComponent<ThemeSelectionView>();

            List<string> spriteNames = new List<string>();
            foreach (string theme in new[] { "Spooky", "Explorer", "Surfing", "Hero", "Princess", "PopStar" })
            {
                spriteNames.Add(theme + "Locked");
                spriteNames.Add(theme + "UnlockedBg");
            }
            AlriLixAtlasData atlas = Atlas(root.transform, spriteNames.ToArray());

            List<LockableTheme> themes = new List<LockableTheme>();
            List<Subject> subjects = new List<Subject>();
            for (int slot = 0; slot < 6; slot++)
            {
                GameObject slotObject = At("ThemeSlot" + slot, root.transform, ThemeSlotAt(slot));
                LockableTheme theme = Make("Theme", slotObject.transform, typeof(LockableTheme)).GetComponent<LockableTheme>();
                AlriLix lockedBackground = Sprite("LockedBg", theme.transform, atlas);
                AlriLix unlockedBackground = Sprite("UnlockedBg", theme.transform, atlas);
                Set(theme, "m_LockedBackground", lockedBackground);
                Set(theme, "m_LockedSprite", Sprite("Locked", theme.transform, atlas));
                Set(theme, "m_UnlockedBackground", unlockedBackground);
                Set(theme, "m_UnlockedSprite", Sprite("Unlocked", theme.transform, atlas));
                Set(theme, "m_RewardAnchor", Make("RewardAnchor", theme.transform).transform);
                foreach (string anchor in new[] { "Explorer", "Hero", "PopStar", "Princess", "Spooky", "Surfing" })
                {
                    Set(theme, "m_Unlocked" + anchor + "Anchor", Make(anchor + "Anchor", theme.transform).transform);
                }
                Set(Button<LockedThemeButton>(lockedBackground.gameObject, new Vector2(120f, 200f)), "m_LockableTheme", theme);
                subjects.Add(Set(Button<ThemeSelectionButton>(unlockedBackground.gameObject, new Vector2(120f, 200f)), "m_LockableTheme", theme));
                themes.Add(theme);
            }
            Set(view, "m_LockableThemes", themes);
            Set(view, "m_SubjectsList", subjects);

            GameObject transition = Make("TransitionParticles", root.transform);
            transition.SetActive(false);
            Set(view, "m_TransitionParticleSystem", transition);
            Set(view, "m_IdleParticleSystem", Make("IdleParticles", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());

            GameObject hinge = Make("HomeString", root.transform, typeof(Rigidbody2D), typeof(SpringJoint2D), typeof(LineRenderer));
            StringAccessoriesBehavior spring = hinge.AddComponent<StringAccessoriesBehavior>();
            spring.m_ObjectOnString = Make("HomeButton", hinge.transform);
            spring.m_SpringJoint = hinge.GetComponent<SpringJoint2D>();
            hinge.GetComponent<LineRenderer>().SetVertexCount(2);
            Set(spring, "m_LineRenderer", hinge.GetComponent<LineRenderer>());
            SpringUIPanel panel = Make("HomePanel", root.transform, typeof(SpringUIPanel)).GetComponent<SpringUIPanel>();
            Set(view, "m_HomeButtonUIPanel", Set(panel, "m_SpringRigidBody", spring));
            return root;
        });
    }

    static void InfoMenuPrefab()
    {
        Prefab("Prefabs/Views/InfoMenu", () => Make("InfoMenu", null, typeof(InfoView)));
        SceneManager.RegisterScene(InfoView.STORE_SCENE, () => Make(InfoView.STORE_SCENE, null, typeof(StoreTabView)));
    }

    //----------------------------------------------------------------------------------
    // Steps and looks

    /// <summary>The main menu, reached from the start's splash view once its opening is over.</summary>
    static MainMenuView OpenMainMenu()
    {
        PuppetPrefabs.LoadAll();
        FlowManager.Instance.Launch("XML/Flow", "SPLASH");
        EngineHost.RunFrames(1);
        FlowManager.Instance.TriggerAction("GO_TO_MAIN_MENU");
        EngineHost.RunSeconds(1.5f);
        return (MainMenuView)FlowManager.Instance.CurrentView;
    }

    /// <summary>The theme selection for the character, once its opening transition is over.</summary>
    static ThemeSelectionView OpenThemeSelection(GameEnums.eCharacters character)
    {
        PuppetPrefabs.LoadAll();
        DressUpFlowManager.Instance.CharacterType = character;
        FlowManager.Instance.Launch("XML/Flow", "THEME_SELECTION");
        EngineHost.RunSeconds(1.5f);
        return (ThemeSelectionView)FlowManager.Instance.CurrentView;
    }

    static LockableCharacter Character(MainMenuView view, GameEnums.eCharacters type)
    {
        return Array.Find(Get<LockableCharacter[]>(view, "m_Characters"), c => c.Character == type);
    }

    static List<LockableTheme> Themes(ThemeSelectionView view)
    {
        return Get<List<LockableTheme>>(view, "m_LockableThemes");
    }

    static bool IsThemeUnlocked(LockableTheme theme)
    {
        return Get<AlriLix>(theme, "m_UnlockedBackground").gameObject.activeSelf && !Get<AlriLix>(theme, "m_LockedBackground").gameObject.activeSelf;
    }

    static Renderer GiftOf(LockableTheme theme)
    {
        return Get<Transform>(theme, "m_RewardAnchor").GetComponentInChildren<Renderer>();
    }

    static Dictionary<string, object> StoreOpened()
    {
        InfoView info = Assert.IsType<InfoView>(FlowManager.Instance.CurrentView);
        Assert.Equal(InfoView.STORE_SCENE, info.CurrentTabType);
        return Parameters(info);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void PickingAnUnlockedCharacterOpensTheChestAndGoesToThemeSelection()
    {
        SaveManager.Instance.Save("LAST_CLOTHING_SSC", new PuppetState(GameEnums.eMinigames.POP_STAR, 2, new Dictionary<int, int>(), 3,
            new Dictionary<int, int>(), 1, new Dictionary<int, int>(), "", "", "", "", "", "", "", "").Save());
        MainMenuView menu = OpenMainMenu();
        Assert.Equal("SDD_M_MainMenu1", Playing("m_MusicSource"));
        Assert.Contains(VOData.MAIN_MENU_WELCOME_FTUX_VO, vo => vo.m_VOPath == Playing("m_VOSource"));
        Puppet standing = DressUpFlowManager.Instance.GetPupetForCharacter(GameEnums.eCharacters.SSC);
        Assert.True(standing.gameObject.activeInHierarchy);
        Assert.Equal(2, standing.DressItemNumber);
        Assert.NotNull(Character(menu, GameEnums.eCharacters.LEMON).GetComponentInChildren<SleepingCharacter>());

        Tap(CharacterAt(GameEnums.eCharacters.SSC));

        Assert.Equal(GameEnums.eCharacters.SSC, DressUpFlowManager.Instance.CharacterType);
        Assert.Equal("CHARACTER_STRAWBERRY", Playing("m_VOSource"));
        Assert.True(Get<Animation>(menu, "m_TreasureChestAnimation").IsPlaying("OpenTreasureChest"));
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView is ThemeSelectionView, 120));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TappingALockedCharacterOpensTheStoreOnItsPack()
    {
        OpenMainMenu();

        Tap(CharacterAt(GameEnums.eCharacters.LEMON));
        EngineHost.RunFrames(3);

        Assert.Equal("Lemon", StoreOpened()[GameConstants.STORE_PACK_MINIGAME_KEY]);
        Assert.Equal("PRINCESS", Playing("m_VOSource"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ADeepLinkToTheStoreOpensItAsAPopup()
    {
        OpenMainMenu();

        NativeApp.OpenUrl("strawberrydressupdreams://store");
        EngineHost.RunFrames(3);

        Assert.Equal(true, StoreOpened()[InfoView.IS_POPUP_KEY]);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void PickingAnUnlockedThemePreparesThePuppetAndGoesToCustomization()
    {
        OpenThemeSelection(GameEnums.eCharacters.SSC);

        Tap(ThemeSlotAt(0));

        Assert.Equal(GameEnums.eMinigames.HERO, DressUpFlowManager.Instance.MiniGameType);
        Assert.Equal("THEME_SELECT_CONFIRM_HERO", Playing("m_VOSource"));
        Assert.Equal(GameEnums.eMinigames.HERO, DressUpFlowManager.Instance.CurrentPuppet.Minigame);
        Assert.False(DressUpFlowManager.Instance.CurrentPuppet.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView.name == "SelectionScene(Clone)", 120));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TappingALockedThemeOpensTheStoreWithItsPack()
    {
        OpenThemeSelection(GameEnums.eCharacters.SSC);

        Tap(ThemeSlotAt(4));
        EngineHost.RunFrames(3);

        Assert.Equal("Lemon", StoreOpened()[GameConstants.STORE_PACK_MINIGAME_KEY]);
        Assert.Equal("PRINCESS", Playing("m_VOSource"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ThemesComeFreeFirstEachLockedOrUnlockedWithItsNextGift()
    {
        List<LockableTheme> themes = Themes(OpenThemeSelection(GameEnums.eCharacters.SSC));

        Assert.Equal(new[] { GameEnums.eMinigames.HERO, GameEnums.eMinigames.SPOOKY, GameEnums.eMinigames.EXPLORER,
                             GameEnums.eMinigames.SURFING, GameEnums.eMinigames.PRINCESS, GameEnums.eMinigames.POP_STAR },
                     themes.ConvertAll(t => t.MinigameType));
        Assert.Equal(new[] { true, false, false, false, false, false }, themes.ConvertAll(IsThemeUnlocked));
        Assert.Equal("PrincessLocked", Get<AlriLix>(themes[4], "m_LockedSprite").CurrentSprite);
        Assert.Equal(new[] { "SscUberGift(Clone)", "GenericGift(Clone)" }, new[] { GiftOf(themes[0]).name, GiftOf(themes[4]).name });
        Assert.Equal(new[] { 1f, 0.5f }, new[] { GiftOf(themes[0]).material.color.a, GiftOf(themes[4]).material.color.a });
        AssertNoEngineExceptions();
    }

    [Fact]
    public void APaidPackOpensItsThemeOnReturnFromTheStoreAndItsCharacterOnTheMainMenu()
    {
        ThemeSelectionView themeSelection = OpenThemeSelection(GameEnums.eCharacters.SSC);
        Tap(ThemeSlotAt(4));
        EngineHost.RunFrames(3);

        InAppStore.Instance.SetProductPaidForTesting("Lemon");
        FlowManager.Instance.TriggerAction("CLOSE");
        EngineHost.RunFrames(2);

        Assert.True(IsThemeUnlocked(Themes(themeSelection)[4]));
        Assert.False(IsThemeUnlocked(Themes(themeSelection)[5]));

        FlowManager.Instance.TriggerAction("GO_TO_MAIN_MENU");
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView is MainMenuView, 120));
        MainMenuView menu = (MainMenuView)FlowManager.Instance.CurrentView;
        Assert.Null(Character(menu, GameEnums.eCharacters.LEMON).GetComponentInChildren<SleepingCharacter>());
        Assert.True(DressUpFlowManager.Instance.GetPupetForCharacter(GameEnums.eCharacters.LEMON).gameObject.activeInHierarchy);
        Assert.NotNull(Character(menu, GameEnums.eCharacters.CHERRY).GetComponentInChildren<SleepingCharacter>());
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ThePrivacyButtonOfflineShowsTheNoInternetPopup()
    {
        OpenMainMenu();
        Application.internetReachability = NetworkReachability.NotReachable;

        Tap(PRIVACY_AT);
        EngineHost.RunFrames(2);

        Assert.Equal("MessageBox(Clone)", FlowManager.Instance.CurrentView.name);
        Assert.Equal(LocalizationManager.Instance.GetLocalizedString(GameConstants.NO_INTERNET_POPUP_MSG),
                     Parameters(FlowManager.Instance.CurrentView)[GameConstants.MESSAGE_BOX_TEXT_KEY]);
        Assert.Empty(NativeWebViewManager.ShownUrls);
        AssertNoEngineExceptions();
    }
}
