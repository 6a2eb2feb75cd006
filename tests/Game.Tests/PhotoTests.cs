using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The photo shoot and the polaroid, reached as the game reaches them: the theme selection opens the
/// dress-up hub (DressUpTests' hub and puppet), the outfit is complete, the rope is pulled and PHOTO_TAKING opens
/// over the hub; the buttons are tapped through Input. The main camera shows the world one unit a pixel around
/// the origin (screen = world + (512, 384)); the default screen is a tablet.
/// </summary>
public class PhotoTests : GameTest
{
    static readonly string[] POSES = { "PhotoPose1", "PhotoPose2" };

    static readonly Vector3 POSE_BUTTON = new Vector3(-420f, 100f, 0f);
    static readonly Vector3 TAKE_PICTURE_BUTTON = new Vector3(420f, -320f, 0f);
    static readonly Vector3 SAVE_BUTTON = new Vector3(-100f, -300f, 0f);
    static readonly Vector3 CLOSE_BUTTON = new Vector3(330f, 300f, 0f);

    /// <summary>The photo frame's box (the photo camera's view at scale 1: ortho 200, height x 1.19).</summary>
    static readonly Vector3 FRAME_SIZE = new Vector3(400f, 476f, 1f);
    const float PHOTO_CAMERA_SIZE = 200f;
    const float POLAROID_CAMERA_SIZE = 384f;

    //----------------------------------------------------------------------------------
    // Prefabs

    static MeshRenderer Rendered(GameObject go)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
        return renderer;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        ParticleSystem system = Make(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Set(system, "m_Looping", false);
        Set(system, "m_Duration", 0.5f);
        return Set(system, "m_StartLifetime", 0.5f);
    }

    /// <summary>A polaroid off screen, its image, save and close buttons (and the collider that closes it too).</summary>
    static PolaroidManager Polaroid(Transform parent)
    {
        GameObject polaroid = At("Polaroid", parent, new Vector3(-1250f, 0f, -100f), typeof(PolaroidManager));
        PolaroidManager manager = polaroid.GetComponent<PolaroidManager>();
        manager.m_SaveButton = Button<UIButton>("SaveButton", polaroid.transform, SAVE_BUTTON, new Vector3(100f, 80f, 1f));
        Set(manager, "m_DownloadButton", manager.m_SaveButton);
        Set(manager, "m_CloseButton", Button<UIButton>("CloseButton", polaroid.transform, CLOSE_BUTTON, new Vector3(80f, 80f, 1f)));
        Set(manager, "m_CloseCollider", Button<UIButton>("CloseCollider", polaroid.transform, new Vector3(0f, 360f, 0f), new Vector3(200f, 40f, 1f)));
        Set(manager, "m_Image", Rendered(Make("Image", polaroid.transform)));
        Set(manager, "m_PolaroidJingle", Resources.Load<AudioClip>("PolaroidJingle"));
        return manager;
    }

