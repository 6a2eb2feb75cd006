using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Dress-up through the game's own hub, racks and puppet, opened through the flow and touched
/// through Input. The main camera and the GUI camera are orthographic with one world unit per pixel, centred on
/// the world origin (a screen point is the world point + (512, 384)); the default screen is a tablet. The
/// view prefabs hold the smallest graph their code binds; the puppet is PuppetPrefabs'.
/// </summary>
public class DressUpTests : GameTest
{
    const GameEnums.eCharacters CHARACTER = GameEnums.eCharacters.CHERRY;
    const GameEnums.eMinigames MINIGAME = GameEnums.eMinigames.POP_STAR;
    const int UI_LAYER = 5;

    /// <summary>Where the racks hang their items (item n at x = 80 n - 560, left of the colour wheel) and where the puppet's zone is.</summary>
    const float RACK_Y = -300f;
    static readonly Vector3 ZONE_CENTRE = new Vector3(0f, 100f, 0f);
    static readonly Vector2 ZONE_SIZE = new Vector2(800f, 400f);

    //----------------------------------------------------------------------------------
    // Prefabs

    static void MakeCameras()
    {
        MakeMainCamera();
        MakeCamera(CameraManager.GUI_CAMERA_NAME, new Vector3(0f, 0f, -10f));
    }

    /// <summary>The puppet of the character for the minigame, with the prefabs the dress-up scene loads.</summary>
    public static Puppet Stage(params string[] extraClips)
    {
        MakeCameras();
        Prefab("Prefabs/GameScene/DressUp/Background", () =>
        {
            GameObject background = Make("Background", null, typeof(DressUpBackground));
            Set(background.GetComponent<DressUpBackground>(), "m_CurtainsAnimations", new Animation[0]);
            Set(background.GetComponent<DressUpBackground>(), "m_SpolightBG", Make("Spotlight", background.transform));
            return background;
        });
        Prefab("Prefabs/GameScene/DressUp/Backgrounds/PopStar", () => Make("PopStar"));
        foreach (string particle in new string[] { "DressUpParticle", "DragTrail" })
        {
            Prefab("Prefabs/GameScene/Common/StarAnimations/" + particle, () =>
            {
                GameObject stars = Make(particle, null, typeof(StarAnimationParticleSystem));
                return Set(stars.GetComponent<StarAnimationParticleSystem>(), "m_ParticleSystems", new ParticleSystem[0]).gameObject;
            });
        }
        return PuppetPrefabs.PutOnStage(CHARACTER, MINIGAME, extraClips);
    }

    /// <summary>A string hanging from a spring at its position, holding the object (a sibling) at its end.</summary>
    static StringAccessoriesBehavior HangingString(string name, Transform parent, Vector3 localPosition, GameObject objectOnString)
    {
        GameObject hinge = Make(name, parent, typeof(Rigidbody2D), typeof(SpringJoint2D), typeof(LineRenderer), typeof(StringAccessoriesBehavior));
        hinge.transform.localPosition = localPosition;
        SpringJoint2D spring = hinge.GetComponent<SpringJoint2D>();
        spring.connectedAnchor = hinge.transform.position;
        spring.frequency = 2f;
        spring.dampingRatio = 1f;
        hinge.GetComponent<LineRenderer>().SetVertexCount(2);
        StringAccessoriesBehavior behaviour = hinge.GetComponent<StringAccessoriesBehavior>();
        behaviour.m_ObjectOnString = objectOnString;
        behaviour.m_SpringJoint = spring;
        return Set(behaviour, "m_LineRenderer", hinge.GetComponent<LineRenderer>());
    }

    static SpringUIPanel SpringPanel(string name, Transform parent)
    {
        GameObject panel = Make(name, parent, typeof(SpringUIPanel));
        GameObject button = Make("Button", panel.transform);
        return Set(panel.GetComponent<SpringUIPanel>(), "m_SpringRigidBody", HangingString("Spring", panel.transform, Vector3.zero, button));
    }

