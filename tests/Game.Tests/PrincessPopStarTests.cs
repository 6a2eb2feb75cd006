using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Princess (notes to tap on the beat) and Pop Star (lit piano keys to tap before they fade) minigames,
/// opened as the theme selection opens them: the theme's sequence through GameplayController (the polaroid
/// popup, then the game view through the flow, then the payoff popup). The main camera shows one world unit
/// per pixel, centred on the world origin. Both songs run at 120 BPM (a beat of 0.5 s); the remote
/// configuration is left at its defaults.
/// </summary>
public class PrincessPopStarTests : GameTest
{
    const float BPM = 120f;
    const float BEAT = 0.5f;

    // Princess: the notes fly in from the left along a 900-unit path (0.5 s at the notes' 1800 units/s) to the
    // star at the centre, wait there, then leave to the right.
    static readonly Vector3 STAR = new Vector3(0f, 0f, 0f);
    static readonly Vector3 INTRO_START = new Vector3(-900f, 0f, 0f);
    static readonly Vector3 OUTRO_END = new Vector3(900f, 0f, 0f);

    // Pop Star: the keyboard sits on the puppet's "NullPiano", six keys in a row.
    static readonly Vector3 PUPPET_AT = new Vector3(0f, -200f, 0f);
    static readonly Vector3 PIANO_ON_PUPPET = new Vector3(0f, 100f, 0f);

    public PrincessPopStarTests()
    {
        MakeMainCamera();

        FlashPrefab();
        Prefab("Prefabs/Hints/HandSwipeSD", () => Animated(Make("HandSwipeSD"), Clip("HandTap", 1f)).gameObject);
        foreach (string gift in new[] { "GenericGift", "LemonUberGift", "CherryUberGift", "Trophy" })
        {
            Prefab("Prefabs/CollectionSystem/Gifts/" + gift, () => Make(gift, null, typeof(MeshRenderer)));
        }
        OutroViewPrefabs();
    }

    //----------------------------------------------------------------------------------
    // Prefabs, as the game's would have them

    static AudioClip Sound(string name)
    {
        return Resources.Load<AudioClip>("Audio/SFX/" + name);
    }

    /// <summary>The game view's root (the view and its outro), its puppet anchor and its progress meter at the top.</summary>
    static GameObject GameView(string name, Type viewType, Vector3 puppetAt, params Type[] more)
    {
        List<Type> components = new List<Type> { typeof(OutroController), viewType };
        components.AddRange(more);
        GameObject root = Make(name, null, components.ToArray());
        CustomMinigameView view = (CustomMinigameView)root.GetComponent(viewType);

        Set(view, "m_ProgressBar", ProgressBar(root.transform));
        Set(view, "m_PuppetAnchor", At("PuppetAnchor", root.transform, puppetAt).transform);
        return root;
    }

    /// <summary>A note state on its own child of the note, with its id and the id of the state after it.</summary>
    static State NoteState(GameObject note, Type stateType, string id, string nextId)
    {
        NoteState state = (NoteState)Make(stateType.Name, note.transform, stateType).GetComponent(stateType);
        state.m_CurrentState = id;
        state.m_NextState = nextId;
        return state;
    }

