/*
 * Parses a VoiceOvers element into four collections of VOController.sVOInfo lists: intro and outro
 * groups kept as lists, custom and prompt groups keyed by their key attribute. Each group holds
 * the VoiceOver children that carry a path, and groups with none are dropped, so every stored list
 * is non-empty and callers can pick a random entry. A null element leaves all four collections
 * empty. Prompt groups may also stamp a shared prompt time onto their entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Security.Permissions;

/// <summary>
/// Class used to retrieve VOs (from the main "VoiceOvers" tag on the XML, it should be reusable in other sections).
/// </summary>
public class VoiceOverData
{
    // XML tags strings.
    protected const string XML_TAG_VO = "VoiceOver";
    /// <summary>
    /// Subclasses look up this child of their own element and pass it to the constructor here.
    /// </summary>
    protected const string XML_TAG_VO_ALL = "VoiceOvers";
    protected const string XML_TAG_VO_INTRO = "IntroVoiceOver";
    protected const string XML_TAG_VO_OUTRO = "OutroVoiceOver";
    protected const string XML_TAG_VO_CUSTOM = "CustomVoiceOver";
    protected const string XML_TAG_VO_PROMPT = "PromptVoiceOver";
    
    protected const string XML_ATTRIBUTE_VO_KEY = "key";
    protected const string XML_ATTRIBUTE_VO_PATH = "path";
    protected const string XML_ATTRIBUTE_VO_QUEUED = "queued";
    protected const string XML_ATTRIBUTE_VO_FORCED = "forced";
    protected const string XML_ATTRIBUTE_VO_ANIMATION_NAME = "animationName";
    protected const string XML_ATTRIBUTE_VO_PROMPT_TIME = "promptTime";

    /// <summary>
    /// The outer list has one entry per intro or outro element; MinigameView and OutroController
    /// play one random entry from each inner list.
    /// </summary>
    protected readonly List<List<VOController.sVOInfo>> m_IntroVOs = new List<List<VOController.sVOInfo>>();
    protected readonly List<List<VOController.sVOInfo>> m_OutroVOs = new List<List<VOController.sVOInfo>>();
    /// <summary>
    /// Keyed by the key attribute; MinigameView looks prompts up by m_PromptVOKey and custom VOs by
    /// the key passed to PlayCustomVO.
    /// </summary>
    protected readonly Dictionary<string, List<VOController.sVOInfo>> m_PromptVOs = new Dictionary<string, List<VOController.sVOInfo>>();
    protected readonly Dictionary<string, List<VOController.sVOInfo>> m_CustomVOs = new Dictionary<string, List<VOController.sVOInfo>>();

    public List<List<VOController.sVOInfo>> IntroVOs
    {
        get { return m_IntroVOs; }
    }

    public List<List<VOController.sVOInfo>> OutroVOs
    {
        get { return m_OutroVOs; }
    }

    public Dictionary<string, List<VOController.sVOInfo>> PromptVOs
    {
        get { return m_PromptVOs; }
    }

    public Dictionary<string, List<VOController.sVOInfo>> CustomVOs
    {
        get { return m_CustomVOs; }
    }

    public VoiceOverData(SecurityElement voiceOverElement)
    {
        LoadVoiceOvers(voiceOverElement);
    }

    protected void LoadVoiceOvers(SecurityElement voiceOverElement)
    {
        if (voiceOverElement != null)
        {
            ArrayList introVoiceOvers = voiceOverElement.GetElementsByTagName(XML_TAG_VO_INTRO);
            if (introVoiceOvers != null)
            {
                LoadSpecificVoiceOvers(introVoiceOvers, m_IntroVOs);
            }

            ArrayList outroVoiceOvers = voiceOverElement.GetElementsByTagName(XML_TAG_VO_OUTRO);
            if (outroVoiceOvers != null)
            {
                LoadSpecificVoiceOvers(outroVoiceOvers, m_OutroVOs);
            }

            ArrayList customVoiceOvers = voiceOverElement.GetElementsByTagName(XML_TAG_VO_CUSTOM);
            if (customVoiceOvers != null)
            {
                // Custom VOs ignore promptTime; only the prompt load passes isPromptVO true.
                LoadSpecificVoiceOvers(customVoiceOvers, m_CustomVOs, false);
            }

            ArrayList promptVoiceOvers = voiceOverElement.GetElementsByTagName(XML_TAG_VO_PROMPT);
            if (promptVoiceOvers != null)
            {
                LoadSpecificVoiceOvers(promptVoiceOvers, m_PromptVOs, true);
            }
        }
    }

    protected void LoadSpecificVoiceOvers(ArrayList voiceOvers, List<List<VOController.sVOInfo>> voiceOverList)
    {
        foreach (SecurityElement voiceOver in voiceOvers)
        {
            List<VOController.sVOInfo> voiceOverArray = LoadVoiceOver(voiceOver);

            if (voiceOverArray.Count > 0)
            {
                voiceOverList.Add(voiceOverArray);
            }
        }
    }

    protected void LoadSpecificVoiceOvers(ArrayList voiceOvers, Dictionary<string, List<VOController.sVOInfo>> voiceOverDictionary, bool isPromptVO = false)
    {
        foreach (SecurityElement voiceOver in voiceOvers)
        {
            // Elements without a key attribute are skipped entirely.
            if (voiceOver.Attributes != null && voiceOver.Attributes.Contains(XML_ATTRIBUTE_VO_KEY))
            {
                string key = voiceOver.Attribute(XML_ATTRIBUTE_VO_KEY);

                float promptTime = 0f;
                if (voiceOver.Attributes.Contains(XML_ATTRIBUTE_VO_PROMPT_TIME))
                {
                    // Invariant culture makes "2.5" parse as 2.5 on any device locale; text that
                    // fails to parse leaves promptTime 0, which applies no override.
                    float.TryParse(voiceOver.Attribute(XML_ATTRIBUTE_VO_PROMPT_TIME), NumberStyles.Float, CultureInfo.InvariantCulture, out promptTime);
                }

                List<VOController.sVOInfo> voiceOverArray = LoadVoiceOver(voiceOver);

                if (voiceOverArray.Count > 0)
                {
                    if (isPromptVO && promptTime > 0f)
                    {
                        // Copying each element out, setting m_PromptTime and writing it back keeps
                        // the change in the list even if sVOInfo is a value type.
                        for (int i = 0; i < voiceOverArray.Count; i++)
                        {
                            VOController.sVOInfo voInfo = voiceOverArray[i];
                            voInfo.m_PromptTime = promptTime;
                            voiceOverArray[i] = voInfo;
                        }
                    }

                    // Dictionary.Add throws on a repeated key, so two groups with the same key
                    // stop the load.
                    voiceOverDictionary.Add(key, voiceOverArray);
                }
            }
        }
    }
    
    protected List<VOController.sVOInfo> LoadVoiceOver(SecurityElement voiceOverParent)
    {
        List<VOController.sVOInfo> voiceOverArray = new List<VOController.sVOInfo>();
        ArrayList voiceOvers = voiceOverParent.GetElementsByTagName(XML_TAG_VO);

        foreach (SecurityElement voiceOver in voiceOvers)
        {
            if (voiceOver.Attributes != null && voiceOver.Attributes.Contains(XML_ATTRIBUTE_VO_PATH))
            {
                string path = voiceOver.Attribute(XML_ATTRIBUTE_VO_PATH);
                // SecurityElement.Attribute returns null for a missing attribute, which the
                // IsNullOrEmpty checks below treat as unset.
                string queued = voiceOver.Attribute(XML_ATTRIBUTE_VO_QUEUED);
                string forced = voiceOver.Attribute(XML_ATTRIBUTE_VO_FORCED);
                // The animation name stays empty unless the attribute is present.
                string animationName = string.Empty;

                if(voiceOver.Attributes.ContainsKey(XML_ATTRIBUTE_VO_ANIMATION_NAME))
                {
                    animationName = voiceOver.Attribute(XML_ATTRIBUTE_VO_ANIMATION_NAME);
                }

                // A missing queued means true, but bool.TryParse sets its output to false on
                // failure, so a value like "yes" yields false rather than the default.
                bool isQueued = true;
                if (!string.IsNullOrEmpty(queued))
                {
                    bool.TryParse(queued, out isQueued);
                }

                // forced defaults to false, and unparsable text also gives false.
                bool isForced = false;
                if (!string.IsNullOrEmpty(forced))
                {
                    bool.TryParse(forced, out isForced);
                }

                VOController.sVOInfo voInfo = new VOController.sVOInfo(path, isQueued, isForced);
                voInfo.m_AnimationName = animationName;
                voiceOverArray.Add(voInfo);
            }
        }

        return voiceOverArray;
    }
}