    /// <summary>A rack item n (an AccessoryRackItem on a string when n is an accessory) hung on the rack.</summary>
    static RackItem RackItem(RackItemManager rack, GameEnums.eMinigames minigame, int itemNumber, int[] groupingIDs)
    {
        Vector3 position = new Vector3(80f * itemNumber - 560f, RACK_Y, 0f);
        Type type = groupingIDs != null ? typeof(AccessoryRackItem) : typeof(RackItem);
        GameObject item = Make("Item" + itemNumber, rack.transform, typeof(BoxCollider), type);
        item.layer = UI_LAYER;
        item.transform.localPosition = position;
        item.GetComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
        GameObject unlocked = Make("UnlockedAnchor", item.transform, typeof(MeshRenderer));
        unlocked.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/TelraTia-ColorRampPattern"));
        RackItem rackItem = item.GetComponent<RackItem>();
        Set(rackItem, "m_UnlockedAnchor", unlocked);
        Set(rackItem, "m_LockedAnchor", Make("LockedAnchor", item.transform));
        Set(rackItem, "m_RackItemManager", rack);
        Set(rackItem, "m_ItemToDisplay", unlocked.GetComponent<MeshRenderer>());
        Set(rackItem, "m_MiniGameType", minigame);
        Set(rackItem, "m_ItemNumber", itemNumber);
        if (groupingIDs != null)
        {
            Set(rackItem, "m_GroupingIDs", groupingIDs);
            ((AccessoryRackItem)rackItem).m_StringAccessoryBehavior = HangingString("String" + itemNumber, rack.transform, position, item);
        }
        Get<List<RackItem>>(rack, "m_RackItems").Add(rackItem);
        return rackItem;
    }

    /// <summary>
    /// Registers a rack view (DressUpCustomizationView or a subclass) at its flow path and its rack for the body
    /// part and minigame: items 1..5, or the accessories 6..8 grouped {1}, {1}, {2} on their strings. The view
    /// holds the puppet's drop zone (which removes accessories in the accessory view), the next button and the
    /// colour wheel (ColorWheelTests.BuildColorWheel) whose panel opens with the view.
    /// </summary>
    public static GameObject RackViewPrefab(string viewPath, Type viewType, GameEnums.eBodyPart part, GameEnums.eMinigames minigame, bool isAccessory)
    {
        string partName = part.ToString().Substring(0, 1) + part.ToString().Substring(1).ToLower();
        string minigameName = TelraTia.Extensions.EnumExtensions.EnumToAssetName(minigame.ToString());
        Prefab("Prefabs/GameScene/CustomizationItems/" + partName + (isAccessory ? "/Acessories/" : "/") + minigameName, () =>
        {
            GameObject root = Make(minigameName, null, isAccessory ? typeof(AccessoriesRackitemManager) : typeof(RackItemManager));
            RackItemManager rack = Set(root.GetComponent<RackItemManager>(), "m_BodyPart", part);
            List<StringAccessoriesBehavior> strings = new List<StringAccessoriesBehavior>();
            for (int item = isAccessory ? 6 : 1; item <= (isAccessory ? 8 : 5); item++)
            {
                RackItem rackItem = RackItem(rack, minigame, item, isAccessory ? new int[] { item == 8 ? 2 : 1 } : null);
                if (isAccessory)
                {
                    strings.Add(((AccessoryRackItem)rackItem).m_StringAccessoryBehavior);
                }
            }
            if (isAccessory)
            {
                Set(rack, "m_Strings", strings.ToArray());
            }
            return root;
        });

        return Prefab(viewPath, () =>
        {
            GameObject view = Make(viewPath.Substring(viewPath.LastIndexOf('/') + 1), null, viewType);
            DressUpCustomizationView customization = view.GetComponent<DressUpCustomizationView>();
            List<Transform> anchors = new List<Transform>();
            foreach (string device in new string[] { "Iphone", "Ipad" })
            {
                GameObject zone = Make(device + "Zone", view.transform, typeof(BoxCollider2D), typeof(DraggableItemZone));
                zone.layer = UI_LAYER;
                zone.transform.localPosition = ZONE_CENTRE;
                zone.GetComponent<BoxCollider2D>().size = ZONE_SIZE;
                if (isAccessory)
                {
                    zone.AddComponent<RemoveItemZone>();
                }
                Set(customization, "m_" + device + "DraggableItemZone", zone.GetComponent<DraggableItemZone>());
                Set(customization, "m_" + device + "ParticleSystemAnchor", zone.transform);
                anchors.Add(zone.transform);
            }
            if (isAccessory)
            {
                Set(customization, "m_IphoneParticleSystemAnchors", new List<Transform> { anchors[0], anchors[0], anchors[0] });
                Set(customization, "m_IpadParticleSystemAnchors", new List<Transform> { anchors[1], anchors[1], anchors[1] });
            }
            Set(customization, "m_RackAnchor", Make("RackAnchor", view.transform));
            Set(customization, "m_NextButton", SpringPanel("NextButton", view.transform));
            CustomItemManager wheel = ColorWheelTests.BuildColorWheel(view.transform);
            Set(customization, "m_ColorWheelItemManager", wheel);
            Set(customization, "m_UIPanels", new List<UIPanel> { Get<UIPanel>(wheel, "m_WheelUIPanel") });
            Set(customization, "m_IsAccessory", isAccessory);
            return view;
        });
    }

