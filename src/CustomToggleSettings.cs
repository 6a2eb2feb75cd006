using UnityEngine;

/// <summary>
/// Override class to include the music and SFX settings should match.
/// </summary>
public class CustomToggleSettings : ToggleSetting
{
    /// <summary>
    /// Toggle Status on button click. Override to synchronize music and SFX.
    /// </summary>
    protected override void ToggleStatus()
    {
        // The saved flags are read back from AudioManager after the base toggle runs, so they
        // record the state it left.
        base.ToggleStatus();
        SaveManager.Instance.IsMusicOn = !AudioManager.Instance.IsMusicMuted;
        SaveManager.Instance.IsSFXOn = !AudioManager.Instance.IsSFXMuted;
        UpdateButton();
    }

    /// <summary>
    /// override to use both music and SFX.
    /// </summary>
    /// <returns>returns true if neither Music or SFX are muted.</returns>
    protected override bool IsEnabled()
    {
        // One muted channel is enough to show the toggle as off.
        return !AudioManager.Instance.IsMusicMuted && !AudioManager.Instance.IsSFXMuted;

    }
}
