using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The jump-and-collect minigames (Surfing, Hero) opened as the game opens them: the theme's sequence through
/// GameplayController (the polaroid popup first, then the game view through the flow). The main camera shows
/// one world unit per pixel, centred on the world origin. The jumper stands at JUMPER_AT; the items (flowers,
/// pies) come from the right at ITEM_LIFT above it, so only a jump collects them. The jumper's gravity is the
/// prefab's, its jump force the remote configuration's: a jump lasts one second and rises about 50 units.
/// </summary>
public class JumpersTests : GameTest
{
    static readonly Vector3 JUMPER_AT = new Vector3(-200f, -100f, 0f);
    static readonly Vector2 JUMP_BUTTON_AT = new Vector2(400f, -300f);
    const float ITEM_LIFT = 60f;
    const float GRAVITY = -400f;
    const float JUMP_FORCE = 200f;
    const float ITEM_TRAVEL = 900f;

    public JumpersTests()
    {
        MakeMainCamera().transform.position = ZoomManager.DEFAULT_CAMERA_POSITION;
        FlashPrefab();
        Prefab("Prefabs/Hints/HandSwipeSD", () => Animated(Make("HandSwipeSD"), Clip("HandTap", 1f)).gameObject);
        foreach (string gift in new[] { "GenericGift", "RaspberryUberGift", "SscUberGift", "Trophy" })
        {
            Prefab("Prefabs/CollectionSystem/Gifts/" + gift, () => Make(gift, null, typeof(MeshRenderer)));
        }
        OutroViewPrefabs();
    }

    //----------------------------------------------------------------------------------
    // Prefabs, as the game's would have them

    /// <summary>An item prefab: a trigger box that goes back to its pool once it has moved ITEM_TRAVEL units left (a pie: along its path).</summary>
    static void ItemPrefab(string path, string name, Type itemType)
    {
        Prefab(path, () =>
        {
            GameObject item = Make(name, null, typeof(BoxCollider2D), itemType);
            item.GetComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
            item.GetComponent<BoxCollider2D>().isTrigger = true;
            Set(item.GetComponent(itemType), "m_SquaredDistanceUntilDeletion", ITEM_TRAVEL * ITEM_TRAVEL);
            return Set(item.GetComponent(itemType), "m_MovementDirection", new Vector3(-1f, 0f, 0f)).gameObject;
        });
    }

    /// <summary>
    /// What both game views hold: the view with its outro and its manager on the root, the puppet anchor, the
    /// progress meter (with the gift anchor), the jump button (its child pulses as a hint) and the jumper, a
    /// trigger box with a kinematic body.
    /// </summary>
    static GameObject JumpCollectionView(string name, Type viewType, Type managerType, Type jumperType)
    {
        GameObject root = Make(name, null, typeof(OutroController), viewType, managerType);
        CustomMinigameView view = (CustomMinigameView)root.GetComponent(viewType);
        JumpCollectionManager manager = (JumpCollectionManager)root.GetComponent(managerType);

        FillProgressionBar meter = ProgressBar(root.transform);

        GameObject button = At("JumpButton", root.transform, JUMP_BUTTON_AT, typeof(BoxCollider), typeof(UIButton));
        button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        Make("Pulse", button.transform);

        GameObject jumper = At("Jumper", root.transform, JUMPER_AT, typeof(BoxCollider2D), typeof(Rigidbody2D), jumperType);
        jumper.GetComponent<BoxCollider2D>().size = new Vector2(50f, 50f);
        jumper.GetComponent<BoxCollider2D>().isTrigger = true;
        jumper.GetComponent<Rigidbody2D>().isKinematic = true;
        Set(jumper.GetComponent(jumperType), "m_JumpButton", button.GetComponent<UIButton>());
        Set(jumper.GetComponent(jumperType), "m_Gravity", GRAVITY);

        Set(view, "m_PuppetAnchor", At("PuppetAnchor", root.transform, JUMPER_AT).transform);
        Set(view, "m_ProgressBar", meter);
        Set(view, "m_JumpCollectionManager", manager);
        Set(view, "m_HintVisualAnchor", At("HintAnchor", root.transform, JUMP_BUTTON_AT).transform);
        Set(view, "m_JumpButton", button.GetComponent<UIButton>());
        Set(manager, "m_JumpCollectionView", view);
        Set(manager, "m_ProgressBar", meter);
        Set(manager, "m_Jumper", jumper.GetComponent(jumperType));
        return root;
    }