    /// <summary>
    /// Registers the hub (the SELECTION_SCENE view) with its body part buttons (hair, dress, shoes at
    /// x = -200, 0, 200, y = 300, firing GO_TO_&lt;PART&gt;_CUSTOMIZATION) and the rope on the play panel (at
    /// (300, 200), pulled down to y = 0).
    /// </summary>
    public static CustomizationSelectionView HubPrefab()
    {
        GameObject prefab = Prefab("Prefabs/Views/SelectionScene", () =>
        {
            GameObject view = Make("SelectionScene", null, typeof(CustomizationSelectionView));
            CustomizationSelectionView hub = view.GetComponent<CustomizationSelectionView>();
            List<Subject> subjects = new List<Subject>();

            GameObject ipadButtons = Make("IpadButtons", view.transform);
            List<Transform> anchors = new List<Transform>();
            foreach (GameEnums.eBodyPart part in Enum.GetValues(typeof(GameEnums.eBodyPart)))
            {
                GameObject button = Make(part.ToString(), ipadButtons.transform, typeof(BoxCollider), typeof(BodyPartSelectionButton));
                button.transform.localPosition = new Vector3(200f * (int)part - 200f, 300f, 0f);
                button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                Set(button.GetComponent<BodyPartSelectionButton>(), "m_BodyPart", part);
                Set(button.GetComponent<BodyPartSelectionButton>(), "m_ActionKey", "GO_TO_" + part + "_CUSTOMIZATION");
                subjects.Add(button.GetComponent<BodyPartSelectionButton>());
                anchors.Add(button.transform);
            }
            Set(hub, "m_IpadButtons", ipadButtons);
            Set(hub, "m_IphoneButtons", Make("IphoneButtons", view.transform));
            Set(hub, "m_IpadPulseHintAnchors", anchors);
            Set(hub, "m_IphonePulseHintAnchors", anchors);

            GameObject playPanel = Make("PlayPanel", view.transform, typeof(UIPanel));
            GameObject rope = Make("Rope", playPanel.transform, typeof(BoxCollider), typeof(DraggableThresholdItem));
            rope.transform.localPosition = new Vector3(300f, 200f, 0f);
            rope.GetComponent<BoxCollider>().size = new Vector3(50f, 200f, 1f);
            GameObject ropeEnd = Make("RopeEnd", playPanel.transform);
            ropeEnd.transform.localPosition = new Vector3(300f, 0f, 0f);
            Set(rope.GetComponent<DraggableThresholdItem>(), "m_FinalPosition", ropeEnd.transform);
            subjects.Add(rope.GetComponent<DraggableThresholdItem>());
            playPanel.SetActive(false);
            Set(hub, "m_PlayButtonUIPanel", playPanel.GetComponent<UIPanel>());
            Set(hub, "m_HomeButtonUIPanel", SpringPanel("HomeButton", view.transform));

            GameObject hint = Make("Hint", view.transform);
            AnimationClip pulse = Clip("Pulse", 1f);
            Animation pulseAnimation = Animated(hint, pulse);
            BodyPartHint bodyPartHint = hint.AddComponent<BodyPartHint>();
            Set(bodyPartHint, "m_FrontPulseAnimation", pulseAnimation);
            Set(bodyPartHint, "m_FrontPulseAnimationClip", pulse);
            Set(hub, "m_Hint", bodyPartHint);
            AnimationClip ropeHint = Clip("RopeHint", 1f);
            Set(hub, "m_RopeHintAnimation", Animated(rope, ropeHint));
            Set(hub, "m_RopeHintAnimationClip", ropeHint);

            GameObject twirl = Make("MagicTwirl", view.transform, typeof(MagicTwirl));
            Animated(Make("Twirl", twirl.transform), Clip("Twirl", 1f));
            Set(twirl.GetComponent<MagicTwirl>(), "m_Emitters", new GameObject[0]);
            Set(hub, "m_MagicalTwirl", twirl.GetComponent<MagicTwirl>());
            Set(hub, "m_MagicalTwirlSFX", new AudioClip[] { Resources.Load<AudioClip>("Twirl1"), Resources.Load<AudioClip>("Twirl2"), Resources.Load<AudioClip>("Twirl3") });
            Set(hub, "m_SubjectsList", subjects);
            return view;
        });
        return prefab.GetComponent<CustomizationSelectionView>();
    }

