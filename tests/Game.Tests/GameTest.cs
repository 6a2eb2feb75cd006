using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TelraTia.VideoResources;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The base of every test: each test starts from a clean world (objects destroyed, singletons cleared,
/// PlayerPrefs in a fresh folder). The helpers stand in for the inspector and for prefabs: they set
/// serialized fields and register the smallest object graph a job's code loads by path.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        CleanWorld();
    }

    public void Dispose()
    {
        CleanWorld();
    }

    static void CleanWorld()
    {
        EngineHost.Reset();
        foreach (Type type in typeof(Singleton<>).Assembly.GetTypes())
        {
            Type baseType = type.BaseType;
            if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
            {
                baseType.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        EngineHost.Exceptions.Clear();
    }

    //----------------------------------------------------------------------------------

    /// <summary>Sets a field (serialized, private or inherited) as the inspector would; returns the target.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        FindField(target.GetType(), field).SetValue(target, value);
        return target;
    }

    /// <summary>Reads a field (private or inherited).</summary>
    public static TValue Get<TValue>(object target, string field)
    {
        return (TValue)FindField(target.GetType(), field).GetValue(target);
    }

    static FieldInfo FindField(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(type.Name, field);
    }

    /// <summary>Builds a prefab as an asset (no messages run on it) and registers it under its Resources path.</summary>
    public static GameObject Prefab(string path, Func<GameObject> build)
    {
        EngineHost.BuildingAssets = true;
        GameObject prefab;
        try
        {
            prefab = build();
        }
        finally
        {
            EngineHost.BuildingAssets = false;
        }
        Resources.Register(path, prefab);
        return prefab;
    }

    /// <summary>A new GameObject with the given components, optionally under a parent.</summary>
    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type component in components)
        {
            go.AddComponent(component);
        }
        return go;
    }

    /// <summary>A new GameObject with the given components at a local position under a parent.</summary>
    public static GameObject At(string name, Transform parent, Vector3 at, params Type[] components)
    {
        GameObject go = Make(name, parent, components);
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>An animation clip of that name and length.</summary>
    public static AnimationClip Clip(string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }

    /// <summary>Adds an Animation holding the clips, the first as its default clip.</summary>
    public static Animation Animated(GameObject go, params AnimationClip[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        animation.clip = clips[0];
        return Set(animation, "m_Clips", clips);
    }

    /// <summary>A movie in StreamingAssets whose end (or skip) takes the flow's action.</summary>
    public static StreamingAssetsVideoResource Movie(string videoFileName, string onSkipOrCompleteAction)
    {
        StreamingAssetsVideoResource movie = ScriptableObject.CreateInstance<StreamingAssetsVideoResource>();
        Set(movie, "m_VideoFileName", videoFileName);
        return Set(movie, "m_OnSkipOrCompleteAction", onSkipOrCompleteAction);
    }

    /// <summary>The name of the clip on one of the AudioManager's sources (m_VOSource, m_MusicSource...).</summary>
    public static string Playing(string source)
    {
        AudioClip clip = Get<AudioSource>(AudioManager.Instance, source).clip;
        return clip != null ? clip.name : null;
    }

    /// <summary>A view's parameters, as the flow handed them over.</summary>
    public static Dictionary<string, object> Parameters(View view)
    {
        return Get<Dictionary<string, object>>(view, "m_Parameters");
    }

    /// <summary>The messages logged while the action runs (only those of the given type, when one is given).</summary>
    public static List<string> Logged(Action act, LogType? only = null)
    {
        List<string> log = new List<string>();
        Application.LogCallback record = (condition, stackTrace, type) =>
        {
            if (only == null || type == only)
            {
                log.Add(condition);
            }
        };
        Application.logMessageReceived += record;
        try
        {
            act();
        }
        finally
        {
            Application.logMessageReceived -= record;
        }
        return log;
    }

    /// <summary>Runs the action in a culture that writes decimals with a comma, as a German device does.</summary>
    public static void InGerman(Action act)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            act();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    //----------------------------------------------------------------------------------
    // Parts of prefabs

    /// <summary>A renderer with a material of its own.</summary>
    public static MeshRenderer Quad(string name, Transform parent)
    {
        MeshRenderer renderer = Make(name, parent, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        return renderer;
    }

    /// <summary>A bezier path through the points.</summary>
    public static BezierPath PathThrough(string name, Transform parent, params Vector3[] points)
    {
        return Set(Make(name, parent, typeof(BezierPath)).GetComponent<BezierPath>(), "m_ControlPoints", new List<Vector3>(points));
    }

    /// <summary>An atlas holding the named sprites, blank quads drawn with one placeholder material.</summary>
    public static AlriLixAtlasData Atlas(Transform parent, params string[] spriteNames)
    {
        AlriLixAtlasData atlas = Make("Atlas", parent, typeof(AlriLixAtlasData)).GetComponent<AlriLixAtlasData>();
        AtlasDataResolution resolution = new AtlasDataResolution(1f);
        foreach (string spriteName in spriteNames)
        {
            resolution.SpriteDataList.Add(spriteName, new SpriteData { name = spriteName, vertices = new Vector3[4], uvs = new Vector2[4], material = "Materials/Sprites" });
        }
        Set(atlas, "m_Sprites", new List<string>(spriteNames));
        return Set(atlas, "m_Resolutions", new List<AtlasDataResolution> { resolution });
    }

    /// <summary>A sprite drawn from the atlas.</summary>
    public static AlriLix Sprite(string name, Transform parent, AlriLixAtlasData atlas)
    {
        AlriLix sprite = Make(name, parent, typeof(MeshRenderer), typeof(MeshFilter), typeof(AlriLix)).GetComponent<AlriLix>();
        return Set(sprite, "m_AtlasData", atlas);
    }

    /// <summary>A button with a box of the given size, at a local position under a parent.</summary>
    public static T Button<T>(string name, Transform parent, Vector3 at, Vector3 size) where T : UIButton
    {
        GameObject button = At(name, parent, at, typeof(BoxCollider), typeof(T));
        button.GetComponent<BoxCollider>().size = size;
        return button.GetComponent<T>();
    }

    //----------------------------------------------------------------------------------
    // Cameras, the prefabs every minigame loads, its start, touches

    /// <summary>An orthographic camera showing one world unit a pixel, at the position.</summary>
    public static Camera MakeCamera(string name, Vector3 position)
    {
        Camera camera = Make(name, null, typeof(Camera)).GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 384f;
        camera.transform.position = position;
        return camera;
    }

    /// <summary>The main camera, centred on the world origin: on the default screen, screen = world + (512, 384).</summary>
    public static Camera MakeMainCamera()
    {
        Camera camera = MakeCamera("Main Camera", new Vector3(0f, 0f, -10f));
        camera.gameObject.tag = "MainCamera";
        return camera;
    }

    /// <summary>The flash FlashManager loads.</summary>
    public static void FlashPrefab()
    {
        Prefab("Prefabs/Flash", () =>
        {
            GameObject flash = Make("Flash", null, typeof(MeshRenderer), typeof(Flash));
            return Set(flash.GetComponent<Flash>(), "m_FlashAsset", flash.GetComponent<MeshRenderer>()).gameObject;
        });
    }

    /// <summary>The views around a minigame, as plain views: the selection scene, the polaroid, the payoff sequence.</summary>
    public static void OutroViewPrefabs()
    {
        Prefab("Prefabs/Views/SelectionScene", () => Make("SelectionScene", null, typeof(View)));
        Prefab("Prefabs/Views/Polaroid", () => Make("Polaroid", null, typeof(OutroController), typeof(PolaroidView)));
        Prefab("Prefabs/Views/PayoffSequence", () => Make("PayoffSequence", null, typeof(View)));
    }

    /// <summary>A game view's progress meter at the top of the screen: its fill, its fill effect and its reward anchor.</summary>
    public static FillProgressionBar ProgressBar(Transform parent)
    {
        GameObject bar = At("ProgressBar", parent, new Vector3(0f, 330f, 0f), typeof(UIPanel), typeof(FillProgressionBar));
        FillProgressionBar meter = bar.GetComponent<FillProgressionBar>();
        Set(meter, "m_MeterFillMaterial", Quad("Fill", bar.transform));
        Set(meter, "m_FillEffect", Make("FillEffect", bar.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return Set(meter, "m_RewardAnchor", At("RewardAnchor", bar.transform, new Vector3(250f, 0f, 0f)).transform);
    }

    /// <summary>The flow on the selection scene, then GameplayController running the minigame's sequence of XML/Scenes.</summary>
    public static void StartSequence(string sequence)
    {
        FlowManager.Instance.Launch("XML/Flow", "SELECTION_SCENE");
        EngineHost.RunFrames(1);
        GameplayController.Initialize<CustomGamePlayController>();
        GameplayController.Instance.LoadMinigame("MainScene", sequence, true, new Dictionary<string, object>());
    }

    /// <summary>Where a world point under the main camera is on the default screen.</summary>
    public static Vector2 ScreenPoint(Vector3 world)
    {
        return new Vector2(world.x + 512f, world.y + 384f);
    }

    /// <summary>A finger down and up at a screen point, a frame each.</summary>
    public static void TapScreen(Vector2 screen)
    {
        Input.SimulateTouch(0, screen, TouchPhase.Began);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, screen, TouchPhase.Ended);
        EngineHost.RunFrames(1);
    }

    /// <summary>A tap on a world point under the main camera.</summary>
    public static void Tap(Vector3 world)
    {
        TapScreen(ScreenPoint(world));
    }

    /// <summary>A finger down at one world point, moved to another and lifted there, a frame each.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        Input.SimulateTouch(0, ScreenPoint(from), TouchPhase.Began);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, ScreenPoint(to), TouchPhase.Moved);
        EngineHost.RunFrames(1);
        Input.SimulateTouch(0, ScreenPoint(to), TouchPhase.Ended);
        EngineHost.RunFrames(1);
    }

    //----------------------------------------------------------------------------------

    /// <summary>Fails the test if the engine recorded an exception from a message, coroutine or invoke.</summary>
    public static void AssertNoEngineExceptions()
    {
        Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
    }
}