    /// <summary>
    /// The photo shoot view: the puppet's anchor, the pose buttons (tablet panel), the take-picture button, the
    /// frame (a PhotoSizeController, off until the first pose, holding the photo camera), its overlay mask, the
    /// polaroid camera with the picture it frames, the polaroid, one fountain and one explosion.
    /// </summary>
    static void PhotoTakingPrefab()
    {
        Prefab("Prefabs/Views/PhotoTaking", () =>
        {
            GameObject root = Make("PhotoTaking", null, typeof(PhotoTakingView));
            PhotoTakingView view = root.GetComponent<PhotoTakingView>();
            GameObject managerObject = Make("PhotoTakingManager", root.transform, typeof(PhotoTakingManager));
            PhotoTakingManager manager = managerObject.GetComponent<PhotoTakingManager>();
            List<Subject> subjects = new List<Subject>();

            Set(view, "m_PuppetAnchor", At("PuppetAnchor", root.transform, new Vector3(0f, -100f, 0f)).transform);
            GameObject poses = Make("PoseTabletPanel", root.transform, typeof(UIPanel));
            List<GameObject> poseHints = new List<GameObject>();
            for (int i = 0; i < POSES.Length; i++)
            {
                PhotoUIToggleButton pose = Button<PhotoUIToggleButton>(POSES[i], poses.transform, POSE_BUTTON + new Vector3(0f, -150f * i, 0f), new Vector3(100f, 100f, 1f));
                pose.m_PoseName = POSES[i];
                subjects.Add(pose);
                poseHints.Add(pose.gameObject);
            }
            poses.SetActive(false);
            Set(view, "m_PoseTabletPanel", poses.GetComponent<UIPanel>());
            Set(view, "m_PoseIPhonePanel", Make("PoseIPhonePanel", root.transform, typeof(UIPanel)).GetComponent<UIPanel>());

            GameObject takePicture = Make("TakePicturePanel", root.transform, typeof(UIPanel));
            UIButton takePictureButton = Button<UIButton>("TakePictureButton", takePicture.transform, TAKE_PICTURE_BUTTON, new Vector3(120f, 120f, 1f));
            subjects.Add(takePictureButton);
            takePicture.SetActive(false);
            Set(view, "m_TakePictureButton", takePicture.GetComponent<UIPanel>());

            GameObject frame = Make("PhotoFrame", root.transform, typeof(BoxCollider), typeof(PhotoSizeController));
            frame.GetComponent<BoxCollider>().size = FRAME_SIZE;
            frame.GetComponent<PhotoSizeController>().enabled = false;
            subjects.Add(frame.GetComponent<PhotoSizeController>());
            Camera photoCamera = Make("PhotoCamera", frame.transform, typeof(Camera)).GetComponent<Camera>();
            photoCamera.orthographic = true;
            photoCamera.orthographicSize = PHOTO_CAMERA_SIZE;
            frame.SetActive(false);
            Set(view, "m_PhotoFrame", frame);
            GameObject corners = Make("Corners", root.transform);
            corners.SetActive(false);
            Set(view, "m_Corners", corners);

            GameObject overlay = Make("PhotoOverlay", root.transform);
            Rendered(overlay);
            WorldSpaceMask mask = overlay.AddComponent<WorldSpaceMask>();
            Set(mask, "m_MaskAnchor", frame.transform);
            Set(mask, "m_MaskTexture", new Texture2D(400, 476));

            Camera polaroidCamera = At("PolaroidCamera", root.transform, new Vector3(5000f, 0f, -10f), typeof(Camera)).GetComponent<Camera>();
            polaroidCamera.orthographic = true;
            polaroidCamera.orthographicSize = POLAROID_CAMERA_SIZE;
            MeshRenderer picture = Rendered(At("Picture", polaroidCamera.transform, new Vector3(0f, 0f, 10f)));

            Set(view, "m_IntroFountainSystems", new ParticleSystem[] { Particles("Fountain", root.transform) });
            Set(view, "m_IntroExplosionSystems", new ParticleSystem[] { Particles("Explosion", root.transform) });
            Set(view, "m_IntroExplosionSFX", new AudioClip[] { Resources.Load<AudioClip>("ExplosionSFX") });
            Set(view, "m_CustomizationCompleteJingle", Resources.Load<AudioClip>("CustomizationCompleteJingle"));
            view.m_PhotoTakingManager = manager;

            Set(manager, "m_PhotoTakingView", view);
            Set(manager, "m_PhotoCamera", photoCamera);
            Set(manager, "m_TakePictureButton", takePictureButton);
            Set(manager, "m_PolaroidManager", Polaroid(root.transform));
            Set(manager, "m_PhotoSizeController", frame.GetComponent<PhotoSizeController>());
            Set(manager, "m_PhotoOverlay", mask);
            Set(manager, "m_PolaroidCamera", polaroidCamera);
            Set(manager, "m_PictureRenderer", picture);
            Set(manager, "m_PoseHintsTablet", poseHints.ToArray());
            Set(manager, "m_PoseHintsIPhone", poseHints.ToArray());
            Set(manager, "m_SubjectsList", subjects);
            return root;
        });
    }

