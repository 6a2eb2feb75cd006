using UnityEngine;

/// <summary>
/// Keeps one pooled piece per visible slot. Pieces scroll left, are parked at the right limit once
/// they pass the left limit, and respawn there after a random delay.
/// </summary>
public class BackgroundScroller : MonoBehaviour 
{
#region Variables
    [SerializeField] private bool m_EvenlySpaced;
    [Header("Prefab Information")]
    [SerializeField] private string[] m_PrefabNames;
    [SerializeField] private float m_MinPieceLocalHeight;
    [SerializeField] private float m_MaxPieceLocalHeight;
    private Transform[] m_PooledPieces;
    private bool[] m_PiecesInUse;
    private float[] m_CurrentSpawnTimers;
    private float[] m_SpawnTimerDurations;
    private ScrollingBackgroundManager m_BackgroundManager;
    private int m_CurrentlyVisiblePieces;
    private bool m_Initialized;

    private bool m_ScrollingSpeedAdjustment;
    private float m_CurrentSpeedAdjustmentTime;
    private float m_SetAdjustmentTime;
    private float m_CurrentScrollingSpeed;

    private bool m_AllowScrolling;
    private float m_MaxScrollPercent;

    private bool m_SpeedUp;

    [Header("Scrolling Variables")]
    [SerializeField] [Range(1, 500)] private float m_ScrollingSpeed = 1; // the scrolling speed
    [SerializeField] private int m_NumberOfVisiblePieces = 2;
    [SerializeField] private float m_MinTimeBetweenPieces = 1;
    [SerializeField] private float m_MaxTimeBetweenPieces = 1; 
    [SerializeField] private float m_PieceWidth = 60;
    /// <summary>
    /// Seconds added to a blocked piece's spawn duration, so it retries about 0.2s later instead of
    /// every frame.
    /// </summary>
    private static readonly float OVERLAP_TIMER_EXTENTION = .2f;
#endregion
#region Properties
    public float ScrollingSpeed { 
        get {
            return m_ScrollingSpeed;
        }
    }
#endregion
#region UnityCallbacks

    // Update is called once per frame
    void Update ()
    {
        // Checked before anything else, so spawn timers and movement both freeze while paused.
        if (PauseManager.Instance.IsPaused) { return; }

        // end if the scroll has not been initialized, or is not allowed to scroll
        if (!m_Initialized || !m_AllowScrolling)
        {
            return;
        }

        // if there is a speed adjustment occuring (speed up or slow down)
        if(m_ScrollingSpeedAdjustment)
        {
            ScrollingSpeedAdjustment();
        }

        // loop through the pieces
        for (int i = 0; i < m_PooledPieces.Length; i++)
        {
            // Only idle pieces count down, and only while fewer than m_NumberOfVisiblePieces are
            // showing.
            if(m_CurrentlyVisiblePieces < m_NumberOfVisiblePieces && m_PiecesInUse[i] == false)
            {
                // count until the the spawn timer is reached
                if (m_CurrentSpawnTimers[i] >= m_SpawnTimerDurations[i])
                {
                    // there is only a single piece OR there is more than 1 piece and this piece is not overlapping with another piece
                    if(m_PooledPieces.Length == 1 || IsOverlapping(m_PooledPieces[i]) == false)
                    {
                        // reset the spawn timer
                        m_CurrentSpawnTimers[i] = 0;

                        // set this piece to be in use
                        m_PiecesInUse[i] = true;

                        // increment the visible pieces
                        m_CurrentlyVisiblePieces++;
                    }
                    else
                    {
                        // The timer keeps its value, so the piece retries once it catches up with
                        // the longer duration.
                        m_SpawnTimerDurations[i] += OVERLAP_TIMER_EXTENTION;
                    }

                }
                else
                {
                    m_CurrentSpawnTimers[i] += Time.deltaTime;
                }
            }

            // only move pieces that are in use
            if (m_PiecesInUse[i] == true)
            {
                // translate the pooled piece
                m_PooledPieces[i].Translate(Vector3.right * -m_CurrentScrollingSpeed * Time.deltaTime);

                // if the piece is at the left limit of the screen
                if (m_PooledPieces[i].position.x <= m_BackgroundManager.LeftLimit.transform.position.x)
                {
                    // reset the timer
                    m_SpawnTimerDurations[i] = Random.Range(m_MinTimeBetweenPieces, m_MaxTimeBetweenPieces);

                    // mark the piece as not in use
                    m_PiecesInUse[i] = false;

                    // decrement the visible pieces count
                    m_CurrentlyVisiblePieces--;

                    // move the piece to the right, out of view
                    m_PooledPieces[i].position = new Vector3(m_BackgroundManager.RightLimit.transform.position.x, m_PooledPieces[i].position.y, m_PooledPieces[i].position.z);
                }
            }
        }
	}
#endregion
#region BackgroundScrollerCalls

