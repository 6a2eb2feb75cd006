using System.Collections.Generic;

/// <summary>
/// A pack of the store (Resources/XML/Packs): its name, which is also the store's product name and what
/// ToString gives, whether it is free, and the asset names of the items it holds.
/// </summary>
public class PackDefinitionData
{
    private readonly string m_Name;
    private readonly bool m_IsFree;
    private readonly List<string> m_Items;

    //----------------------------------------------------------------------------------

    public PackDefinitionData(string name, bool isFree, List<string> items)
    {
        m_Name = name;
        m_IsFree = isFree;
        m_Items = items;
    }

    public bool IsFree
    {
        get { return m_IsFree; }
    }

    public List<string> Items
    {
        get { return m_Items; }
    }

    public override string ToString()
    {
        return m_Name;
    }
}
