/*
 * Adds a configurable beat delay and a spawn callback, which fires on each pre-emptive beat before
 * the base handling.
 */
using UnityEngine;

public class PopStarSongManager : SongManager
{
    public delegate void SpawnBeat();

    public SpawnBeat m_OnSpawnBeat;

    private const int INACTIVE_BEAT_DELAY = 6;

    public override void Initialize()
    {
        // Read from configuration under PopStar_KeySpawnBeatsDelay with a default of 6, and
        // assigned before base.Initialize runs.
        m_BeatWaitCount = ConfigurationManager.Instance.GetIntValue("PopStar_KeySpawnBeatsDelay", INACTIVE_BEAT_DELAY);

        base.Initialize();
    }

    public void StopBeatTimer()
    {
        m_PrehemptiveBeatTimer.Stop();
    }

    protected override void OnPrehemptiveBeat()
    {
        m_OnSpawnBeat.Invoke();

        base.OnPrehemptiveBeat();
    }
}
