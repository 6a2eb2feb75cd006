using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// An achievement of the game: its reward is a rack item of a minigame (body part and item number), generic or
/// special (uber). Read from the achievement element's type (GENERIC, SPECIAL), bodyPart (HAIR, DRESS, SHOES)
/// and item attributes.
/// </summary>
public class CustomAchievement : Achievement
{
    protected const string BODY_PART_ATTRIBUTE = "bodyPart";
    protected const string ITEM_NUMBER_ATTRIBUTE = "item";

    // The VO name of each body part.
    private static readonly Dictionary<GameEnums.eBodyPart, GameEnums.eVOBodyPartNames> BODY_PART_VO_NAMES = new Dictionary<GameEnums.eBodyPart, GameEnums.eVOBodyPartNames>
    {
        { GameEnums.eBodyPart.HAIR, GameEnums.eVOBodyPartNames.HAIRSTYLE },
        { GameEnums.eBodyPart.DRESS, GameEnums.eVOBodyPartNames.DRESS },
        { GameEnums.eBodyPart.SHOES, GameEnums.eVOBodyPartNames.SHOES }
    };

    protected GameEnums.eVORewardTypes m_RewardType;
    protected GameEnums.eBodyPart m_BodyPart;
    protected int m_ItemNumber;

    //----------------------------------------------------------------------------------

    public CustomAchievement(SecurityElement achievementElement) : base(achievementElement)
    {
    }

    //----------------------------------------------------------------------------------

    public bool IsUber
    {
        get { return m_RewardType == GameEnums.eVORewardTypes.SPECIAL; }
    }

    public GameEnums.eVORewardTypes RewardType
    {
        get { return m_RewardType; }
    }

    public GameEnums.eVOBodyPartNames RewardBodyPart
    {
        get { return BODY_PART_VO_NAMES[m_BodyPart]; }
    }

    /// <summary>The body part of the rack item rewarded.</summary>
    public GameEnums.eBodyPart BodyPart
    {
        get { return m_BodyPart; }
    }

    /// <summary>The number of the rack item rewarded.</summary>
    public int ItemNumber
    {
        get { return m_ItemNumber; }
    }

    //----------------------------------------------------------------------------------

    protected override void LoadAchievementAttributes(SecurityElement achievementElement)
    {
        base.LoadAchievementAttributes(achievementElement);

        m_RewardType = (GameEnums.eVORewardTypes)Enum.Parse(typeof(GameEnums.eVORewardTypes), achievementElement.Attribute(TYPE_GENERIC_ATTRIBUTE));
        m_BodyPart = (GameEnums.eBodyPart)Enum.Parse(typeof(GameEnums.eBodyPart), achievementElement.Attribute(BODY_PART_ATTRIBUTE));
        m_ItemNumber = int.Parse(achievementElement.Attribute(ITEM_NUMBER_ATTRIBUTE));
    }
}
