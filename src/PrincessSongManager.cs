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
            m_BeatWaitCount = 4;
        }
        else
        {
		    m_BeatWaitCount = ConfigurationManager.Instance.GetIntValue("PrincessMinigameNoteWaiBeatCount", 4);
        }

		m_ProgressionBar.m_OnMeterFilled += OnProgressionDone;
	}

	public void SetMovementTime(float movementTime)
	{
		m_NoteMovementTime = movementTime;
	}
	
	protected override void OnPrehemptiveBeat()
	{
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