    /// <summary>
    /// Initialize the backround scroller
    /// </summary>
    /// <param name="backgroundManager">ScrollingBackgroundManager that connects with this scroller.</param>
    public void Initialize(ScrollingBackgroundManager backgroundManager)
    {
        // A second call, or an empty name list, leaves m_Initialized false or unchanged. Without
        // initialization, Update and the start and stop calls do nothing.
        if(m_Initialized || m_PrefabNames.Length <= 0)
        {
            return;
        }

        m_BackgroundManager = backgroundManager;

        // create the background objects. One per visible piece
        m_PooledPieces = new Transform[m_NumberOfVisiblePieces];
        m_PiecesInUse = new bool[m_NumberOfVisiblePieces];
        m_CurrentSpawnTimers = new float[m_NumberOfVisiblePieces];
        m_SpawnTimerDurations = new float[m_NumberOfVisiblePieces];

        // Pregenerate the prefab list. At this time the prefab is created, then deleted by the GC later.
        Object[] loadedPrefabObjects = new Object[m_PrefabNames.Length];
        int prefabIndex = 0;
        for (int i = 0; i < m_PrefabNames.Length; i++)
        {
            loadedPrefabObjects[i] = Resources.Load(m_PrefabNames[i]);
        }

        // for each view piece, create an object
        for (int i = 0; i < m_PooledPieces.Length; i++)
        {
            // create the objects
            m_PooledPieces[i] = ((GameObject)Instantiate(loadedPrefabObjects[prefabIndex])).transform;

            // Set the starting position of the mountain
            m_PooledPieces[i].position = new Vector3(m_BackgroundManager.RightLimit.position.x, transform.position.y, m_PooledPieces[i].position.z);

            // set the parent of the mountains to mountain manager
            m_PooledPieces[i].parent = transform;

            // increment the prefab index
            prefabIndex++;

            // mod with the prefab directory length
            prefabIndex %= m_PrefabNames.Length;
        }

        // distance to move, i.e. the distance the mountain will travel before moving off stage
        Transform prevTransform = m_BackgroundManager.LeftLimit;
        // This is the span from one piece width past the left limit to the right limit. For
        // example, left -10, width 60, right 100 gives |50 - 100| = 50. With 2 pieces the first
        // span is 25.
        float distanceToMove = Mathf.Abs(prevTransform.position.x + m_PieceWidth - m_BackgroundManager.RightLimit.position.x);
        float distanceSpan = distanceToMove / m_NumberOfVisiblePieces;

        for (int i = 0; i < m_NumberOfVisiblePieces; i++)
        {
            m_PiecesInUse[i] = true;
            m_CurrentlyVisiblePieces++;
            float newXPos = 0;
            if (m_EvenlySpaced)
            {
                newXPos = prevTransform.position.x + m_PieceWidth;
            }
            else
            {
                // Float Random.Range includes both ends. The piece lands at least one width after
                // the previous piece.
                newXPos = Random.Range(prevTransform.position.x + m_PieceWidth, prevTransform.position.x + distanceSpan);
            }

            // if the newXPos is greater than the background limit
            if (newXPos > m_BackgroundManager.RightLimit.position.x)
            {
                m_PiecesInUse[i] = false;
                m_CurrentlyVisiblePieces--;
                newXPos = m_BackgroundManager.RightLimit.position.x;
            }
            m_PooledPieces[i].position = new Vector3(newXPos, m_PooledPieces[i].position.y, m_PooledPieces[i].position.z);
            // The height offset is applied in local space after the world x is set.
            m_PooledPieces[i].localPosition = new Vector3(m_PooledPieces[i].localPosition.x, m_PooledPieces[i].localPosition.y + Random.Range(m_MinPieceLocalHeight, m_MaxPieceLocalHeight), m_PooledPieces[i].localPosition.z);

            prevTransform = m_PooledPieces[i];
            distanceToMove = Mathf.Abs(prevTransform.position.x + m_PieceWidth - m_BackgroundManager.RightLimit.position.x);
            // The remaining distance is shared among the remaining pieces. On the last pass the
            // divisor is zero, which gives float infinity rather than throwing, and the value is
            // not read again.
            distanceSpan = distanceToMove / (m_NumberOfVisiblePieces - (i + 1));
        }

        m_Initialized = true;
    }