    /// <summary>
    /// A note: its context, the pulsing container (hidden at scale 0 until it flies in) holding the note sprite,
    /// its trail, its button (off until the note waits in the star) and one child per state.
    /// </summary>
    static GameObject Note(string name, bool isStar)
    {
        GameObject note = Make(name, null, typeof(NoteContext));
        NoteContext context = note.GetComponent<NoteContext>();
        GameObject pulse = Make("Pulse", note.transform);
        pulse.transform.localScale = PrincessMinigameConstants.NOTE_START_SCALE;
        Set(context, "m_PulsingContainer", pulse.transform);
        Set(context, "m_NoteSprite", Sprite("Sprite", pulse.transform, Atlas(pulse.transform, name, name + "Pushed")));
        Set(context, "m_NoteAlriLixs", new List<NoteAlriLix> { new NoteAlriLix { m_Note = name, m_NotePushed = name + "Pushed" } });
        Set(context, "m_ParticleTrail", Make("Trail", note.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(context, "m_IsSpecialNote", isStar);
        Set(context, "m_MoveToMeterSFX", Sound("NoteToMeter"));

        GameObject button = Make("Button", note.transform, typeof(BoxCollider), typeof(UIButton));
        button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        button.SetActive(false);
        Set(context, "m_Button", button.GetComponent<UIButton>());

        NoteState(note, typeof(EnteringState), "ENTERING_STATE", "WAITING_STATE");
        Set(NoteState(note, typeof(WaitingState), "WAITING_STATE", "LEAVING_STATE"), "m_NoteButton", button.GetComponent<UIButton>());
        NoteState(note, isStar ? typeof(StarTappedState) : typeof(TappedState), "TAPPED_STATE", "IDLE_STATE");
        NoteState(note, typeof(LeavingState), "LEAVING_STATE", "IDLE_STATE");
        NoteState(note, typeof(IdleState), "IDLE_STATE", "");
        return note;
    }

    /// <summary>
    /// Princess: the star button in the centre (the view hears it), Huckleberry dancing beside the puppet, the
    /// note spawner with its two note prefabs, the paths and the pool (at the start of the way in), and the song.
    /// </summary>
    static void PrincessPrefab()
    {
        // As on the game's first play: no note has started yet, so the notes' movement time is not known.
        typeof(NoteContext).GetField("m_MovementTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, float.NaN);
        Prefab("Prefabs/Views/Princess", () =>
        {
            GameObject root = GameView("Princess", typeof(PrincessMinigameView), new Vector3(-300f, -150f, 0f));
            PrincessMinigameView view = root.GetComponent<PrincessMinigameView>();
            FillProgressionBar meter = root.GetComponentInChildren<FillProgressionBar>();

            GameObject star = Make("ButtonStar", At("Star", root.transform, STAR).transform);
            StarUIButton starButton = Make("StarButton", star.transform, typeof(BoxCollider), typeof(StarUIButton)).GetComponent<StarUIButton>();
            starButton.GetComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
            Set(starButton, "m_Sprite", Sprite("Sprite", starButton.transform, Atlas(starButton.transform, "StarButtonFront", "StarButtonPush", "StarButtonFrontRed")));
            Set(view, "m_ButtonStar", star);
            Set(view, "m_SubjectsList", new List<Subject> { starButton });

            List<AnimationClip> dances = new List<AnimationClip>();
            foreach (string clip in new[] { "PrincessStartDancing", "PrincessDanceIdle", "PrincessStopDancing", "PrimcessSpecialMove", "PrimcessMove1", "PrimcessMove2", "NeutralIdle", "PrincessPayoff" })
            {
                dances.Add(Clip(clip, 1f));
            }
            Set(view, "m_HuckleberryPuppetAnimation", Animated(At("Huckleberry", root.transform, new Vector3(300f, -150f, 0f)), dances.ToArray()));
            Set(view, "m_NoteMissedSFX", Sound("NoteMissed"));

            NoteSpawner spawner = Make("NoteSpawner", root.transform, typeof(NoteSpawner)).GetComponent<NoteSpawner>();
            Set(spawner, "m_NormalNotePrefab", Note("Note", false));
            Set(spawner, "m_StarNotePrefab", Note("StarNote", true));
            Set(spawner, "m_NotePathInfo", new NotePathInfo { m_IntroPaths = PathThrough("IntroPath", root.transform, INTRO_START, STAR), m_OutroPath = PathThrough("OutroPath", root.transform, STAR, OUTRO_END) });
            Set(spawner, "m_NoteParentTranform", At("NotePool", root.transform, INTRO_START).transform);
            Set(spawner, "m_MoveToProgressBarTransform", meter.transform);

            PrincessSongManager song = Make("Song", root.transform, typeof(AudioSource), typeof(PrincessSongManager)).GetComponent<PrincessSongManager>();
            Set(song, "m_Body", Resources.Load<AudioClip>("Audio/Music/PrincessSong"));
            Set(song, "m_BPM", BPM);
            Set(song, "m_ProgressionBar", meter);
            Set(song, "m_NoteSpawner", spawner);
            Set(view, "m_PrincessSongManager", song);
            return root;
        });
    }

    /// <summary>
    /// Pop Star: the manager beside the view; the keyboard (shown when play starts, on the puppet's hands) with
    /// its key picker and six keys, one per colour (a mask drains over a lit key as it fades); the three stars
    /// of the star counter with their colour ramps; the song; and the click particle a right key makes.
    /// </summary>
    static void PopStarPrefab()
    {
        Prefab("Prefabs/GameScene/Common/StarAnimations/ClickParticle", () =>
        {
            GameObject particle = Make("ClickParticle", null, typeof(ParticleSystem), typeof(StarAnimationParticleSystem));
            return Set(particle.GetComponent<StarAnimationParticleSystem>(), "m_ParticleSystems", new[] { particle.GetComponent<ParticleSystem>() }).gameObject;
        });
        foreach (PopStarManager.eKeyColours keyColour in Enum.GetValues(typeof(PopStarManager.eKeyColours)))
        {
            Texture2D ramp = new Texture2D(4, 1);
            ramp.name = TelraTia.Extensions.EnumExtensions.EnumToAssetName(keyColour.ToString()) + "Star";
            Resources.Register("Textures/ColorRamps/PopStarStarColorRamps/" + ramp.name, ramp);
        }
        Prefab("Prefabs/Views/PopStar", () =>
        {
            GameObject root = GameView("PopStar", typeof(PopStarView), PUPPET_AT, typeof(PopStarManager));
            PopStarView view = root.GetComponent<PopStarView>();
            PopStarManager manager = root.GetComponent<PopStarManager>();
            Set(view, "m_PopStarManager", manager);
            Set(view, "m_AmbienceSFXStart", Sound("PopStarCrowd"));

            GameObject keyboard = Make("Keyboard", root.transform, typeof(MeshRenderer), typeof(PopStarPianoKeyPicker));
            keyboard.SetActive(false);
            Set(keyboard.GetComponent<PopStarPianoKeyPicker>(), "m_PianoKeys", new List<PopStarPianoKey>());
            Material white = new Material(Shader.Find("Unlit/Transparent"));
            Material colour = new Material(Shader.Find("Unlit/Transparent"));
            List<Subject> keys = new List<Subject>();
            foreach (PopStarManager.eKeyColours keyColour in Enum.GetValues(typeof(PopStarManager.eKeyColours)))
            {
                GameObject go = At("Key" + keyColour, keyboard.transform, new Vector3(-250f + 100f * keys.Count, 0f, 0f), typeof(MeshRenderer), typeof(BoxCollider), typeof(PopStarPianoKey));
                go.GetComponent<BoxCollider>().size = new Vector3(80f, 200f, 1f);
                Make("Active", go.transform, typeof(MeshRenderer));
                Quad("Mask", go.transform);
                PopStarPianoKey key = go.GetComponent<PopStarPianoKey>();
                Set(key, "m_Sprite", Sprite("Sprite", go.transform, Atlas(go.transform, "Key", "KeyPress")));
                Set(key, "m_ButtonUpSpriteName", "Key");
                Set(key, "m_ButtonDownSpriteName", "KeyPress");
                Set(key, "m_KeyColour", keyColour);
                Set(key, "m_RightKeySFX", Sound("PianoNote" + keyColour));
                Set(key, "m_WhiteMaterial", white);
                Set(key, "m_ColorMaterial", colour);
                keys.Add(key);
            }

            PopStarStarCounters counters = At("StarCounters", root.transform, new Vector3(0f, 200f, 0f), typeof(PopStarStarCounters)).GetComponent<PopStarStarCounters>();
            AnimationClip explode = Clip("PopStarStarExplode", 2.5f);
            List<PopStarStar> stars = new List<PopStarStar>();
            for (int i = 0; i < 3; i++)
            {
                GameObject go = At("Star" + i, counters.transform, new Vector3(-100f + 100f * i, 0f, 0f));
                Animated(go, explode);
                Quad("StarBody", go.transform);
                PopStarStar star = go.AddComponent<PopStarStar>();
                star.m_ColourRampObjectNames = new[] { "StarBody" };
                star.m_StarSFX = Sound("StarExplode");
                stars.Add(star);
            }
            Set(counters, "m_Stars", stars);

            PopStarSongManager song = Make("Song", root.transform, typeof(AudioSource), typeof(PopStarSongManager)).GetComponent<PopStarSongManager>();
            Set(song, "m_Body", Resources.Load<AudioClip>("Audio/Music/PopStarSong"));
            Set(song, "m_BPM", BPM);

            Set(manager, "m_PopStarView", view);
            Set(manager, "m_Meter", root.GetComponentInChildren<FillProgressionBar>());
            Set(manager, "m_KeyPicker", keyboard.GetComponent<PopStarPianoKeyPicker>());
            Set(manager, "m_MusicController", song);
            Set(manager, "m_StarCounter", counters);
            Set(manager, "m_KeyboardSprite", keyboard.transform);
            Set(manager, "m_KeyboardWrongKeySFX", new[] { Sound("WrongKey1"), Sound("WrongKey2") });
            Set(manager, "m_SubjectsList", keys);
            return root;
        });
    }

    //----------------------------------------------------------------------------------
    // The game as the theme selection starts it

    /// <summary>The character's puppet on stage, the flow on the selection scene, then the theme's sequence; returns the game view once it plays.</summary>
    static T OpenGame<T>(GameEnums.eCharacters character, GameEnums.eMinigames minigame, string sequence) where T : CustomMinigameView
    {
        Puppet puppet = PuppetPrefabs.PutOnStage(character, minigame);
        At("NullPiano", puppet.transform, PIANO_ON_PUPPET);

        StartSequence(sequence);

        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView is T, 60));
        T view = (T)FlowManager.Instance.CurrentView;
        Assert.True(EngineHost.RunUntil(() => TouchManager.Instance.IsHandlingTouches && Get<AudioSource>(Song(view), "m_AudioSource") != null, 90));
        return view;
    }

    static SongManager Song(CustomMinigameView view)
    {
        return view.GetComponentInChildren<SongManager>();
    }

    static float MeterRatio(CustomMinigameView view)
    {
        return Get<float>(view.GetComponentInChildren<FillProgressionBar>(), "m_CurrentRatio");
    }

    static bool IsPlaying(AudioClip clip)
    {
        return Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioSource>(), source => source.clip == clip && source.isPlaying);
    }

