using UnityEngine;

/// <summary>
/// A countdown that its owner ticks from its own Update. It calls m_OnUpdate on every tick while it runs
/// and m_OnDone once when its time has run out; it then stops (Restart or Start runs it again).
/// A timer that handles the PauseManager does not count while the game is paused.
/// </summary>
public class Timer
{
    public delegate void OnDone();
    public delegate void OnUpdate();

    public OnDone m_OnDone;
    public OnUpdate m_OnUpdate;

    private float m_StartTime;
    private float m_TimeLeft;
    private bool m_IsStarted;
    private bool m_IsDone;
    private float m_DoneTimeOver;
    private bool m_IsHandlingPauseManager;

    //----------------------------------------------------------------------------------

    public Timer(float startTime)
    {
        m_StartTime = startTime;
        m_TimeLeft = startTime;
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The duration, in seconds, that Start and Restart count down from.
    /// </summary>
    public float StartTime
    {
        get { return m_StartTime; }
        set { m_StartTime = value; }
    }

    public float TimeLeft
    {
        get { return m_TimeLeft; }
    }

    public float TimeSpent
    {
        get { return m_StartTime - m_TimeLeft; }
    }

    /// <summary>
    /// How far the countdown has gone, from 0 at the start to 1 when the time has run out.
    /// </summary>
    public float Ratio
    {
        get { return m_StartTime > 0f ? Mathf.Clamp01(TimeSpent / m_StartTime) : 1f; }
    }

    public bool IsStarted
    {
        get { return m_IsStarted; }
    }

    /// <summary>
    /// True once the time has run out, until the timer is started or stopped again.
    /// </summary>
    public bool IsDone
    {
        get { return m_IsDone; }
    }

    /// <summary>
    /// By how many seconds the last tick went past the end of the countdown.
    /// </summary>
    public float DoneTimeOver
    {
        get { return m_DoneTimeOver; }
    }

    public bool IsHandlingPauseManager
    {
        get { return m_IsHandlingPauseManager; }
        set { m_IsHandlingPauseManager = value; }
    }

    //----------------------------------------------------------------------------------

    public void Start()
    {
        m_TimeLeft = m_StartTime;
        m_IsStarted = true;
        m_IsDone = false;
    }

    public void Start(float startTime)
    {
        m_StartTime = startTime;
        Start();
    }

    public void Restart()
    {
        Start();
    }

    public void Stop()
    {
        m_IsStarted = false;
        m_IsDone = false;
    }

    /// <summary>
    /// Counts down by the frame's time.
    /// </summary>
    public void Update()
    {
        if (!m_IsStarted || (m_IsHandlingPauseManager && PauseManager.Instance.IsPaused))
        {
            return;
        }

        m_TimeLeft -= Time.deltaTime;

        if (m_OnUpdate != null)
        {
            m_OnUpdate();
        }

        if (m_IsStarted && m_TimeLeft <= 0f)
        {
            m_DoneTimeOver = -m_TimeLeft;
            m_TimeLeft = 0f;
            m_IsStarted = false;
            m_IsDone = true;

            if (m_OnDone != null)
            {
                m_OnDone();
            }
        }
    }
}