    //----------------------------------------------------------------------------------
    // Touches

    /// <summary>Opens the view at its flow key and lets its opening sequence end.</summary>
    static T Open<T>(string viewKey) where T : View
    {
        FlowManager.Instance.Launch("XML/Flow", viewKey);
        EngineHost.RunSeconds(1.5f);
        return (T)FlowManager.Instance.CurrentView;
    }

    /// <summary>Opens the dress rack (DRESS_CUSTOMIZATION) with the dress selected.</summary>
    static DressUpCustomizationView OpenDressRack()
    {
        DressUpFlowManager.Instance.CurrentSelectedBodyPart = GameEnums.eBodyPart.DRESS;
        RackViewPrefab("Prefabs/Views/DressCustomization", typeof(DressUpCustomizationView), GameEnums.eBodyPart.DRESS, MINIGAME, false);
        return Open<DressUpCustomizationView>("DRESS_CUSTOMIZATION");
    }

    /// <summary>Whether a motivation VO (a cheer) is playing.</summary>
    static bool Cheering()
    {
        return AudioManager.Instance.IsVOPlaying && Playing("m_VOSource").StartsWith("DRESSUP_CHEER");
    }

    static RackItem Item(View view, int itemNumber)
    {
        return view.GetComponentInChildren<RackItemManager>().GetRackItemForItemNumber(itemNumber);
    }