    /// <summary>
    /// Surfing: flowers from a spawner on the right; a scrolling background of two pieces between its limits;
    /// two water tiles; the wave; the island (holding the surfboard) off to the right, where it comes in at the
    /// end, and the path the puppet surfs to it.
    /// </summary>
    static void SurfingPrefab()
    {
        ItemPrefab("Prefabs/Minigames/Surfing/Flower", "Flower", typeof(SurfingFlower));
        Prefab("Prefabs/Minigames/Surfing/Background/Rock", () => Make("Rock", null, typeof(MeshRenderer)));
        Prefab("Prefabs/Views/Surfing", () =>
        {
            GameObject root = JumpCollectionView("Surfing", typeof(SurfingView), typeof(SurfingManager), typeof(SurfingJumper));
            SurfingManager manager = root.GetComponent<SurfingManager>();

            SurfingFlowerSpawner spawner = At("FlowerSpawner", root.transform, new Vector3(400f, JUMPER_AT.y + ITEM_LIFT, 0f), typeof(SurfingFlowerSpawner)).GetComponent<SurfingFlowerSpawner>();
            Set(spawner, "m_Progressbar", root.GetComponentInChildren<FillProgressionBar>());
            Set(spawner, "m_ObjectPrefabPaths", new[] { "Prefabs/Minigames/Surfing/Flower" });
            Set(spawner, "m_MinTimeBetweenSpawns", 1.5f);
            Set(spawner, "m_MaxTimeBetweenSpawns", 2f);
            Set(spawner, "m_NumberOfPooledObjects", 3);
            Set(manager, "m_Spawners", new PrefabSpawner[] { spawner });

            GameObject background = At("Background", root.transform, new Vector3(0f, 100f, 0f), typeof(ScrollingBackgroundManager));
            BackgroundScroller rocks = Make("Rocks", background.transform, typeof(BackgroundScroller)).GetComponent<BackgroundScroller>();
            Set(rocks, "m_PrefabNames", new[] { "Prefabs/Minigames/Surfing/Background/Rock" });
            Set(rocks, "m_ScrollingSpeed", 50f);
            Set(rocks, "m_PieceWidth", 300f);
            Set(background.GetComponent<ScrollingBackgroundManager>(), "m_BackgroundScrollers", new[] { rocks });
            Set(background.GetComponent<ScrollingBackgroundManager>(), "m_LeftLimit", At("LeftLimit", background.transform, new Vector3(-700f, 0f, 0f)).transform);
            Set(background.GetComponent<ScrollingBackgroundManager>(), "m_RightLimit", At("RightLimit", background.transform, new Vector3(700f, 0f, 0f)).transform);
            Set(manager, "m_BackgroundManager", background.GetComponent<ScrollingBackgroundManager>());

            WaterScroller water = At("Water", root.transform, new Vector3(0f, -200f, 0f), typeof(WaterScroller)).GetComponent<WaterScroller>();
            Set(water, "m_Speed", 100f);
            Set(water, "m_WaterWidth", 1100);
            Set(water, "m_Water1", Make("Water1", water.transform, typeof(MeshRenderer)).transform);
            Set(water, "m_Water2", Make("Water2", water.transform, typeof(MeshRenderer)).transform);
            Set(water, "m_EndAnchor", At("WaterEnd", water.transform, new Vector3(-512f, 0f, 0f)).transform);
            Set(manager, "m_WaterScroller", water);

            GameObject wave = At("Wave", root.transform, new Vector3(-350f, -150f, 0f));
            Set(manager, "m_Wave", Animated(wave, Clip("WaveLoop", 2f)));
            Set(manager, "m_WaveEndPosition", At("WaveEnd", root.transform, new Vector3(-900f, -150f, 0f)).transform);
            Set(manager, "m_PuppetAnchor", root.GetComponent<SurfingView>().transform.Find("PuppetAnchor"));

            GameObject island = At("Island", root.transform, new Vector3(900f, -150f, 0f));
            Set(manager, "m_Island", island.transform);
            Set(manager, "m_Surfboard", Make("Surfboard", island.transform, typeof(MeshRenderer)).transform);
            Set(manager, "m_IslandEndPosition", At("IslandEnd", root.transform, new Vector3(300f, -150f, 0f)).transform);
            Set(manager, "m_PuppetPath", PathThrough("PuppetPath", root.transform, JUMPER_AT, new Vector3(0f, 100f, 0f), new Vector3(300f, -100f, 0f)));
            return root;
        });
    }

