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

    /// <summary>Fails the test if the engine recorded an exception from a message, coroutine or invoke.</summary>
    public static void AssertNoEngineExceptions()
    {
        Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
    }
}