    /// <summary>The dress-up scene with curtains and two props, the flash, the pinch hint and the views around the shoot.</summary>
    static void World()
    {
        DressUpTests.Stage(POSES);
        Prefab("Prefabs/GameScene/DressUp/Background", () =>
        {
            GameObject background = Make("Background", null, typeof(DressUpBackground));
            Animation curtains = Animated(Make("Curtains", background.transform), Clip("CurtainsOpen", 1f));
            Set(background.GetComponent<DressUpBackground>(), "m_CurtainsAnimations", new Animation[] { curtains });
            return Set(background.GetComponent<DressUpBackground>(), "m_SpolightBG", Make("Spotlight", background.transform)).gameObject;
        });
        Prefab("Prefabs/GameScene/DressUp/Props/PopStarProps", () =>
        {
            GameObject props = Make("PopStarProps", null, typeof(DressUpPropsManager));
            for (int i = 0; i < 2; i++)
            {
                Animated(Make("Prop" + i, props.transform, typeof(DressUpProp)), Clip("PropShow" + i, 0.5f));
            }
            return props;
        });
        Prefab("Prefabs/Flash", () =>
        {
            GameObject flash = Make("Flash", null, typeof(PhotoTakingFlash));
            Set(flash.GetComponent<PhotoTakingFlash>(), "m_FlashSprite", Make("FlashSprite", flash.transform));
            return Set(flash.GetComponent<PhotoTakingFlash>(), "m_FlashAsset", Rendered(flash)).gameObject;
        });
        Prefab("Prefabs/Hints/HandPinchHintSD", () =>
            Animated(Make("HandPinchHintSD"), Clip("HandIn", 0.5f), Clip("HandPinchLoop", 1f), Clip("HandOut", 0.5f)).gameObject);
        foreach (string view in new string[] { "ThemeSelection", "MessageBox", "PopStar" })
        {
            Prefab("Prefabs/Views/" + view, () => Make(view, null, typeof(View)));
        }
        Prefab("Prefabs/Views/Polaroid", () =>
        {
            GameObject polaroid = Make("Polaroid", null, typeof(OutroController), typeof(PolaroidView));
            return Set(polaroid.GetComponent<PolaroidView>(), "m_PolaroidManager", Polaroid(polaroid.transform)).gameObject;
        });
        DressUpTests.HubPrefab();
        PhotoTakingPrefab();
    }

    //----------------------------------------------------------------------------------
    // Touches

    //----------------------------------------------------------------------------------
    // Steps

    /// <summary>
    /// The theme selection opens the hub with a complete outfit; pulling the rope (after the hub has been open
    /// for the given seconds) opens the photo shoot, whose opening (puppet to its anchor, curtains, the props one
    /// by one, the explosion, the wait) ends with the pose buttons.
    /// </summary>
    static PhotoTakingView OpenPhotoShoot(float hubSeconds = 1.5f)
    {
        World();
        foreach (GameEnums.eBodyPart part in System.Enum.GetValues(typeof(GameEnums.eBodyPart)))
        {
            DressUpFlowManager.Instance.ChangePuppetClothing(part, (int)part + 1);
            DressUpFlowManager.Instance.SetBodyPartCompleted(part);
        }
        GameplayController.Initialize<CustomGamePlayController>();
        FlowManager.Instance.Launch("XML/Flow", "THEME_SELECTION");
        EngineHost.RunFrames(1);
        FlowManager.Instance.TriggerAction("GO_TO_CUSTOMIZATION");
        EngineHost.RunSeconds(hubSeconds);
        Transform rope = FlowManager.Instance.CurrentView.transform.Find("PlayPanel/Rope");
        Drag(rope.position, rope.position + new Vector3(0f, -250f, 0f));
        EngineHost.RunSeconds(8f);
        return (PhotoTakingView)FlowManager.Instance.CurrentView;
    }

    /// <summary>Chooses the first pose and lets the frame come in; touching the frame shows the take-picture button.</summary>
    static Transform ChoosePose(PhotoTakingView view)
    {
        Tap(POSE_BUTTON);
        EngineHost.RunSeconds(2f);
        return view.transform.Find("PhotoFrame");
    }

