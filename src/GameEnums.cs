using UnityEngine;

public static class GameEnums
{
    /// <summary>
    /// e body parts.
    /// </summary>
    public enum eBodyPart
    {
        HAIR,
        DRESS,
        SHOES
    }

    /// <summary>
    /// e VO body part names.
    /// </summary>
    public enum eVOBodyPartNames
    {
        /// <summary>
        /// These values match eBodyPart one for one (0, 1, 2), so an integer cast lines up only
        /// while both lists keep this order.
        /// </summary>
        HAIRSTYLE,
        DRESS,
        SHOES
    }

    /// <summary>
    /// e characters.
    /// </summary>
    public enum eCharacters
    {
        CHERRY,
        SSC,
        ORANGE,
        LEMON,
        RASPBERRY,
        BLUE,
        PLUM
    }

    /// <summary>
    /// e VO character names.
    /// </summary>
    public enum eVOCharacterNames
    {
        /// <summary>
        /// Members and order differ from eCharacters, so convert between the two by name, never by
        /// integer value.
        /// </summary>
        UNLOCK_ALL,
        LEMON,
        CHERRY,
        BLUEBERRY,
        RASPBERRY,
        ORANGE,
        STRAWBERRY,
        PLUM
    }

    /// <summary>
    /// e VO reward types.
    /// </summary>
    public enum eVORewardTypes
    {
        GENERIC,
        SPECIAL,
        MEDAL
    }

    /// <summary>
    /// e minigames.
    /// </summary>
    public enum eMinigames
    {
        SPOOKY,
        EXPLORER,
        SURFING,
        HERO,
        PRINCESS,
        POP_STAR,
        CHEF
    }
    

    /// <summary>
    /// e VO minigame names.
    /// </summary>
    public enum eVOMinigameNames
    {
        /// <summary>
        /// The order differs from eMinigames, so map by name rather than by casting the integer.
        /// </summary>
        SURFER,
        SPOOKY,
        CHEF,
        PRINCESS,
        HERO,
        POPSTAR,
        EXPLORER
    }
}
