using UnityEngine;

/// <summary>
/// A button that each fire turns on or off; it shows its down sprite while it is on.
/// </summary>
public class UIToggleButton : UIButton
{
    [SerializeField] protected bool m_IsToggled;

    public override void OnButtonFire()
    {
        m_IsToggled = !m_IsToggled;
        SwitchSprite(m_IsToggled ? m_ButtonDownSpriteName : m_ButtonUpSpriteName);

        base.OnButtonFire();
    }

    public override void OnButtonCancel()
    {
        base.OnButtonCancel();
        SwitchSprite(m_IsToggled ? m_ButtonDownSpriteName : m_ButtonUpSpriteName);
    }
}
