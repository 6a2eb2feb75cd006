/*
 * Builds one scene from its XML element: the base loads VOs from the VoiceOvers child, then this
 * reads the name attribute and creates one SequenceData per Sequence element, keyed by sequence
 * ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;

/// <summary>
/// This class containes the scene data organized. It inherits from "VoiceOverData" in order to be able to retrieve VOs.
/// </summary>
public class SceneData : VoiceOverData
{
    protected const string XML_TAG_SEQUENCE = "Sequence";

    public const string XML_ATTRIBUTE_NAME = "name";

    private readonly string m_Name;
    private readonly Dictionary<string, SequenceData> m_Sequences = new Dictionary<string, SequenceData>();

    public string Name
    {
        get { return m_Name; }
    }

    public Dictionary<string, SequenceData> Sequences
    {
        get { return m_Sequences; }
    }

    public SceneData(SecurityElement sceneElement):base(sceneElement.SearchForChildByTag(XML_TAG_VO_ALL))
    {
        // Without a name attribute the scene keeps a null Name and no sequences.
        if (sceneElement.Attributes != null && sceneElement.Attributes.ContainsKey(XML_ATTRIBUTE_NAME))
        {
            m_Name = sceneElement.Attribute(XML_ATTRIBUTE_NAME);

            ArrayList sequences = sceneElement.GetElementsByTagName(XML_TAG_SEQUENCE);

            if (sequences != null)
            {
                foreach (SecurityElement sequenceElement in sequences)
                {
                    SequenceData sequenceData = new SequenceData(sequenceElement);
                    // Dictionary.Add throws on a duplicate ID, and on a null ID from a sequence
                    // lacking its id attribute.
                    m_Sequences.Add(sequenceData.ID, sequenceData);
                }
            }
        }
    }
}
