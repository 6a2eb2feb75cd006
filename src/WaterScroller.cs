/*
 * Scrolls two water tiles left while unpaused and scrolling is on. Each tile jumps to the right of
 * the other once it passes a point half a width left of the end anchor. The tiles are spaced one
 * width minus a one-unit overlap.
 */
using UnityEngine;

public class WaterScroller : MonoBehaviour {
    
    /// <summary>
    /// The speed of the water in units per second.
    /// </summary>
    [Range(1f,500f)]
    [SerializeField]
    private float m_Speed;

    /// <summary>
    /// The width of the water in units.
    /// </summary>
    [SerializeField]
    private int m_WaterWidth;

    [SerializeField]
    private Transform m_Water1;

    [SerializeField]
    private Transform m_Water2;

    [SerializeField]
    private Transform m_EndAnchor;

    private const float OVERLAP_AMOUNT = 1f;

    private Vector3 m_WaterWidthVector;

    private bool m_IsScrolling = false;

    public bool IsScrolling
    {
        get
        {
            return m_IsScrolling;
        }
    }

    private void Awake()
    {
        // Example: a width of 512 places the second tile 511 units right of the first.
        m_WaterWidthVector = new Vector3(m_WaterWidth - OVERLAP_AMOUNT, 0f, 0f);
        m_Water1.localPosition = Vector3.zero;
        m_Water2.localPosition = m_WaterWidthVector;
    }

    private void Update()
    {
        if (!PauseManager.Instance.IsPaused && m_IsScrolling)
        {
            Vector3 offset = new Vector3(m_Speed * Time.deltaTime, 0f, 0f);

            m_Water1.position -= offset;
            if (IsOffscreen(m_Water1))
            {
                // Offset is subtracted because Water2 has not moved yet this frame; it moves by
                // offset right after, which keeps the spacing exact.
                m_Water1.position = m_Water2.position + m_WaterWidthVector - offset;
            }

            m_Water2.position -= offset;
            if (IsOffscreen(m_Water2))
            {
                // Water1 has already moved this frame, so no offset correction is needed here.
                m_Water2.position = m_Water1.position + new Vector3(m_WaterWidth - OVERLAP_AMOUNT, 0f, 0f);
            }
        }
    }

    public void StartScrolling()
    {
        m_IsScrolling = true;
    }

    public void StopScrolling()
    {
        m_IsScrolling = false;
    }

    private bool IsOffscreen(Transform obj)
    {
        // Integer division: a width of 511 gives 255, so the threshold is the anchor's x minus
        // 255.
        return obj.position.x < m_EndAnchor.position.x - m_WaterWidth / 2;
    }
}