    /// <summary>The tap hint's hand, once the HintManager has shown it.</summary>
    static Transform HintHand()
    {
        return HintManager.IsInstanceNull ? null : HintManager.Instance.transform.Find("HandSwipeSD(Clone)");
    }

    static NoteContext WaitingNote(PrincessMinigameView view)
    {
        return Array.Find(view.GetComponentsInChildren<NoteContext>(), note => Get<UIButton>(note, "m_Button").gameObject.activeInHierarchy);
    }

    /// <summary>The keys of the keyboard (on the puppet's hands while the game plays).</summary>
    static List<PopStarPianoKey> Keys(PopStarView view)
    {
        return Get<List<PopStarPianoKey>>(Get<PopStarPianoKeyPicker>(view.GetComponent<PopStarManager>(), "m_KeyPicker"), "m_PianoKeys");
    }

    static List<PopStarPianoKey> LitKeys(PopStarView view)
    {
        return Keys(view).FindAll(key => key.IsActivated);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void PrincessIsWonByTappingTheNotesInTheStarUntilTheMeterHoldsTheTotalPoints()
    {
        PrincessPrefab();
        PrincessMinigameView view = OpenGame<PrincessMinigameView>(GameEnums.eCharacters.LEMON, GameEnums.eMinigames.PRINCESS, "Princess");
        AudioSource song = Get<AudioSource>(Song(view), "m_AudioSource");
        Assert.True(song.isPlaying && song.loop);
        Assert.Equal(0.5f, Get<float>(Song(view), "m_NoteMovementTime"));
        Assert.Same(Get<AudioClip>(Song(view), "m_Body"), song.clip);

        // Tap each note as soon as it waits in the star: a normal note is worth 1 point, the star note that
        // comes after every 4 normal ones 3, until the 10 points of the default total. A star note, and every
        // third note tapped since the last motivation, play a motivation VO.
        List<int> points = new List<int> { 0 };
        List<float> waits = new List<float>();
        List<bool> starNotes = new List<bool>();
        List<int> motivations = new List<int>();
        for (int frame = 0; frame < 1200 && !Get<bool>(view, "m_MinigameCompleted"); frame++)
        {
            NoteContext note = WaitingNote(view);
            if (note != null && points[points.Count - 1] < 10)
            {
                waits.Add(Time.time);
                starNotes.Add(note.IsSpecialNote);
                Assert.Equal(new Vector2(STAR.x, STAR.y), (Vector2)note.transform.position);
                Assert.Equal(Vector3.one, note.PulsingContainer.localScale);
                Tap(STAR);
                Assert.False(Get<UIButton>(note, "m_Button").gameObject.activeInHierarchy);
                if (AudioManager.Instance.IsVOPlaying && Playing("m_VOSource").Contains("MOTIVATION"))
                {
                    motivations.Add(waits.Count);
                }
            }
            else
            {
                EngineHost.RunFrames(1);
            }
            int count = Get<int>(view, "m_NoteCount");
            if (count != points[points.Count - 1])
            {
                points.Add(count);
            }
        }

        Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 7, 8, 9, 10 }, points);
        Assert.Equal(new List<bool> { false, false, false, false, true, false, false, false }, starNotes);
        Assert.Equal(new List<int> { 3, 5, 8 }, motivations);
        for (int i = 1; i < waits.Count; i++)
        {
            Assert.InRange(waits[i] - waits[i - 1], 4 * BEAT - 0.05f, 4 * BEAT + 0.05f);
        }
        Assert.Equal(1f, MeterRatio(view));
        Assert.False(Get<bool>(view.GetComponentInChildren<NoteSpawner>(), "m_IsAbleToSpawn"));

