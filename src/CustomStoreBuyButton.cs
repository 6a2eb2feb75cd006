using UnityEngine;

/// <summary>
/// Custom store buy button.
/// </summary>
public class CustomStoreBuyButton : StoreBuyButton
{
    // Constants
    protected const string BUY_BUTTON_SPRITE = "GiftBoxOpenBlue";
    protected const string SALE_BUTTON_SPRITE = "GiftBoxOpenRed";
    protected const string BUTTON_PRESSED_SPRITE = "Press";

    // Serialized fields.
    [SerializeField] protected AlriLix m_GiftBoxSprite;

    // In addition to the best tag setup on the base class, this tag is also
    // displayed while not on sale, and hidden otherwise.
    [SerializeField] protected GameObject m_BestValueTag;

    // Member fields.
    private string m_UpButtonSprite;
    /// <summary>
    /// Both sprite names stay null until ToggleSaleTagVisibility first runs, and OnNotify switches
    /// to whatever they hold.
    /// </summary>
    private string m_DownButtonSprite;

    /// <summary>
    /// Toggles the sale tag visibility.
    /// </summary>
    /// <param name="isOnSale">If set to <c>true</c> is on sale.</param>
    protected override void ToggleSaleTagVisibility(bool isOnSale)
    {
        m_UpButtonSprite = isOnSale ? SALE_BUTTON_SPRITE : BUY_BUTTON_SPRITE;
        // The pressed name is the up name plus the suffix, e.g. "GiftBoxOpenRed" gives
        // "GiftBoxOpenRedPress".
        m_DownButtonSprite = m_UpButtonSprite + BUTTON_PRESSED_SPRITE;

        if (m_BestValueTag != null)
        {
            m_BestValueTag.SetActive(!isOnSale);
        }
        m_GiftBoxSprite.SwitchSprite(m_UpButtonSprite);

        base.ToggleSaleTagVisibility(isOnSale);
    }

    /// <summary>
    /// Responds to the notify.
    /// </summary>
    /// <param name="aSubject">A subject.</param>
    /// <param name="aArgs">A arguments.</param>
    public override void OnNotify(ISubject aSubject, object aArgs)
    {
        base.OnNotify(aSubject, aArgs);

        // Fired and down show the pressed sprite, cancel and up the unpressed one; the checks are
        // independent, so the last match wins.
        if (m_Button.IsFired(aSubject, aArgs))
        {
            m_GiftBoxSprite.SwitchSprite(m_DownButtonSprite);
        }
        if (m_Button.IsDown(aSubject, aArgs))
        {
            m_GiftBoxSprite.SwitchSprite(m_DownButtonSprite);        
        }
        if (m_Button.IsCanceled(aSubject, aArgs))
        {
            m_GiftBoxSprite.SwitchSprite(m_UpButtonSprite);
        }
        if (m_Button.IsUp(aSubject, aArgs))
        {
            m_GiftBoxSprite.SwitchSprite(m_UpButtonSprite);
        }
    }
}
