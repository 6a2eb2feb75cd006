using UnityEngine;

/// <summary>
/// Drives the parallax BackgroundScrollers of a scrolling background: connects each scroller to itself (its
/// pieces move from the right limit to the left limit) and starts them.
/// </summary>
public class ScrollingBackgroundManager : MonoBehaviour
{
    [SerializeField] private BackgroundScroller[] m_BackgroundScrollers;
    [SerializeField] private Transform m_LeftLimit;
    [SerializeField] private Transform m_RightLimit;

    public Transform LeftLimit { get { return m_LeftLimit; } }
    public Transform RightLimit { get { return m_RightLimit; } }

    //---------------------------------------------------------------------------------

    private void Awake()
    {
        for (int i = 0; i < m_BackgroundScrollers.Length; i++)
        {
            m_BackgroundScrollers[i].Initialize(this);
        }
    }

    //---------------------------------------------------------------------------------

    /// <summary>
    /// Starts every scroller: from startScrollSpeed up to its own speed over timeForAdjustment seconds, or at
    /// once at its own speed when either is negative.
    /// </summary>
    public void StartScrolling(float startScrollSpeed, float timeForAdjustment)
    {
        for (int i = 0; i < m_BackgroundScrollers.Length; i++)
        {
            if (startScrollSpeed < 0f || timeForAdjustment < 0f)
            {
                m_BackgroundScrollers[i].StartScrolling();
            }
            else
            {
                m_BackgroundScrollers[i].StartScrollingOverTime(startScrollSpeed, timeForAdjustment);
            }
        }
    }
}