    /// <summary>Resizes the frame by pinching it 1.5 times, takes the picture and lets the polaroid slide in.</summary>
    static Texture2D TakePicture(PhotoTakingView view)
    {
        Transform frame = ChoosePose(view);
        Input.SimulateTouch(0, ScreenPoint(new Vector3(-50f, 0f, 0f)), TouchPhase.Began);
        Input.SimulateTouch(1, ScreenPoint(new Vector3(50f, 0f, 0f)), TouchPhase.Began);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, ScreenPoint(new Vector3(-75f, 0f, 0f)), TouchPhase.Moved);
        Input.SimulateTouch(1, ScreenPoint(new Vector3(75f, 0f, 0f)), TouchPhase.Moved);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, ScreenPoint(new Vector3(-75f, 0f, 0f)), TouchPhase.Ended);
        Input.SimulateTouch(1, ScreenPoint(new Vector3(75f, 0f, 0f)), TouchPhase.Ended);
        EngineHost.RunFrames(1);
        EngineHost.RunSeconds(1f);
        Tap(TAKE_PICTURE_BUTTON);
        EngineHost.RunSeconds(1.5f);
        return view.m_PhotoTakingManager.Picture;
    }

    static string SavedPhotoPath
    {
        get { return Path.Combine(Application.persistentDataPath, PhotoTakingManager.SAVE_NAME + "PopStar.png"); }
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void APoseChosenIsLoopedByThePuppetAndBringsTheFrameThatStaysInTheViewAndShowsTheTakePictureButton()
    {
        PhotoTakingView view = OpenPhotoShoot();
        Assert.True(view.transform.Find("PoseTabletPanel").gameObject.activeSelf);
        Assert.True(DressUpFlowManager.Instance.AreAllPropsShowing);
        Assert.Equal(new Vector3(0f, -100f, 0f), DressUpFlowManager.Instance.PuppetPosition);

        Transform frame = ChoosePose(view);

        Animation puppet = DressUpFlowManager.Instance.CurrentPuppet.GetComponent<Animation>();
        Assert.True(puppet.IsPlaying(POSES[0]));
        Assert.Equal(WrapMode.Loop, puppet[POSES[0]].wrapMode);
        Assert.Equal(Vector3.one, frame.localScale);
        Assert.True(frame.GetComponent<PhotoSizeController>().enabled);
        Assert.Equal(new Vector3(-87f, -87f, 0f), HintManager.Instance.transform.Find("HandPinchHintSD(Clone)").position);
        Assert.False(view.TakePictureButton.gameObject.activeSelf);

        Drag(Vector3.zero, new Vector3(450f, 0f, 0f));

        Assert.Equal(512f - FRAME_SIZE.x / 2f, frame.position.x);
        Assert.True(view.TakePictureButton.gameObject.activeSelf);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheCurtainsReportOpenOnceTheirClipHasPlayedAndAPropReportsAHideStartedWhenItsShowEnds()
    {
        World();
        DressUpFlowManager.Instance.LoadDressUpAssets();
        EngineHost.RunFrames(1);
        bool opened = false, hidden = false;

        DressUpFlowManager.Instance.OpenCurtains(() => opened = true);
        EngineHost.RunSeconds(0.5f);
        Assert.False(opened);
        EngineHost.RunSeconds(0.6f);
        Assert.True(opened);

        DressUpProp prop = DressUpFlowManager.Instance.transform.Find("PopStarProps(Clone)/Prop0").GetComponent<DressUpProp>();
        prop.Show(() => prop.Hide(() => hidden = true));
        EngineHost.RunSeconds(1.2f);
        Assert.True(hidden);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheHubsIntroVOWaitingToRepeatWhenTheRopeIsPulledIsNotHeardAgainInThePhotoShoot()
    {
        // The intro VO has played once and waits to repeat.
        OpenPhotoShoot(3f);

        for (int i = 0; i < 20; i++)
        {
            EngineHost.RunSeconds(0.5f);
            Assert.False(AudioManager.Instance.IsVOPlaying && Playing("m_VOSource") == "DRESSUP_INTRO_FTUX_2");
        }
    }

    [Fact]
    public void TakingThePictureMakesThePhotoAtTheFramesSizeFlashesAndSlidesThePolaroidIn()
    {
        PhotoTakingView view = OpenPhotoShoot();

        Texture2D picture = TakePicture(view);

        Texture photo = view.transform.Find("PolaroidCamera/Picture").GetComponent<Renderer>().material.GetTexture("_MainTex");
        Assert.Equal(new int[] { 600, (int)(600 * PhotoTakingManager.PHOTO_FRAME_ASPECT) }, new int[] { photo.width, photo.height });
        Assert.Equal(new int[] { (int)(POLAROID_CAMERA_SIZE * 2 * PhotoTakingManager.POLAROID_ASPECT_RATIO), (int)POLAROID_CAMERA_SIZE * 2 }, new int[] { picture.width, picture.height });
        Assert.Equal(TextureFormat.ARGB32, picture.format);
        Transform flash = FlashManager.Instance.transform.GetChild(0);
        Assert.Equal(PhotoTakingManager.FLASH_DEPTH, flash.position.z);
        Assert.Equal(1f, flash.GetComponent<Renderer>().material.color.a);
        Assert.False(flash.Find("FlashSprite").gameObject.activeSelf);
        Assert.False(view.transform.Find("PhotoFrame").gameObject.activeSelf);
        Transform polaroid = view.transform.Find("Polaroid");
        Assert.Equal(new Vector3(0f, 0f, -100f), polaroid.position);
        Assert.Same(picture, polaroid.Find("Image").GetComponent<Renderer>().material.GetTexture("_MainTex"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void SavingWithTooLittleFreeSpaceShowsTheNoMemoryMessage()
    {
        PhotoTakingView view = OpenPhotoShoot();
        TakePicture(view);
        Utils.DeviceFreeSpace = 3;

        Tap(SAVE_BUTTON);
        EngineHost.RunFrames(2);

        Assert.Equal("MessageBox(Clone)", FlowManager.Instance.CurrentView.name);
        Assert.Equal(LocalizationManager.Instance.GetLocalizedString("NoMemory_PopUp"), Parameters(FlowManager.Instance.CurrentView)[GameConstants.MESSAGE_BOX_TEXT_KEY]);
        Assert.False(File.Exists(SavedPhotoPath));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void SavingWithoutTheStoragePermissionAsksForItAndSavesOnceItIsGranted()
    {
        PhotoTakingView view = OpenPhotoShoot();
        Texture2D picture = TakePicture(view);
        Permissions.SetDeviceStatus(Permissions.eMediaType.STORAGE, Permissions.eStatusType.DENIED);
        Permissions.SetRequestAnswer(Permissions.eMediaType.STORAGE, Permissions.eStatusType.GRANTED);

        Tap(SAVE_BUTTON);
        EngineHost.RunFrames(2);

        Assert.Equal(Permissions.eStatusType.GRANTED, Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE));
        Assert.Equal(picture.EncodeToPNG(), File.ReadAllBytes(SavedPhotoPath));
        Assert.Equal("MessageBox(Clone)", FlowManager.Instance.CurrentView.name);
        Assert.Equal(LocalizationManager.Instance.GetLocalizedString("PHOTO_CONFIRMATION_TITLE"), Parameters(FlowManager.Instance.CurrentView)[GameConstants.MESSAGE_BOX_TEXT_KEY]);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ClosingThePolaroidReturnsThePhotoToTheHubWhichShowsItInThePolaroidStepOfTheMinigame()
    {
        PhotoTakingView view = OpenPhotoShoot();
        Texture2D picture = TakePicture(view);
        View hub = Object.FindObjectOfType<CustomizationSelectionView>();

        Tap(CLOSE_BUTTON);
        EngineHost.RunSeconds(1.5f);

        Dictionary<string, object> hubParameters = Parameters(hub);
        Assert.Equal(new object[] { "PHOTO_TAKING", "CLOSE", picture }, new object[] { hubParameters["FROM"], hubParameters["ACTION"], hubParameters["PHOTO"] });
        EngineHost.RunSeconds(2f);
        PolaroidView polaroidView = (PolaroidView)FlowManager.Instance.CurrentView;
        Transform polaroid = polaroidView.transform.Find("Polaroid");
        Assert.Equal(new Vector3(0f, 0f, -100f), polaroid.position);
        Assert.Same(picture, polaroid.Find("Image").GetComponent<Renderer>().material.GetTexture("_MainTex"));

        Tap(CLOSE_BUTTON);
        EngineHost.RunSeconds(2f);

        Assert.Equal("PopStar(Clone)", FlowManager.Instance.CurrentView.name);
        AssertNoEngineExceptions();
    }
}
