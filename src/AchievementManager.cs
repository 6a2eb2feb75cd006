using System.Collections;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// The achievements of src/Resources/XML/Achievements.xml, by group: each minigame has its generic rewards
/// (group "{Minigame}", e.g. "PopStar") and the uber rewards of its own character (group "{Minigame}_Uber").
/// Each achievement keeps its completed and locked state in the save (Achievement). A minigame played with its
/// own character gives its uber rewards first, then its generic ones; with another character, the generic ones.
/// A minigame whose uber rewards are all completed has its super power.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    public const string XML_PATH = "XML/Achievements";

    protected const string XML_TAG_GROUP = "Group";
    protected const string XML_TAG_ACHIEVEMENT = "Achievement";
    protected const string XML_ATTRIBUTE_NAME = "name";
    protected const string UBER_GROUP_SUFFIX = "_Uber";

    /// <summary>Whether the achievements' save keys are stored encrypted.</summary>
    public static bool m_UseEncryptionSaving = false;

    private readonly Dictionary<string, SortedDictionary<string, Achievement>> m_Groups = new Dictionary<string, SortedDictionary<string, Achievement>>();

    //----------------------------------------------------------------------------------

    protected override void Initialize()
    {
        TextAsset xmlFile = Resources.Load(XML_PATH) as TextAsset;
        if (xmlFile == null)
        {
            Debug.LogError("AchievementManager: the achievements XML " + XML_PATH + " doesn't exist.");
            return;
        }

        SecurityParser parser = new SecurityParser();
        parser.LoadXml(xmlFile.text);

        foreach (SecurityElement groupElement in parser.ToXml().GetElementsByTagName(XML_TAG_GROUP))
        {
            SortedDictionary<string, Achievement> group = new SortedDictionary<string, Achievement>();
            foreach (SecurityElement achievementElement in groupElement.GetElementsByTagName(XML_TAG_ACHIEVEMENT))
            {
                CustomAchievement achievement = new CustomAchievement(achievementElement);
                group[achievement.Name] = achievement;
            }
            m_Groups[groupElement.Attribute(XML_ATTRIBUTE_NAME)] = group;
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>The achievements of a group, in name order; null for an unknown group.</summary>
    public SortedDictionary<string, Achievement> GetAchievements(string groupName)
    {
        SortedDictionary<string, Achievement> group;
        return m_Groups.TryGetValue(groupName, out group) ? group : null;
    }

    /// <summary>The reward the minigame gives next to the character; null when none is left (a trophy).</summary>
    public CustomAchievement FindNextIncompleteAchievement(GameEnums.eMinigames minigame, GameEnums.eCharacters character)
    {
        CustomAchievement achievement = null;
        if (IsOwnCharacter(minigame, character))
        {
            achievement = FindNextIncomplete(UberGroupName(minigame));
        }
        return achievement != null ? achievement : FindNextIncomplete(GenericGroupName(minigame));
    }

    /// <summary>The achievement of the minigame that rewards this rack item; null when the item is no reward.</summary>
    public CustomAchievement FindAchievementWithReward(GameEnums.eMinigames minigame, GameEnums.eBodyPart bodyPart, int itemNumber)
    {
        foreach (CustomAchievement achievement in GroupAchievements(GenericGroupName(minigame), UberGroupName(minigame)))
        {
            if (achievement.BodyPart == bodyPart && achievement.ItemNumber == itemNumber)
            {
                return achievement;
            }
        }
        return null;
    }

    /// <summary>Called when an achievement is completed (or reset): the achievements it unlocks follow it.</summary>
    public void UnlockAchievement(string name, bool completed)
    {
        foreach (CustomAchievement achievement in AllAchievements())
        {
            if (achievement.UnlockedBy == name)
            {
                achievement.IsLocked = !completed;
            }
        }
    }

    public bool IsGenericLeftForMinigame(GameEnums.eMinigames minigame)
    {
        return FindNextIncomplete(GenericGroupName(minigame)) != null;
    }

    public bool IsUberLeftForCharacter(GameEnums.eCharacters character)
    {
        return FindNextIncomplete(UberGroupName(GameConstants.CHARACTERS_TO_MINIGAME[character])) != null;
    }

    /// <summary>Whether every uber reward of the minigame is completed.</summary>
    public bool HasSuperPower(GameEnums.eMinigames minigame)
    {
        SortedDictionary<string, Achievement> ubers = GetAchievements(UberGroupName(minigame));
        return ubers != null && ubers.Count > 0 && FindNextIncomplete(UberGroupName(minigame), true) == null;
    }

    /// <summary>Sets every achievement back to incomplete, and locked if another unlocks it.</summary>
    public void ResetAchievements()
    {
        foreach (CustomAchievement achievement in AllAchievements())
        {
            achievement.Reset();
            achievement.IsLocked = !string.IsNullOrEmpty(achievement.UnlockedBy);
        }
    }

    //----------------------------------------------------------------------------------

    private static bool IsOwnCharacter(GameEnums.eMinigames minigame, GameEnums.eCharacters character)
    {
        return GameConstants.MINIGAME_TO_CHARACTERS[minigame] == character;
    }

    private static string GenericGroupName(GameEnums.eMinigames minigame)
    {
        return minigame.ToString().EnumToAssetName();
    }

    private static string UberGroupName(GameEnums.eMinigames minigame)
    {
        return GenericGroupName(minigame) + UBER_GROUP_SUFFIX;
    }

    // The first incomplete achievement of the group, in name order; a locked one is not available yet.
    private CustomAchievement FindNextIncomplete(string groupName, bool includeLocked = false)
    {
        foreach (CustomAchievement achievement in GroupAchievements(groupName))
        {
            if (!achievement.IsCompleted && (includeLocked || !achievement.IsLocked))
            {
                return achievement;
            }
        }
        return null;
    }

    private IEnumerable<CustomAchievement> GroupAchievements(params string[] groupNames)
    {
        foreach (string groupName in groupNames)
        {
            SortedDictionary<string, Achievement> group = GetAchievements(groupName);
            if (group != null)
            {
                foreach (Achievement achievement in group.Values)
                {
                    yield return (CustomAchievement)achievement;
                }
            }
        }
    }

    private IEnumerable<CustomAchievement> AllAchievements()
    {
        foreach (string groupName in new List<string>(m_Groups.Keys))
        {
            foreach (CustomAchievement achievement in GroupAchievements(groupName))
            {
                yield return achievement;
            }
        }
    }
}
