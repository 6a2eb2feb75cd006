/*
 * Drives beat timing for a looping music track. Initialize fetches the AudioSource, and
 * CalculateBeat derives the beat length from BPM and builds two timers: a repeating beat timer and
 * a pre-emptive timer that fires early so notes spawned then have time to travel. StartProgression
 * plays the loop and starts both timers, so Initialize must run first. Update ticks the timers
 * unless the game is paused. FadeMusic lowers the volume over a timer and stops the clip when it
 * ends.
 */
using UnityEngine;

public class SongManager : MonoBehaviour
{
    #region Delegates
    public delegate void OnMusicPrehemptiveBeat();
	public delegate void OnProgressBarFull();

	public OnProgressBarFull m_OnProgressBarFull				= null;
	public OnMusicPrehemptiveBeat m_OnMusicOnPrehemptiveBeat	= null;
    #endregion

	#region Fields
	[SerializeField]	private AudioClip m_Body;
	[SerializeField]	public float m_BPM;
	
	protected Timer m_PrehemptiveBeatTimer;
	protected Timer m_BeatTimer;
    protected AudioSource m_AudioSource;

	private int m_BeatCount						= 0;
    private Timer m_FadeMusicTimer;
	
	/// <summary>
	/// This is static so that other classes, such as WaitingState, can read it through
	/// LengthOfBeat. It is NaN until CalculateBeat runs and holds the value computed by the last
	/// caller.
	/// </summary>
	private static float m_LengthOfBeat			= float.NaN;
	protected int m_FirstBeatOffset = 1;
	protected int m_BeatWaitCount 	= 1;
	
	protected float m_NoteMovementTime			= 1.0f;

	public static float LengthOfBeat			{ get { return m_LengthOfBeat; } }
	#endregion

    #region MonoBehaviour
    protected virtual void Awake()
    {
        m_FadeMusicTimer = new Timer(0);
        m_FadeMusicTimer.m_OnUpdate += FadeMusicUpdate;
        m_FadeMusicTimer.m_OnDone += OnFadeMusicDone;
    }

    protected virtual void Update()
    {
        // While paused, all three timers freeze.
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }
        
        if (m_PrehemptiveBeatTimer != null)
        {
           m_PrehemptiveBeatTimer.Update();
        }
        
        if (m_BeatTimer != null)
        {
            m_BeatTimer.Update();
        }

        if (m_FadeMusicTimer != null)
        {
            m_FadeMusicTimer.Update();
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_PrehemptiveBeatTimer != null)
        {
         	m_PrehemptiveBeatTimer.m_OnDone -= OnPrehemptiveBeat;
        }

        if (m_BeatTimer != null)
        {
         	m_BeatTimer.m_OnDone -= OnBeat;
        }

        if (m_FadeMusicTimer != null)
        {
            m_FadeMusicTimer.m_OnUpdate -= FadeMusicUpdate;
            m_FadeMusicTimer.m_OnDone -= OnFadeMusicDone;
        }
    }
    #endregion  
    
	#region Timer Functions
	public void CalculateBeat()
	{
		// Example: 120 BPM gives 1 / (120 / 60) = 0.5 s per beat.
		m_LengthOfBeat 				= (1f / (m_BPM / 60f));
		
		// Example: a movement time of 1.2 s and a 0.5 s beat give ceil(2.4) + 1 = 4 beats.
		int notesToTravelBeatOffset = (Mathf.CeilToInt(m_NoteMovementTime / m_LengthOfBeat) + m_FirstBeatOffset);
		// Continuing the example: (0.5 × 4 - 1.2) × 1 = 0.8 s until the first pre-emptive beat.
		float prehemptiveStartTime  = (((m_LengthOfBeat * notesToTravelBeatOffset) - m_NoteMovementTime) * m_BeatWaitCount);
	
		// On the first call the new timers are left stopped for StartProgression. On later calls
		// they are started at once, replacing the old ones.
		bool wasRunning = m_PrehemptiveBeatTimer != null;
		m_PrehemptiveBeatTimer = new Timer(prehemptiveStartTime);
		m_PrehemptiveBeatTimer.m_OnDone = OnPrehemptiveBeat;
		
		if (wasRunning)
		{
			m_PrehemptiveBeatTimer.Start();
		}
			
		wasRunning = m_BeatTimer != null;
		
		m_BeatTimer = new Timer(m_LengthOfBeat);
		m_BeatTimer.m_OnDone = OnBeat;
		
		if (wasRunning)
		{
			m_BeatTimer.Start();
		}
	}
	
	public void StartProgression()
	{
		m_AudioSource.clip = m_Body;
		m_AudioSource.loop = true;
		m_AudioSource.Play();

		m_BeatTimer.Start();
		m_PrehemptiveBeatTimer.Start();
	}
    
	public virtual void Initialize()
	{
		m_AudioSource = GetComponent<AudioSource>();
		CalculateBeat();
	}

    public void FadeMusic(float time)
    {
        m_FadeMusicTimer.Start(time);
    }

    protected virtual void OnBeat()
    {
        // Restarted each time so the beat repeats.
        m_BeatTimer.Restart();
    }

    protected virtual void OnPrehemptiveBeat()
    {
        // The timer is stopped before its overshoot past zero is read.
        m_PrehemptiveBeatTimer.Stop();

		float doneTimeOver = m_PrehemptiveBeatTimer.DoneTimeOver;
		
		// After the first fire, the interval changes from the initial offset to the beat length
		// times the wait count.
		if ( m_PrehemptiveBeatTimer.StartTime != m_LengthOfBeat * m_BeatWaitCount )
		{
			m_PrehemptiveBeatTimer.StartTime = m_LengthOfBeat * m_BeatWaitCount;
		}
		
		// Subtracting the overshoot keeps drift from building up. Example: a 0.5 s interval that
		// ran 0.02 s over schedules the next one at 0.48 s.
		m_PrehemptiveBeatTimer.StartTime -= doneTimeOver;


        m_BeatCount++;

        if (m_OnMusicOnPrehemptiveBeat != null)
        {
            m_OnMusicOnPrehemptiveBeat();
        }

        m_PrehemptiveBeatTimer.Start();
    }
    #endregion

    #region Fade Music
    private void FadeMusicUpdate()
    {
        // The volume goes from 1 to 0 regardless of its starting value.
        m_AudioSource.volume = Mathf.Lerp(1.0f, 0.0f, m_FadeMusicTimer.Ratio);
    }

    private void OnFadeMusicDone()
    {
        m_AudioSource.Stop();
    }
    #endregion
}