    /// <summary>
    /// Stop the scroller over the set time.
    /// </summary>
    /// <param name="startScrollSpeed">The scroll speed to start adjusting from.</param>
    /// <param name="timeForAdjustment">The time to adjust the scroll speed.</param>
    /// <param name="maximumSpeedPercentage">Maximum speed percentage to scroll down to.</param>
    public void StopScrollingOverTime(float startScrollSpeed, float timeForAdjustment, float maximumSpeedPercentage = 0)
    {
        if (!m_Initialized)
        {
            Debug.LogWarning("Background scroller has a requested stop without an Initialize() call. A connection to the ScrollingBackgroundManager is required.");
            return; // end if this class is not initialized
        }

        m_SpeedUp = false;

        // This is overwritten by ScrollingSpeedAdjustment on the first frame it runs.
        m_CurrentScrollingSpeed = startScrollSpeed;
        m_ScrollingSpeedAdjustment = true;
        m_MaxScrollPercent = maximumSpeedPercentage;
        m_CurrentSpeedAdjustmentTime = timeForAdjustment;
        m_SetAdjustmentTime = timeForAdjustment;
    }

    /// <summary>
    /// Start the scroller over a set time.
    /// </summary>
    /// <param name="startScrollSpeed">The scroll speed to start adjusting from.</param>
    /// <param name="timeForAdjustment">The time to adjust the scroll speed.</param>
    public void StartScrollingOverTime(float startScrollSpeed, float timeForAdjustment)
    {
        if (!m_Initialized)
        {
            Debug.LogWarning("Background scroller has a requested start without an Initialize() call. A connection to the ScrollingBackgroundManager is required.");
            return; // end if this class is not initialized
        }
        m_SpeedUp = true;

        m_CurrentScrollingSpeed = startScrollSpeed;
        m_ScrollingSpeedAdjustment = true;
        m_MaxScrollPercent = 0;
        m_CurrentSpeedAdjustmentTime = 0;
        m_SetAdjustmentTime = timeForAdjustment;

        m_AllowScrolling = true;
    }

    public void StartScrolling()
    {
        m_AllowScrolling = true;
        // Jumps straight to full speed. A running adjustment is not cleared and will keep
        // overwriting this speed.
        m_CurrentScrollingSpeed = m_ScrollingSpeed;
    }

    public void StopScrolling()
    {
        // Movement and spawning pause, but speed and adjustment state are kept for when scrolling
        // resumes.
        m_AllowScrolling = false;
    }

    private void ScrollingSpeedAdjustment()
    {
        // adjust the scrolling with a quadratic equation
        float scrollPercent = Mathf.Pow((m_CurrentSpeedAdjustmentTime / m_SetAdjustmentTime), 2);

        // if the current percentage is less than the max possible percentage, set the percentage to the max percent
        if (scrollPercent < m_MaxScrollPercent)
        {
            // The floor holds a slow-down at this fraction. For example, 0.5 stops the easing at
            // half speed.
            scrollPercent = m_MaxScrollPercent;
        }

        // set the current scroll speed
        m_CurrentScrollingSpeed = m_ScrollingSpeed * scrollPercent;

        // speed up, otherwise slow down
        if(m_SpeedUp)
        {
            m_CurrentSpeedAdjustmentTime += Time.deltaTime;
        }
        else
        {
            m_CurrentSpeedAdjustmentTime -= Time.deltaTime;
        }

        // if the adjustment time is over
        if ((m_SpeedUp == false && m_CurrentSpeedAdjustmentTime < 0) || (m_SpeedUp == true && m_CurrentSpeedAdjustmentTime > m_SetAdjustmentTime))
        {
            m_CurrentSpeedAdjustmentTime = 0;
            m_ScrollingSpeedAdjustment = false;
            // scrollPercent is from before this frame's time step. Only an adjustment that ends at
            // zero speed stops scrolling. A floored stop keeps moving at the floor speed.
            if (Mathf.Approximately(scrollPercent, 0) == true)
            {
                m_AllowScrolling = false;
            }
            
        }

        // if the current scrolling speed is out of range
        if ((m_SpeedUp == false && m_CurrentScrollingSpeed < 0) || (m_SpeedUp == true && m_CurrentScrollingSpeed > m_ScrollingSpeed))
        {
            if(m_SpeedUp)
            {
                m_CurrentScrollingSpeed = 0;
            }
            else
            {
                m_CurrentScrollingSpeed = m_ScrollingSpeed;
            }
            
        }
    }
#endregion
#region HelperFunctions

    /// <summary>
    /// Checks if the pooled piece is currently overlapping with any of the other pieces in the pool.
    /// </summary>
    /// <param name="pooledPiece">Pooled piece to check against.</param>
    /// <returns>Whether the piece will be overlapping if it spawns.</returns>
    private bool IsOverlapping(Transform pooledPiece)
    {
        // for each pooled piece
        for (int i = 0; i < m_PooledPieces.Length; i++)
        {
            // if the piece is in use
            if (m_PiecesInUse[i] == true)
            {
                // if the pooled piece is behind the piece in use
                if (pooledPiece.position.x - m_PieceWidth <= m_PooledPieces[i].position.x)
                {
                    // an overlap has occured
                    return true;
                }
            }
        }

        // if no overlaps have occured, return false
        return false;
    }
#endregion
}
