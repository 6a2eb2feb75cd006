/*
 * After a finished game, decides whether a locked character shows a dream bubble. DoUpsellMoment
 * adds every character whose asset name is not unlocked to a list. A saved counter then allows the
 * bubble only on some calls. When it is allowed and a locked character exists, a random one shows
 * its thought bubble, and BubbleShown and DreamBubbleCharacter pass that choice to the main menu's
 * VO.
 */
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Extensions;

public class UpsellManager : MonoBehaviour
{
    private const string MAIN_MENU_DREAM_BUBBLE_FREQUENCY_KEY = "MainMenuDreamBubbleFrequency";
    /// <summary>
    /// Fallback used when the configuration has no value for the frequency key.
    /// </summary>
    private const int MAIN_MENU_DREAM_BUBBLE_FREQUENCY_VALUE = 2;
    private const string GAME_LOOPS_COMPLETED = "GameLoopsCompleted";

    private bool m_BubbleShown;
    private GameEnums.eCharacters m_DreamBubbleCharacter;

    [SerializeField]
    protected List<LockableCharacter> m_characters = new List<LockableCharacter>();

    private List<LockableCharacter> m_LockedCharacters = new List<LockableCharacter>();

    public GameEnums.eCharacters DreamBubbleCharacter
    {
        get { return m_DreamBubbleCharacter; }
    }

    public bool BubbleShown
    {
        get { return m_BubbleShown; }
    }

    public void DoUpsellMoment()
    {
        SetLockedCharacterList();   // Create list of all locked characters
        if (CheckDreamBubbleFrequency())
        {
            ChooseRandomLockedCharacter();  // Pick a random character to show dream bubble
        }
    }

    /// <summary>
    /// The list is only filled by DoUpsellMoment, so this returns false until that has run and
    /// found a locked character.
    /// </summary>
    public bool AreCharactersLocked()
    {
        if (m_LockedCharacters != null && m_LockedCharacters.Count >= 1)
        {
            return true;
        }

        return false;
    }

    private void SetLockedCharacterList()
    {
        foreach (var character in m_characters)
        {
            if (
                !LockableItem.IsItemUnlocked(character.Character.ToString().EnumToAssetName()))
            {
                m_LockedCharacters.Add(character);
            }
        }
    }

    private void ChooseRandomLockedCharacter()
    {
        // With no locked characters, no bubble shows and BubbleShown stays false, even though the
        // counter has already been reset.
        if (m_LockedCharacters.Count != 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, m_LockedCharacters.Count);
            m_LockedCharacters[randomIndex].ShowThoughtBubble();
            m_BubbleShown = true;
            m_DreamBubbleCharacter = m_LockedCharacters[randomIndex].Character;
        }
    }

    /// <summary>
    /// With frequency 2, successive calls load 0, 1 and 2: the first two save 1 and 2 and return
    /// false, and the third saves 0 and returns true. The bubble is allowed on every third call;
    /// with frequency 0, it is allowed every time.
    /// </summary>
    private bool CheckDreamBubbleFrequency()
    {
        int frequency = ConfigurationManager.Instance.GetIntValue(MAIN_MENU_DREAM_BUBBLE_FREQUENCY_KEY,
            MAIN_MENU_DREAM_BUBBLE_FREQUENCY_VALUE);
        // The key is registered with AddEncryptedKey before it is loaded or saved.
        SaveManager.Instance.AddEncryptedKey(GAME_LOOPS_COMPLETED);
        int gameLoopsCompleted = SaveManager.Instance.Load(GAME_LOOPS_COMPLETED, 0);

        if (gameLoopsCompleted < frequency)
        {
            gameLoopsCompleted++;
            SaveManager.Instance.Save(GAME_LOOPS_COMPLETED, gameLoopsCompleted);
            return false;
        }
        else
        {
            SaveManager.Instance.Save(GAME_LOOPS_COMPLETED, 0);
            return true;
        }
    }
}