    static bool Wears(Puppet puppet, string sprite)
    {
        return puppet.transform.Find(sprite + "_child").gameObject.activeSelf;
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void TheHubOpensForTheCharacterAndThemeAndTheDressButtonOpensTheDressRack()
    {
        Puppet puppet = Stage();
        HubPrefab();
        RackViewPrefab("Prefabs/Views/DressCustomization", typeof(ZoomInCustomizationView), GameEnums.eBodyPart.DRESS, MINIGAME, false);

        Open<CustomizationSelectionView>("SELECTION_SCENE");

        Assert.True(puppet.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(-300f, 25.8f, -50f), puppet.transform.position);
        Assert.Equal("NeutralIdle", puppet.AnimationPlayer.CurrentAnimationName);
        Assert.NotNull(DressUpFlowManager.Instance.transform.Find("Background(Clone)/PopStar(Clone)"));

        Tap(new Vector3(0f, 300f, 0f));
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(GameEnums.eBodyPart.DRESS, DressUpFlowManager.Instance.CurrentSelectedBodyPart);
        ZoomInCustomizationView rack = Assert.IsType<ZoomInCustomizationView>(FlowManager.Instance.CurrentView);
        Assert.Equal(GameEnums.eBodyPart.DRESS, rack.GetComponentInChildren<RackItemManager>().BodyPart);
        Assert.NotNull(Item(rack, 1));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TappingARackItemPutsItOnThePuppetHidesItAndCompletesTheDress()
    {
        Puppet puppet = Stage();
        DressUpCustomizationView view = OpenDressRack();

        // Once the rack's opening VO has ended, an item placed plays a motivation VO.
        EngineHost.RunSeconds(1f);
        Tap(Item(view, 4).transform.position);

        Assert.Equal(4, puppet.DressItemNumber);
        Assert.True(Wears(puppet, "Dress_PO04"));
        Assert.False(Wears(puppet, "Dress"));
        Assert.False(Item(view, 4).gameObject.activeSelf);
        Assert.True(Item(view, 1).gameObject.activeSelf);
        Assert.True(DressUpFlowManager.Instance.IsClothingCustomizationCompleted);
        Assert.True(Cheering());

        // An item placed once the motivation timer (10 s) is done plays a motivation VO again.
        EngineHost.RunSeconds(12f);
        Tap(Item(view, 1).transform.position);
        Assert.True(Cheering());

        // The items listed as worn are all hidden.
        view.GetComponentInChildren<RackItemManager>().SetRackitemVisualOff(new List<int> { 2, 3 });
        Assert.False(Item(view, 2).gameObject.activeSelf);
        Assert.False(Item(view, 3).gameObject.activeSelf);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AnItemDroppedOutsideThePuppetsZoneGoesBackToTheRackAndOneDroppedOnItIsWorn()
    {
        Puppet puppet = Stage();
        DressUpFlowManager.Instance.CurrentSelectedBodyPart = GameEnums.eBodyPart.SHOES;
        RackViewPrefab("Prefabs/Views/ShoesCustomization", typeof(DressUpCustomizationView), GameEnums.eBodyPart.SHOES, MINIGAME, false);
        DressUpCustomizationView view = Open<DressUpCustomizationView>("SHOES_CUSTOMIZATION");
        RackItem item = Item(view, 5);
        Vector3 onRack = item.transform.position;

        Drag(onRack, new Vector3(450f, -300f, 0f));

        Assert.Equal(onRack, item.transform.position);
        Assert.Equal(-1, puppet.ShoeItemNumber);
        Assert.False(DressUpFlowManager.Instance.IsShoeCustomizationCompleted);

        Drag(onRack, new Vector3(0f, 100f, 0f));

        Assert.Equal(5, puppet.ShoeItemNumber);
        Assert.True(Wears(puppet, "Shoe_PO05"));
        Assert.False(item.gameObject.activeSelf);
        Assert.True(DressUpFlowManager.Instance.IsShoeCustomizationCompleted);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AGiftLockedRackItemCannotBeWornAndTappingItPlaysItsVO()
    {
        Puppet puppet = Stage();
        DressUpCustomizationView view = OpenDressRack();
        EngineHost.RunSeconds(1f);
        RackItem gift = Item(view, 2);
        Assert.True(Get<GameObject>(gift, "m_LockedAnchor").activeSelf);

        Tap(gift.transform.position);
        Drag(gift.transform.position, new Vector3(0f, 100f, 0f));

        Assert.Equal(-1, puppet.DressItemNumber);
        Assert.False(DressUpFlowManager.Instance.IsClothingCustomizationCompleted);
        Assert.Equal("COLLECTION_GRID_AFTER_PAYOFF_FTUX_1", Playing("m_VOSource"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AGiftItemIsWornOnceItsAchievementIsCompleted()
    {
        Puppet puppet = Stage();
        AchievementManager.Instance.GetAchievements("PopStar")["PopStar_2"].IsCompleted = true;
        DressUpCustomizationView view = OpenDressRack();

        Tap(Item(view, 2).transform.position);

        Assert.Equal(2, puppet.DressItemNumber);
        Assert.True(Get<GameObject>(Item(view, 3), "m_LockedAnchor").activeSelf);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AnAccessoryReplacesTheOneOfItsGroupAndTouchingThePuppetTakesTheNearestOffBackToItsString()
    {
        Puppet puppet = Stage();
        DressUpFlowManager.Instance.CurrentSelectedBodyPart = GameEnums.eBodyPart.DRESS;
        RackViewPrefab("Prefabs/Views/AccessoriesCustomization", typeof(AccessoryCustomizationView), GameEnums.eBodyPart.DRESS, MINIGAME, true);
        AccessoryCustomizationView view = Open<AccessoryCustomizationView>("ACESSORIES_CUSTOMIZATION");
        RackItem six = Item(view, 6), seven = Item(view, 7), eight = Item(view, 8);

        Tap(six.transform.position);
        Tap(eight.transform.position);
        Tap(seven.transform.position);

        Assert.Equal(new List<int> { 7, 8 }, puppet.GetUsedItemId(GameEnums.eBodyPart.DRESS, true));
        Assert.False(Wears(puppet, "Dress_PO06"));
        Assert.True(Wears(puppet, "Dress_PO07"));
        Assert.True(six.gameObject.activeSelf);
        Assert.False(seven.gameObject.activeSelf);

        Vector3 onPuppet = puppet.transform.Find("Dress_PO07_child").position;
        Drag(onPuppet, new Vector3(450f, -300f, 0f));
        EngineHost.RunFrames(1);

        Assert.Equal(new List<int> { 8 }, puppet.GetUsedItemId(GameEnums.eBodyPart.DRESS, true));
        Assert.False(Wears(puppet, "Dress_PO07"));
        Assert.True(seven.gameObject.activeSelf);
        Vector3 stringEnd = ((AccessoryRackItem)seven).m_StringAccessoryBehavior.transform.localPosition;
        Assert.Equal(new Vector2(stringEnd.x, stringEnd.y), (Vector2)seven.transform.localPosition);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void PullingTheRopeOfACompleteOutfitSavesItAndGoesToThePhotoShoot()
    {
        Puppet puppet = Stage();
        foreach (GameEnums.eBodyPart part in Enum.GetValues(typeof(GameEnums.eBodyPart)))
        {
            DressUpFlowManager.Instance.ChangePuppetClothing(part, (int)part + 1);
            DressUpFlowManager.Instance.SetBodyPartCompleted(part);
        }
        HubPrefab();
        Prefab("Prefabs/Views/PhotoTaking", () => Make("PhotoTaking", null, typeof(View)));
        CustomizationSelectionView hub = Open<CustomizationSelectionView>("SELECTION_SCENE");
        Transform rope = hub.transform.Find("PlayPanel/Rope");
        Assert.True(rope.gameObject.activeInHierarchy);

        Drag(rope.position, rope.position + new Vector3(0f, -250f, 0f));

        PuppetState saved = PuppetState.Load(SaveManager.Instance.Load("LAST_CLOTHING_CHERRY", string.Empty));
        Assert.Equal(MINIGAME, saved.Minigame);
        Assert.Equal(new int[] { 1, 2, 3 }, new int[] { saved.HairItemNumber, saved.DressItemNumber, saved.ShoeItemNumber });
        Assert.Equal("GO_TO_PHOTO_TAKING", FlowManager.Instance.PreviousActionKey);
        Assert.Equal("PhotoTaking(Clone)", FlowManager.Instance.CurrentView.name);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ANewDressUpSessionMakesTheCharactersPuppetForTheSavedOutfit()
    {
        Stage();
        foreach (GameEnums.eBodyPart part in Enum.GetValues(typeof(GameEnums.eBodyPart)))
        {
            DressUpFlowManager.Instance.ChangePuppetClothing(part, 4);
        }
        DressUpFlowManager.Instance.ChangePuppetAccessory(GameEnums.eBodyPart.HAIR, 7, new int[] { 1, 2 });
        DressUpFlowManager.Instance.SavePuppetState();
        UnityEngine.Object.Destroy(DressUpFlowManager.Instance.gameObject);
        EngineHost.RunFrames(1);

        DressUpFlowManager.Instance.LoadAllPuppetsAsync();
        EngineHost.RunFrames(1);

        Assert.Equal(MINIGAME, DressUpFlowManager.Instance.GetPupetForCharacter(CHARACTER).Minigame);
        Assert.Equal(GameEnums.eMinigames.SPOOKY, DressUpFlowManager.Instance.GetPupetForCharacter(GameEnums.eCharacters.SSC).Minigame);
        DressUpFlowManager.Instance.CharacterType = CHARACTER;
        DressUpFlowManager.Instance.MiniGameType = MINIGAME;
        DressUpFlowManager.Instance.InitializePuppet();
        Assert.Same(DressUpFlowManager.Instance.GetPupetForCharacter(CHARACTER), DressUpFlowManager.Instance.CurrentPuppet);
        PuppetState saved = PuppetState.Load(SaveManager.Instance.Load("LAST_CLOTHING_CHERRY", string.Empty));
        Assert.Equal(4, saved.DressItemNumber);
        Assert.Equal(new Dictionary<int, int> { { 1, 7 }, { 2, 7 } }, saved.HairAccItemNumbers);

        // An outfit saved without its accessories saves again as it was.
        PuppetState partial = PuppetState.Load("{\"Minigame\":\"POP_STAR\",\"DressItem\":4}");
        Assert.Null(PuppetState.Load(partial.Save()).DressAccItemNumbers);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void APuppetWhoseAtlasDataIsClearedWearsItsSkinAndItsItemAgainOnceInitialisedAgain()
    {
        Puppet puppet = Stage();
        puppet.ChangeClothing(GameEnums.eBodyPart.DRESS, 4);
        Assert.True(Wears(puppet, "Skin"));

        puppet.ClearAllAtlasData();
        puppet.Initialize(CHARACTER, MINIGAME, true);
        puppet.ChangeClothing(GameEnums.eBodyPart.DRESS, 4);

        Assert.True(Wears(puppet, "Skin"));
        Assert.True(Wears(puppet, "Dress_PO04"));
        Assert.Equal(4, puppet.DressItemNumber);
        AssertNoEngineExceptions();
    }
}
