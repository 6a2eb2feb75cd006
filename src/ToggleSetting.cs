/// <summary>
/// The sound setting's button: each fire mutes or unmutes the music and the SFX together. It shows its up
/// sprite while the setting is on and its down sprite while it is off.
/// </summary>
public class ToggleSetting : UIButton
{
    protected override void Start()
    {
        base.Start();

        UpdateButton();
    }

    public override void OnButtonFire()
    {
        base.OnButtonFire();

        ToggleStatus();
    }

    //----------------------------------------------------------------------------------

    protected virtual void ToggleStatus()
    {
        bool mute = IsEnabled();
        AudioManager.Instance.IsMusicMuted = mute;
        AudioManager.Instance.IsSFXMuted = mute;
        UpdateButton();
    }

    /// <summary>Whether the setting is on.</summary>
    protected virtual bool IsEnabled()
    {
        return !AudioManager.Instance.IsMusicMuted;
    }

    protected void UpdateButton()
    {
        SwitchSprite(IsEnabled() ? m_ButtonUpSpriteName : m_ButtonDownSpriteName);
    }
}
