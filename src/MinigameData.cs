using System.Security;
using System.Security.Permissions;

/// <summary>
/// Class used to retrieve specific minigame variables from the main "Minigame" tag (on the XML), but unlike the VoiceOverData, this one is not reusable (it's specific to minigames because they contain more parameters to be loaded, in the future there might be a MinigameData which inherits from this class).
/// </summary>
public class MinigameData : VoiceOverData
{
    // XML tags strings.
    public const string MINIGAME_DATA_CLASS_SUFFIX = "Data";
    public const string XML_ATTRIBUTE_MINIGAME_TYPE = "minigameType";
    public const string XML_ATTRIBUTE_ITEM = "item";
    
    protected const string XML_ATTRIBUTE_INDEX = "index";
    protected const string XML_ATTRIBUTE_POPUP = "isPopup";
    
    protected readonly int m_Index;
    protected readonly string m_MinigameType;
    protected readonly bool m_IsPopup;
    protected readonly string m_Item;

    public int Index
    {
        get{ return m_Index; }
    }

    public string MinigameType
    {
        get { return m_MinigameType; }
    }

    public bool IsPopup
    {
        get
        {
            return m_IsPopup;
        }
    }

    public string Item
    {
        get
        {
            return m_Item;
        }
    }

    /// <summary>
    /// The base receives the "VoiceOvers" child, or null when there is none, which leaves all VO
    /// collections empty.
    /// </summary>
    public MinigameData(SecurityElement minigameElement):base(minigameElement.SearchForChildByTag(XML_TAG_VO_ALL))
    {
        // Without an index attribute, Index is 0, type and item are null and IsPopup is false.
        if (minigameElement.Attributes != null && minigameElement.Attributes.ContainsKey(XML_ATTRIBUTE_INDEX))
        {
            // A non-numeric index throws FormatException.
            m_Index = int.Parse(minigameElement.Attribute(XML_ATTRIBUTE_INDEX));
            m_MinigameType = minigameElement.Attribute(XML_ATTRIBUTE_MINIGAME_TYPE);
            m_Item = minigameElement.Attribute(XML_ATTRIBUTE_ITEM);
            // When index is present, isPopup is required: a missing value throws
            // ArgumentNullException and anything but true/false throws FormatException.
            m_IsPopup = bool.Parse(minigameElement.Attribute(XML_ATTRIBUTE_POPUP));
        }
    }
}