    /// <summary>
    /// Hero: the rotating ground (vegetation prefabs spawned on it) and the villain on its orbit, holding one
    /// pie, whose launcher throws the pies along a path from the right across the jumper.
    /// </summary>
    static void HeroPrefab()
    {
        ItemPrefab("Prefabs/Minigames/Hero/Pie", "Pie", typeof(VillanProjectile));
        foreach (string plant in new[] { "Tree", "Bush" })
        {
            Prefab("Prefabs/Minigames/Hero/Vegetation/" + plant, () => Make(plant, null, typeof(MeshRenderer)));
        }
        Prefab("Prefabs/Views/Hero", () =>
        {
            GameObject root = JumpCollectionView("Hero", typeof(HeroView), typeof(HeroManager), typeof(HeroJumper));
            HeroManager manager = root.GetComponent<HeroManager>();

            Ground ground = At("Ground", root.transform, new Vector3(0f, -1200f, 0f), typeof(Ground)).GetComponent<Ground>();
            GameObject rotation = Make("RotationAnchor", ground.transform);
            Set(ground, "m_RotationAnchor", rotation.transform);
            Set(ground, "m_SpawnAnchor", At("SpawnAnchor", ground.transform, new Vector3(0f, 1100f, 0f)).transform);
            Set(ground, "m_ActiveVegetationParent", Make("Vegetation", rotation.transform).transform);
            Set(ground, "m_VegetationPrefabNames", new[] { "Tree", "Bush" });
            Set(manager, "m_Ground", ground);

            GameObject orbit = Make("VillainOrbit", root.transform);
            Villain villain = At("Villain", orbit.transform, new Vector3(400f, 250f, 0f), typeof(Villain)).GetComponent<Villain>();
            AnimationClip running = Clip("VillainRun", 1f);
            AnimationClip throwing = Clip("VillainThrow", 0.5f);
            GameObject body = Make("Body", villain.transform);
            Set(villain, "m_BodyAnimation", Animated(body, running, throwing));
            Set(villain, "m_RunningClip", running);
            Set(villain, "m_ThrowingClip", throwing);
            GameObject pie = Make("Pie", body.transform, typeof(MeshRenderer));
            pie.SetActive(false);
            Set(villain, "m_Pies", new[] { pie });
            Set(villain, "m_RotationAnchor", orbit);
            Set(villain, "m_PieThrowSFX", new[] { Resources.Load<AudioClip>("Audio/SFX/PieThrow") });
            Set(villain, "m_VillianLaughSFX", new[] { Resources.Load<AudioClip>("Audio/SFX/VillainLaugh") });

            VillanProjectileLauncher launcher = Make("Launcher", villain.transform, typeof(VillanProjectileLauncher)).GetComponent<VillanProjectileLauncher>();
            Set(launcher, "m_Progressbar", root.GetComponentInChildren<FillProgressionBar>());
            Set(launcher, "m_ObjectPrefabPaths", new[] { "Prefabs/Minigames/Hero/Pie" });
            Set(launcher, "m_MinTimeBetweenSpawns", 2f);
            Set(launcher, "m_MaxTimeBetweenSpawns", 2f);
            Set(launcher, "m_NumberOfPooledObjects", 3);
            float pieHeight = JUMPER_AT.y + ITEM_LIFT;
            Set(launcher, "m_Path", PathThrough("PiePath", root.transform, new Vector3(400f, pieHeight, 0f), new Vector3(400f - ITEM_TRAVEL, pieHeight, 0f)));
            Set(villain, "m_Launcher", launcher);
            Set(manager, "m_Spawners", new PrefabSpawner[] { launcher });
            Set(manager, "m_Villain", villain);
            return root;
        });
    }

    //----------------------------------------------------------------------------------
    // The game as the theme selection starts it

