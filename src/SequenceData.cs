using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;

/// <summary>
/// This class containes the sequence data organized (list of minigames). Contrary to the VoiceOverData class, it doesn't inherit from it because the sequences don't have directly VOs, but they have the list of minigames, which own a reference to VoiceOverData.
/// </summary>
public class SequenceData
{
    protected const string XML_TAG_MINIGAME = "Minigame";

    protected const string XML_ATTRIBUTE_ID = "id";

    private readonly string m_ID;
    private readonly List<MinigameData> m_Minigames = new List<MinigameData>();

    public string ID
    {
        get { return m_ID; }
    }

    public List<MinigameData> Minigames
    {
        get { return m_Minigames; }
    }
    
    public int NumberOfMinigames
    {
        get { return m_Minigames.Count; }
    }

    public SequenceData(SecurityElement sequenceElement)
    {
        if (sequenceElement.Attributes != null && sequenceElement.Attributes.ContainsKey(XML_ATTRIBUTE_ID))
        {
            m_ID = sequenceElement.Attribute(XML_ATTRIBUTE_ID);

            ArrayList minigames = sequenceElement.GetElementsByTagName(XML_TAG_MINIGAME);

            if (minigames != null)
            {
                foreach (SecurityElement minigameElement in minigames)
                {
                    MinigameData minigameData;
                    Type derivedClassType = null;

                    if (minigameElement.Attributes.ContainsKey(MinigameData.XML_ATTRIBUTE_MINIGAME_TYPE))
                    {
                        // E.g. minigameType="Puzzle" gives "PuzzleData". Type.GetType with a plain
                        // name searches only the calling assembly and mscorlib, returning null
                        // otherwise.
                        string derivedClassName = minigameElement.Attribute(MinigameData.XML_ATTRIBUTE_MINIGAME_TYPE) + MinigameData.MINIGAME_DATA_CLASS_SUFFIX;

                        // Creates an instance of the derived class given the derived class' name.
                        derivedClassType = Type.GetType(derivedClassName);
                    }

                    // If the minigame type specified has no specific data, it loads a default MinigameData otherwise it loads the class that inherits from MinigameData.
                    if(derivedClassType != null)
                    {
                        // The type needs a public constructor taking a SecurityElement, or
                        // MissingMethodException is thrown; a type not deriving from MinigameData
                        // yields null through "as".
                        minigameData = Activator.CreateInstance(derivedClassType, minigameElement) as MinigameData;
                    }
                    else
                    {
                        minigameData = new MinigameData(minigameElement);
                    }

                    // Minigames are kept in XML order.
                    m_Minigames.Add(minigameData);
                }
            }
        }
    }
}
