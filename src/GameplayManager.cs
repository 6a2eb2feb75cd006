using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using UnityEngine;

using Mono.Xml;

/// <summary>
/// This class is intended to load the global data for the app (Scene data, Sequence data and Minigame data),
/// and it serves as an accessor of this data through the app life cycle.
/// </summary>
public class GameplayManager
{
    // Necessary for XML loading.
    public const string XML_PATH = "XML/";
    public const string XML_FILENAME_SCENES = "Scenes";
    public const string XML_TAG_SCENE = "Scene";

    /// <summary>
    /// Singleton instantiation.
    /// </summary>
    protected static GameplayManager m_Instance;

    /// <summary>
    /// Singleton instance (to be used by external classes).
    /// </summary>
    public static GameplayManager Instance
    {
        get {
            // Created on first access, and the constructor loads the scenes XML, so the first read
            // of Instance does the resource load.
            if (m_Instance == null)
            {
                m_Instance = new GameplayManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Dictionary containing all the scenes' data.
    /// </summary>
    protected readonly Dictionary<string, SceneData> m_Scenes = new Dictionary<string, SceneData>();

    /// <summary>
    /// Accessor to the Scenes dictionary.
    /// </summary>
    public Dictionary<string, SceneData> Scenes {
        get { return m_Scenes; }
    }

    /// <summary>
    /// Returns a list with the current scene names.
    /// </summary>
    public List<string> SceneNames {
        // Builds a new list on each call; changing it does not change the dictionary.
        get { return m_Scenes.Keys.ToList(); }
    }

    /// <summary>
    /// Base constructor, starts the XML loading.
    /// </summary>
    public GameplayManager()
    {
        LoadXML(XML_FILENAME_SCENES);
    }

    /// <summary>
    /// Loads the XML with the specified filename (for the case that we make a hotfix with a patch XML with some fixes).
    /// </summary>
    /// <param name="filename">The name of the file to be loaded (same name as in the Resources folder, but without extension).</param>
    /// <param name="specificScene">Useful in case that only wants to load one specific scene.</param>
    public void LoadXML(string filename, string specificScene = "")
    {
        // Resources paths take no extension, e.g. "XML/" + "Scenes" loads "XML/Scenes".
        TextAsset xmlFile = Resources.Load(XML_PATH + filename) as TextAsset;

        // Nothing found in resource, just return doing nothing.
        if (xmlFile == null)
        {
            // A missing file leaves the scenes already loaded untouched.
            Debug.LogError("XMLLoader, LoadXML: The path: XML/" + filename + " for the XML doesn't exist.");
            return;
        }

        // We have a file, proceed with the parse.
        var parser = new SecurityParser();
        parser.LoadXml(xmlFile.text);
        SecurityElement root = parser.ToXml();
        // Returning null here means no scenes are added.
        ArrayList scenes = root.GetElementsByTagName(XML_TAG_SCENE);

        if (scenes != null)
        {
            foreach (SecurityElement sceneElement in scenes)
            {
                // With specificScene set, only an element whose name attribute equals it exactly
                // (case-sensitive) is loaded; elements without a name are skipped.
                if (string.IsNullOrEmpty(specificScene) || (sceneElement.Attributes != null && sceneElement.Attributes.ContainsKey(SceneData.XML_ATTRIBUTE_NAME) && sceneElement.Attribute(SceneData.XML_ATTRIBUTE_NAME).Equals(specificScene)))
                {
                    // An element without a name attribute gets a null Name, and the dictionary
                    // rejects a null key with ArgumentNullException.
                    SceneData sceneData = new SceneData(sceneElement);
                    // Reloading replaces entries by name, so a patch file overrides matching
                    // scenes and keeps the rest; within one file the last duplicate wins.
                    if (m_Scenes.ContainsKey(sceneData.Name))
                    {
                        m_Scenes[sceneData.Name] = sceneData;
                    }
                    else
                    {
                        m_Scenes.Add(sceneData.Name, sceneData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overriden method to print the debug values.
    /// </summary>
    /// <returns>A debug string to improve the debugging of this base class.</returns>
    public override string ToString()
    {
        string scenes = "\n";
        foreach (SceneData data in m_Scenes.Values)
        {
            scenes += data.ToString() + "\n";
        }

        return string.Format("[GameplayManager: scenes={0}]", scenes);
    }

    /// <summary>
    /// Returns the SceneData based on the target scene name.
    /// </summary>
    /// <param name="sceneName">The name of the scene we want to retrieve data from.</param>
    /// <returns>A SceneData instance of the specified scene name, null otherwise.</returns>
    public SceneData GetSceneData(string sceneName)
    {
        // Null, empty or unknown names log a warning and return null.
        if (!string.IsNullOrEmpty(sceneName) && Scenes.Count > 0 && Scenes.ContainsKey(sceneName))
        {
            return Scenes[sceneName];
        }

        Debug.LogWarning(sceneName + " scene not found!");
        return null;
    }

    /// <summary>
    /// Returns the sequence data based on the target scene name and sequence ID.
    /// </summary>
    /// <param name="sceneName">The name of the scene we want to retrieve a sequence from.</param>
    /// <param name="sequenceID">The name of the sequence we want to retrieve from the scene.</param>
    /// <returns>A SequenceData instance of the specified scene name and sequence ID, null otherwise.</returns>
    public SequenceData GetSequenceData(string sceneName, string sequenceID)
    {
        SceneData sceneData = GetSceneData(sceneName);
        // A missing scene logs its own warning first, so a missing sequence can produce two
        // warnings.
        if (!string.IsNullOrEmpty(sequenceID) && sceneData != null && sceneData.Sequences.Count > 0 && sceneData.Sequences.ContainsKey(sequenceID))
        {
            return sceneData.Sequences[sequenceID];
        }

        Debug.LogWarning(sceneName + ", " + sequenceID + " sequence not found!");
        return null;
    }

    /// <summary>
    /// Returns a list of MinigameData which corresponds to the scene name, sequence ID and minigame index specified.
    /// </summary>
    /// <param name="sceneName">The name of the scene we want to retrieve a minigame from.</param>
    /// <param name="sequenceID">The sequence ID we want to retrieve a minigame from.</param>
    /// <param name="minigameIndex">The minigame index we want to retrieve inside the specified sequence and scene name.</param>
    /// <returns>A list of MinigameData instances of the specified scene, sequence ID and minigame index.</returns>
    public List<MinigameData> GetMinigameData(string sceneName, string sequenceID, int minigameIndex)
    {
        // Never returns null; several minigames may share one index and all of them are returned
        // in list order.
        SequenceData sequenceData = GetSequenceData(sceneName, sequenceID);
        List<MinigameData> result = new List<MinigameData>();

        if (sequenceData == null)
        {
            return result;
        }

        foreach (MinigameData data in sequenceData.Minigames){
            if (data.Index == minigameIndex)
            {
                result.Add(data);
            }
        }

        return result;
    }
}
