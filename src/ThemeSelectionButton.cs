using UnityEngine;

/// <summary>
/// A UI button for handling theme selection.
/// </summary>
public class ThemeSelectionButton : UIButton
{
    [SerializeField] protected LockableTheme m_LockableTheme = null;

    #region Member Properties
    /// <summary>
    /// Returns the minigame that the button should load.
    /// </summary>
    public GameEnums.eMinigames MinigameType
    {
        // Throws if no LockableTheme is assigned, since the field defaults to null.
        get { return m_LockableTheme.MinigameType; }
    }
    #endregion
}
