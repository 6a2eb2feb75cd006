using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// The store's packs, read from Resources/XML/Packs by Initialize: which items (asset names of characters and
/// minigames) each pack holds and which packs are free. An item's pack is the first pack of the file that
/// holds it.
/// </summary>
public class PackDefinition : Singleton<PackDefinition>
{
    private const string PACKS_PATH = "XML/Packs";

    private readonly List<PackDefinitionData> m_Packs = new List<PackDefinitionData>();

    //----------------------------------------------------------------------------------

    /// <summary>Reads the packs file.</summary>
    public new void Initialize()
    {
        m_Packs.Clear();

        TextAsset xmlFile = Resources.Load(PACKS_PATH) as TextAsset;
        if (xmlFile == null)
        {
            Debug.LogError("PackDefinition: the packs file " + PACKS_PATH + " doesn't exist.");
            return;
        }

        SecurityParser parser = new SecurityParser();
        parser.LoadXml(xmlFile.text);

        foreach (SecurityElement packElement in parser.ToXml().GetElementsByTagName("Pack"))
        {
            List<string> items = new List<string>();
            foreach (SecurityElement itemElement in packElement.GetElementsByTagName("Item"))
            {
                items.Add(itemElement.Attribute("name"));
            }
            m_Packs.Add(new PackDefinitionData(packElement.Attribute("name"), packElement.Attribute("free") == "true", items));
        }

        Debug.Log("PackDefinition: " + m_Packs.Count + " packs");
    }

    /// <summary>The asset names of the items the pack holds (none for a pack that doesn't exist).</summary>
    public IEnumerable<string> GetPackItems(string packName)
    {
        PackDefinitionData pack = FindPack(packName);
        return pack != null ? pack.Items : new List<string>();
    }

    /// <summary>The first pack that holds the item; null when none does.</summary>
    public PackDefinitionData GetPackForItem(string itemAssetName)
    {
        foreach (PackDefinitionData pack in m_Packs)
        {
            if (pack.Items.Contains(itemAssetName))
            {
                return pack;
            }
        }
        return null;
    }

    public bool IsPackFree(string packName)
    {
        PackDefinitionData pack = FindPack(packName);
        return pack != null && pack.IsFree;
    }

    //----------------------------------------------------------------------------------

    private PackDefinitionData FindPack(string packName)
    {
        foreach (PackDefinitionData pack in m_Packs)
        {
            if (pack.ToString() == packName)
            {
                return pack;
            }
        }
        return null;
    }
}
