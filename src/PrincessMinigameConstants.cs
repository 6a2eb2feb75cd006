/*
 * Tuning values and configuration keys for the note minigame; configuration reads fall back to
 * these constants.
 */
using UnityEngine;

public class PrincessMinigameConstants : MonoBehaviour
{
    public const int NOTE_WAIT_BEAT_COUNT = 4;
    public const int NOTE_SPECIAL_SPAWN_RATE_DEFAULT = 4;
    /// <summary>
    /// The intro path length is divided by this to give the movement time: a length of 900 gives
    /// 0.5.
    /// </summary>
    public const float NOTE_SPEED_DEFAULT = 1800.0f;

    public const int STAR_POINT = 3;
    public const int NORMAL_NOTE_POINT = 1;
    public const float BEAT_PUNCH_TIME = 0.3f;
    public const float MOVE_TIME_PROGRESS = 1.0f;
    public const float BEAT_PUNCH_VALUE = 0.2f;
    public const int BEATS_PER_BAR_DEFAULT = 4;

    /// <summary>
    /// These key strings must match the configuration entries exactly as written.
    /// </summary>
    public const string CONFIG_POINT_COUNT_KEY = "PrincessMinigameTotalPoints";
    public const string CONFIG_NOTE_WAIT_BEAT_COUNT_KEY = "PrincessMinigameNoteWaiBeatCount";
    public const string CONFIG_STAR_SPAWN_RATE = "PrincessMinigameStarSpawnRate";
    public const string CONFIG_STAR_POINT_COUNT = "PrincessMinigameStarPointCount";
    public const string CONFIG_NORMAL_NOTE_POINT_COUNT = "PrincessMinigameNormalNotePointCount";
    public const string CONFIG_CENTER_WAIT_TIME = "PrincessMinigameNoteWaitTime";

    /// <summary>
    /// Zero x and y with z kept at 1: the collapsed scale that notes grow from and shrink back to.
    /// </summary>
    public static readonly Vector3 NOTE_START_SCALE = new Vector3(0, 0, 1);
    public static readonly Vector3 NOTE_END_SCALE = Vector3.one;
}
