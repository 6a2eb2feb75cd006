using System;
using System.IO;
using UnityEngine;

public static class GameAssetLoader
{
    private const string PREFABS_PATH = "Prefabs/";

    /// <summary>
    /// The cast of a null result yields null, so a missing asset comes back as null rather than
    /// throwing.
    /// </summary>
    public static T LoadAsset<T>(string assetName, string customAssetPath = "", bool useCustomPrefix = false) where T : UnityEngine.Object
    {
        return (T)LoadAsset(assetName, typeof(T), customAssetPath, useCustomPrefix);
    }

    public static UnityEngine.Object LoadAsset(string assetName, Type type = null, string customAssetPath = "", bool useCustomPrefix = false)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }

        // Let use the argument type name if none is given.
        if (string.IsNullOrEmpty(customAssetPath) && type != null)
        {
            // With no path given, the type name becomes the folder, e.g.
            // LoadAsset<Texture2D>("Icon") reads "Prefabs/Texture2D/Icon".
            customAssetPath = type.Name;
        }

        // Lets build the full path.
        string path = Path.Combine(Path.Combine(useCustomPrefix ? string.Empty : PREFABS_PATH, customAssetPath ?? string.Empty), assetName);

        // Try and load it.
        UnityEngine.Object asset = null;
        if (type != null)
        {
            asset = Resources.Load(path, type);
        }
        else
        {
            asset = Resources.Load(path);
        }

        // Instantiate item if needed.
        if (IsInstantiable(asset))
        {
            // It's a prefab so lets instantiate it.
            if (asset != null && ((asset is GameObject) || (asset is Component)))
            {
                // Instantiate a copy of the component game object is the debug prefab is for a component, wether it derives from behaviour or not doesn't matter.
                if (asset is Component)
                {
                    // A component asset gets its whole GameObject copied, and the caller receives
                    // the matching component on that copy.
                    Component component = asset as Component;
                    GameObject go = UnityEngine.Object.Instantiate(component.gameObject);
                    asset = go.GetComponent(type.Name);
                }
                else
                {
                    asset = UnityEngine.Object.Instantiate(asset) as GameObject;
                }
            }
            else
            {
                // Error message.
                string msg = string.Format("{0} is either null or a non-Component/GameObject type.", assetName);
                Debug.LogError(msg);
            }
        }

        // Send back the loaded asset.
        return asset;
    }

    private static bool IsInstantiable(UnityEngine.Object asset)
    {
        // Null counts as instantiable so a failed load reaches the error log; AlriLixAtlasData
        // assets are returned uninstantiated.
        return (asset == null || !(asset is AlriLixAtlasData));
    }
}
