/// <summary>
/// Framework-wide constants.
/// </summary>
public static class Constants
{
    /// <summary>
    /// The payoff jingle, under the music folder that AudioManager.PlayMusic(path, volume) loads from.
    /// </summary>
    public const string PAYOFF_JINGLE_SFX_PATH = "SDD_Jingle_Payoff";
}
