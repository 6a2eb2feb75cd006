using System;
using System.Reflection;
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

    //----------------------------------------------------------------------------------
    // Cameras, the prefabs every minigame loads, touches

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
