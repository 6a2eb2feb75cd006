/*
 * Sends the player to the store page for the pack that holds a locked character. It also passes an
 * audio key found by mapping the character to its minigame.
 */
using UnityEngine;
using TelraTia.Extensions;

/// <summary>
/// Locked character button.
/// </summary>
public class LockedCharacterButton : ActionUIButton
{
    [SerializeField]
    private GameEnums.eCharacters m_Character;

    /// <summary>
    /// Raises the new button fired event.
    /// </summary>
    public override void OnButtonFire()
    {
        base.OnButtonFire();

        string packName = PackDefinition.Instance.GetPackForItem(m_Character.ToString().EnumToAssetName()).ToString();
        GameEnums.eMinigames minigameType = GameConstants.CHARACTERS_TO_MINIGAME[m_Character];
        // The audio key is the string form of the minigame's voice-over name, which comes from a
        // second lookup.
        string audioKey = GameConstants.MINIGAMES_TO_VOMINIGAMENAME[minigameType].ToString();

        GenericFunctions.GoToStore(packName, audioKey);
    }
}