        // The song fades out with the outro and the sequence goes on to the payoff.
        Assert.True(EngineHost.RunUntil(() => !song.isPlaying, 300));
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView.name == "PayoffSequence(Clone)", 300));
        Assert.All(view.GetComponentsInChildren<NoteContext>(), note => Assert.Equal(0f, Get<AlriLix>(note, "m_NoteSprite").GetComponent<Renderer>().material.color.a));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AnUntappedPrincessNoteLeavesShrinkingWithoutPointsAndIdlingShowsTheTapHintAtTheStar()
    {
        PrincessPrefab();
        PrincessMinigameView view = OpenGame<PrincessMinigameView>(GameEnums.eCharacters.LEMON, GameEnums.eMinigames.PRINCESS, "Princess");
        NoteSpawner spawner = view.GetComponentInChildren<NoteSpawner>();

        Assert.True(EngineHost.RunUntil(() => WaitingNote(view) != null, 120));
        NoteContext note = WaitingNote(view);
        Assert.Equal(NoteSpawner.NUMBER_NOTE_POOL, Get<List<NoteContext>>(spawner, "m_NormalNotePool").Count);

        // Nobody taps: the note leaves along the way out, shrinking, with the missed sound, and goes back to its pool.
        Assert.True(EngineHost.RunUntil(() => note.transform.position.x > STAR.x + 100f, 30));
        Assert.True(IsPlaying(Get<AudioClip>(view, "m_NoteMissedSFX")));
        float scale = note.PulsingContainer.localScale.x;
        Assert.InRange(scale, 0.01f, 0.99f);
        EngineHost.RunFrames(3);
        Assert.True(note.PulsingContainer.localScale.x < scale);
        Assert.True(EngineHost.RunUntil(() => Get<List<NoteContext>>(spawner, "m_NormalNotePool").Contains(note), 30));
        Assert.Equal(INTRO_START, note.transform.position);
        Assert.Equal(PrincessMinigameConstants.NOTE_START_SCALE, note.PulsingContainer.localScale);
        Assert.Equal(0, Get<int>(view, "m_NoteCount"));
        Assert.Equal(0f, MeterRatio(view));

        // After the first inactivity delay, the next note's beat shows the hand tapping at the star.
        Assert.True(EngineHost.RunUntil(() => HintHand() != null && HintHand().GetComponent<Animation>().IsPlaying("HandTap"), 360));
        Assert.Equal(new Vector3(STAR.x + 20f, STAR.y - 50f, -7f), HintHand().position);

        // A tap on the star while no note waits in it shows it red for a moment, counts nothing and puts the hint away.
        AlriLix star = Get<AlriLix>(view.GetComponentInChildren<StarUIButton>(), "m_Sprite");
        Tap(STAR);
        Assert.Equal("StarButtonFrontRed", star.CurrentSprite);
        Assert.Equal(new Vector3(-800f, -800f, 0f), HintHand().position);
        EngineHost.RunSeconds(0.3f);
        Assert.Equal("StarButtonFront", star.CurrentSprite);
        Assert.Equal(0, Get<int>(view, "m_NoteCount"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void PopStarIsWonByTappingEveryLitKeyOfTenSetsBeforeTheyFade()
    {
        PopStarPrefab();
        PopStarView view = OpenGame<PopStarView>(GameEnums.eCharacters.CHERRY, GameEnums.eMinigames.POP_STAR, "PopStar");
        PopStarManager manager = view.GetComponent<PopStarManager>();
        Transform keyboard = Get<Transform>(manager, "m_KeyboardSprite");
        Assert.True(Get<AudioSource>(Song(view), "m_AudioSource").isPlaying);
        Assert.Same(DressUpFlowManager.Instance.CurrentPuppet.transform.Find("NullPiano"), keyboard.parent);

        // Tap the lit keys one after the other as soon as they light: 1 key for the first set, 2 for the next
        // two, then 3; each right key shows the next star in its colour; each set won fills the meter a tenth.
        List<int> litPerSet = new List<int>();
        List<int> sets = new List<int>();
        for (int frame = 0; frame < 3000 && !Get<bool>(view, "m_MinigameCompleted"); frame++)
        {
            List<PopStarPianoKey> lit = LitKeys(view);
            if (lit.Count == 0)
            {
                EngineHost.RunFrames(1);
                continue;
            }
            litPerSet.Add(lit.Count);
            for (int i = 0; i < lit.Count; i++)
            {
                Tap(lit[i].transform.position);
                Assert.False(lit[i].IsActivated);
                PopStarStar star = Get<List<PopStarStar>>(view.GetComponentInChildren<PopStarStarCounters>(), "m_Stars")[i];
                Assert.True(star.gameObject.activeSelf);
                Assert.Equal(lit[i].KeyColour + "Star", star.transform.Find("StarBody").GetComponent<Renderer>().material.GetTexture("_RampTex").name);
                Assert.Equal(i < lit.Count - 1 ? i + 1 : 0, Get<int>(manager, "m_NumberSelectedKeysClicked"));
            }
            sets.Add(Get<int>(manager, "m_SetsEarned"));
            Assert.Equal((float)sets.Count / 10, Get<float>(view.GetComponentInChildren<FillProgressionBar>(), "m_CurrentRatio"));
        }

        Assert.Equal(new List<int> { 1, 2, 2, 3, 3, 3, 3, 3, 3, 3 }, litPerSet);
        Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, sets);
        Assert.Equal(1f, MeterRatio(view));
        Assert.Same(manager.transform, keyboard.parent);
        Assert.True(EngineHost.RunUntil(() => !Get<AudioSource>(Song(view), "m_AudioSource").isPlaying, 60));
        Assert.True(EngineHost.RunUntil(() => FlowManager.Instance.CurrentView.name == "PayoffSequence(Clone)", 300));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void APopStarKeyLeftToFadeAndAnUnlitKeyCountNothingAndIdlingShowsTheTapHintOnALitKey()
    {
        PopStarPrefab();
        PopStarView view = OpenGame<PopStarView>(GameEnums.eCharacters.CHERRY, GameEnums.eMinigames.POP_STAR, "PopStar");
        PopStarManager manager = view.GetComponent<PopStarManager>();

        // A key lights on the beat and fades over 4 beats: its mask drains, then it goes dark and nothing is won.
        Assert.True(EngineHost.RunUntil(() => LitKeys(view).Count > 0, 150));
        float litAt = Time.time;
        PopStarPianoKey key = LitKeys(view)[0];
        Material mask = Get<Renderer>(key, "m_Mask").material;
        float top = mask.GetFloat("_PositionBottom");
        EngineHost.RunSeconds(2 * BEAT);
        Assert.True(key.IsActivated);
        Assert.True(mask.GetFloat("_PositionBottom") < top);
        Assert.True(EngineHost.RunUntil(() => !key.IsActivated, 45));
        Assert.InRange(Time.time - litAt, 4 * BEAT - 0.05f, 4 * BEAT + 0.05f);
        Assert.Equal(0, Get<int>(manager, "m_SetsEarned"));
        Assert.Equal(0f, MeterRatio(view));

        // Nobody taps: the next lightings, 6 beats apart, still light one key; after the first inactivity delay
        // the hand taps over one of the lit keys.
        Assert.True(EngineHost.RunUntil(() => LitKeys(view).Count > 0, 90));
        Assert.InRange(Time.time - litAt, 6 * BEAT - 0.05f, 6 * BEAT + 0.05f);
        Assert.True(EngineHost.RunUntil(() => HintHand() != null && HintHand().GetComponent<Animation>().IsPlaying("HandTap"), 360));
        List<PopStarPianoKey> lit = LitKeys(view);
        Assert.Single(lit);
        Assert.Equal(lit[0].transform.position + new Vector3(20f, -79f, -1f), HintHand().position);

        // An unlit key plays a wrong-key sound and counts nothing; the lit key stays lit.
        PopStarPianoKey unlit = Keys(view).Find(k => !k.IsActivated);
        Tap(unlit.transform.position);
        Assert.True(Array.Exists(Get<AudioClip[]>(manager, "m_KeyboardWrongKeySFX"), IsPlaying));
        Assert.Equal(0, Get<int>(manager, "m_NumberSelectedKeysClicked"));
        Assert.True(lit[0].IsActivated);
        Assert.False(Get<List<PopStarStar>>(view.GetComponentInChildren<PopStarStarCounters>(), "m_Stars")[0].gameObject.activeSelf);
        Assert.Equal(0, Get<int>(manager, "m_SetsEarned"));
        AssertNoEngineExceptions();
    }
}