    /// <summary>
    /// The character's puppet on stage for the minigame, the flow on the selection scene, then the minigame's
    /// sequence: the polaroid popup, then the game view. Returns the game view once it has opened.
    /// </summary>
    static JumpCollectionView OpenGame(GameEnums.eCharacters character, GameEnums.eMinigames minigame, string sequence)
    {
        Puppet puppet = PuppetPrefabs.PutOnStage(character, minigame);
        Make(SurfingManager.PUPPET_SURFBOARD_ANCHOR_NAME, puppet.transform);
        puppet.GetComponent<Animation>().GetClip(PuppetAnimationConstants.SURFING_PAYOFF_ANIMATION_NAME).length = 3f;
        // Surfing's tricks last longer than a jump.
        PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES.ForEach(trick => puppet.GetComponent<Animation>().GetClip(trick).length = 2f);

        StartSequence(sequence);

        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView is JumpCollectionView, 60));
        JumpCollectionView view = (JumpCollectionView)FlowManager.Instance.CurrentView;
        Assert.True(EngineHost.RunUntil(() => view.GetComponentInChildren<Jumper>().CanJump, 2));
        return view;
    }

    /// <summary>Raspberry's Surfing game, opened with the tests' jump force.</summary>
    static JumpCollectionView OpenSurfing()
    {
        ConfigurationManager.Instance.SetValue("Surfing_JumpForce", JUMP_FORCE);
        SurfingPrefab();
        return OpenGame(GameEnums.eCharacters.RASPBERRY, GameEnums.eMinigames.SURFING, "Surfing");
    }

    /// <summary>
    /// Plays until the condition holds: whenever the jumper is ready and an item is about to pass over it (lead:
    /// the distance it covers while the jumper rises), taps the jump button. Returns whether the condition held.
    /// </summary>
    static bool PlayUntil(Func<bool> condition, Jumper jumper, PrefabSpawner spawner, float lead)
    {
        for (int frame = 0; frame < 3000; frame++)
        {
            if (condition())
            {
                return true;
            }
            bool itemComing = false;
            foreach (SpawnedObject item in spawner.ActiveObjects)
            {
                float distance = item.transform.position.x - jumper.transform.position.x;
                itemComing |= item.IsActivated && distance > 0f && distance < lead;
            }
            if (itemComing && jumper.JumpState == Jumper.eJumpStates.READY && jumper.JumpButton.gameObject.activeSelf)
            {
                Tap(JUMP_BUTTON_AT);
            }
            else
            {
                EngineHost.RunFrames(1);
            }
        }
        return false;
    }

    /// <summary>The item that was caught last: it flies to the meter, no longer active.</summary>
    static SpawnedObject Caught(PrefabSpawner spawner)
    {
        foreach (SpawnedObject item in spawner.ActiveObjects)
        {
            if (!item.IsActivated)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>Plays until an item is jumped into: it flies to the meter, which fills by a tenth, and goes back to its pool.</summary>
    static void CatchOne(Jumper jumper, PrefabSpawner spawner, JumpCollectionView view)
    {
        Assert.True(PlayUntil(() => Caught(spawner) != null, jumper, spawner, 150f));
        SpawnedObject caught = Caught(spawner);
        EngineHost.RunSeconds(1f);
        Assert.False(caught.gameObject.activeSelf);
        Assert.DoesNotContain(caught, spawner.ActiveObjects);
        Assert.Equal(0.9f, MeterOffset(view).x, 3);
    }

    static Vector2 MeterOffset(JumpCollectionView view)
    {
        return view.GetComponentInChildren<FillProgressionBar>().transform.Find("Fill").GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex");
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void SurfingIsWonByJumpingIntoTenFlowers()
    {
        JumpCollectionView view = OpenSurfing();
        Jumper jumper = view.GetComponentInChildren<SurfingJumper>();
        PrefabSpawner spawner = view.GetComponentInChildren<SurfingFlowerSpawner>();
        Transform puppet = DressUpFlowManager.Instance.CurrentPuppet.transform;
        Transform rock = view.GetComponentInChildren<BackgroundScroller>().transform.GetChild(0);
        Transform water = view.transform.Find("Water/Water1");
        float rockX = rock.position.x, waterX = water.position.x;

        // A flower passing over the jumper at rest stays out of reach.
        Assert.True(EngineHost.RunUntil(() => spawner.ActiveObjects.Count > 0, 90));
        SpawnedObject first = spawner.ActiveObjects[0];
        Assert.True(EngineHost.RunUntil(() => first.transform.position.x < JUMPER_AT.x - 50f, 90));
        Assert.Equal(new Vector2(1f, 0f), MeterOffset(view));
        Assert.True(rock.position.x < rockX && water.position.x < waterX);

        // A jump: up by the configured force, the puppet on the jumper, a trick fitted into the jump, the landing, then idle.
        Tap(JUMP_BUTTON_AT);
        EngineHost.RunFrames(13);
        Assert.Equal(Jumper.eJumpStates.JUMPING, jumper.JumpState);
        Assert.True(jumper.transform.position.y > JUMPER_AT.y + 40f);
        Assert.Equal(jumper.transform.position, puppet.position);
        Assert.Contains(DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName, PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES);
        Assert.True(EngineHost.RunUntil(() => DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName == PuppetAnimationConstants.SURFING_LANDING_ANIMATION_NAME, 30));
        Assert.Equal(Jumper.eJumpStates.JUMPING, jumper.JumpState);
        Assert.True(EngineHost.RunUntil(() => jumper.JumpState == Jumper.eJumpStates.READY, 30));
        Assert.Equal(JUMPER_AT, jumper.transform.position);
        Assert.Equal(PuppetAnimationConstants.SURFING_IDLE_ANIMATION_NAME, DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName);

        // Jumping into a flower: it flies to the meter, which fills by a tenth, and goes back to its pool.
        CatchOne(jumper, spawner, view);

        // At ten: the spawner stops and so does jumping; once landed, the game is won.
        Assert.True(PlayUntil(() => !jumper.CanJump, jumper, spawner, 150f));
        Assert.False(spawner.IsSpawningObjects);
        Assert.False(jumper.JumpButton.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => jumper.JumpState == Jumper.eJumpStates.READY, 30));
        EngineHost.RunSeconds(1f);
        Assert.Equal(0f, MeterOffset(view).x, 3);

        // The outro: the wave goes, the island comes in, the puppet surfs to it; then the water stops and the
        // sequence goes on to the payoff.
        Assert.True(EngineHost.RunUntil(() => DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName == PuppetAnimationConstants.SURFING_PAYOFF_ANIMATION_NAME, 60));
        EngineHost.RunSeconds(2.8f);
        Assert.Equal(view.transform.Find("WaveEnd").position, view.transform.Find("Wave").position);
        Assert.Equal(view.transform.Find("IslandEnd").position, view.transform.Find("Island").position);
        Assert.True(Vector3.Distance(new Vector3(300f, -100f, 0f), puppet.position) < 1f);
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView.name.StartsWith("PayoffSequence"), 150));
        Assert.False(view.GetComponentInChildren<WaterScroller>().IsScrolling);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void HeroIsWonByJumpingIntoTenPies()
    {
        ConfigurationManager.Instance.SetValue("Hero_JumpForce", JUMP_FORCE);
        HeroPrefab();
        JumpCollectionView view = OpenGame(GameEnums.eCharacters.SSC, GameEnums.eMinigames.HERO, "Hero");
        Jumper jumper = view.GetComponentInChildren<HeroJumper>();
        PrefabSpawner launcher = view.GetComponentInChildren<VillanProjectileLauncher>();
        Ground ground = view.GetComponentInChildren<Ground>();
        GameObject heldPie = view.transform.Find("VillainOrbit/Villain/Body/Pie").gameObject;
        Transform puppet = DressUpFlowManager.Instance.CurrentPuppet.transform;

        // The puppet runs on the turning ground; the villain holds up a pie, then throws it along its path.
        Assert.True(puppet.GetComponent<Animation>().IsPlaying(PuppetAnimationConstants.HERO_IDLE_ANIMATION_NAME));
        Assert.True(ground.IsRotating);
        Assert.True(EngineHost.RunUntil(() => heldPie.activeSelf, 90));
        Assert.True(EngineHost.RunUntil(() => launcher.ActiveObjects.Count > 0, 30));
        SpawnedObject pie = launcher.ActiveObjects[0];
        EngineHost.RunFrames(3);
        Assert.True(pie.transform.position.x < 400f && Mathf.Abs(pie.transform.position.y - (JUMPER_AT.y + ITEM_LIFT)) < 0.01f);

        // A jump: up by the configured force, the puppet on the jumper, then back to running.
        Tap(JUMP_BUTTON_AT);
        EngineHost.RunFrames(13);
        Assert.True(jumper.transform.position.y > JUMPER_AT.y + 40f);
        Assert.Equal(jumper.transform.position, puppet.position);
        Assert.Equal(PuppetAnimationConstants.HERO_FLY_UP_ANIMATION_NAME, DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName);
        Assert.True(EngineHost.RunUntil(() => jumper.JumpState == Jumper.eJumpStates.READY, 30));
        Assert.Equal(JUMPER_AT, jumper.transform.position);
        Assert.Equal(PuppetAnimationConstants.HERO_IDLE_ANIMATION_NAME, DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName);

        // Jumping into a pie: it flies to the meter, which fills by a tenth, and goes back to its pool.
        CatchOne(jumper, launcher, view);

        // At ten: the villain stops throwing and jumping stops; once landed, the game is won: the ground stops,
        // the villain flies off, the puppet plays its payoff, and the sequence goes on to the payoff.
        Assert.True(PlayUntil(() => !jumper.CanJump, jumper, launcher, 150f));
        Assert.False(launcher.IsSpawningObjects);
        Assert.False(jumper.JumpButton.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => DressUpFlowManager.Instance.PuppetAnimationPlayer.CurrentAnimationName == PuppetAnimationConstants.HERO_PAYOFF_ANIMATION_NAME, 90));
        Assert.Equal(0f, MeterOffset(view).x, 3);
        Assert.False(ground.IsRotating);
        EngineHost.RunSeconds(0.5f);
        Assert.NotEqual(Quaternion.identity, view.transform.Find("VillainOrbit").rotation);
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView.name.StartsWith("PayoffSequence"), 150));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AFlowerCaughtAfterTheWinningOneInTheSameJumpDoesNotEndTheGameAgain()
    {
        JumpCollectionView view = OpenSurfing();
        Jumper jumper = view.GetComponentInChildren<SurfingJumper>();
        PrefabSpawner spawner = view.GetComponentInChildren<SurfingFlowerSpawner>();
        Set(view.GetComponent<SurfingManager>(), "m_ObjectsHit", 9);

        // The tenth flower wins; another one reaches the jumper before it lands.
        Assert.True(EngineHost.RunUntil(() => spawner.ActiveObjects.Count == 2, 150));
        Assert.True(PlayUntil(() => !jumper.CanJump, jumper, spawner, 150f));
        SpawnedObject other = new System.Collections.Generic.List<SpawnedObject>(spawner.ActiveObjects).Find(item => item.IsActivated);
        other.transform.position = jumper.transform.position;
        EngineHost.RunFrames(1);
        Assert.False(other.IsActivated);
        Assert.Equal(Jumper.eJumpStates.JUMPING, jumper.JumpState);
        Assert.Single(jumper.OnJumpEndCallback.GetInvocationList());
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ASpawnerStoppedAndStartedAgainSpawnsAgain()
    {
        JumpCollectionView view = OpenSurfing();
        PrefabSpawner spawner = view.GetComponentInChildren<SurfingFlowerSpawner>();

        spawner.StopSpawningObjects();
        EngineHost.RunSeconds(3f);
        Assert.Empty(spawner.ActiveObjects);

        spawner.StartSpawningObjects(false);
        Assert.True(EngineHost.RunUntil(() => spawner.ActiveObjects.Count > 0, 90));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AJumpIsRefusedWhileInTheAir()
    {
        ConfigurationManager.Instance.SetValue("Hero_JumpForce", JUMP_FORCE);
        HeroPrefab();
        JumpCollectionView view = OpenGame(GameEnums.eCharacters.SSC, GameEnums.eMinigames.HERO, "Hero");
        Jumper jumper = view.GetComponentInChildren<HeroJumper>();

        // A second tap a third of a second into the jump neither starts a new jump nor changes this one: the
        // jumper lands one jump's time after the first tap.
        Tap(JUMP_BUTTON_AT);
        EngineHost.RunSeconds(0.3f);
        Tap(JUMP_BUTTON_AT);
        Assert.Equal(Jumper.eJumpStates.JUMPING, jumper.JumpState);
        int frames = 0;
        while (jumper.JumpState != Jumper.eJumpStates.READY && frames < 90)
        {
            EngineHost.RunFrames(1);
            frames++;
        }
        float landedAfter = 0.3f + 2 * EngineHost.FrameTime + frames * EngineHost.FrameTime;
        Assert.InRange(landedAfter, 0.9f, 1.15f);
        Assert.Equal(JUMPER_AT, jumper.transform.position);
        AssertNoEngineExceptions();
    }
}
