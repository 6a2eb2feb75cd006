/*
 * Adds note spawning to the song's beat timing. Each pre-emptive beat spawns a note before the
 * base timing runs. The note-wait beat count comes from configuration when a configuration manager
 * exists. Once the fill bar reports full, the beat timers and spawning stop.
 */
using UnityEngine;

public class PrincessSongManager : SongManager 
{
	#region Fields
	[SerializeField] protected FillProgressionBar 	m_ProgressionBar;
	[SerializeField] protected NoteSpawner 			m_NoteSpawner;
	#endregion
	
	#region SongManager Implementation
	
	protected override void Awake()
	{
		base.Awake();

        if (ConfigurationManager.IsInstanceNull)
        {
            m_BeatWaitCount = PrincessMinigameConstants.NOTE_WAIT_BEAT_COUNT;
        }
        else
        {
		    m_BeatWaitCount = ConfigurationManager.Instance.GetIntValue("PrincessMinigameNoteWaiBeatCount", PrincessMinigameConstants.NOTE_WAIT_BEAT_COUNT);
        }

		// The bar clears this callback after firing, so OnProgressionDone runs only once.
		m_ProgressionBar.m_OnMeterFilled += OnProgressionDone;
	}

	public void SetMovementTime(float movementTime)
	{
		m_NoteMovementTime = movementTime;
	}
	
	protected override void OnPrehemptiveBeat()
	{
		// The note is spawned before the base restarts the timer and raises the beat event.
		m_NoteSpawner.SpawnNote();
		
		base.OnPrehemptiveBeat();
	}

	private void OnProgressionDone()
	{
		m_BeatTimer.Stop();
		m_PrehemptiveBeatTimer.Stop();

		m_NoteSpawner.StopSpawning();
	}
	#endregion
}
