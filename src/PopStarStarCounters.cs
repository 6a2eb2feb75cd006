/*
 * Holds the row of stars: Init hides them all, and ShowStar reveals one of them in a given colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopStarStarCounters : MonoBehaviour
{
    public delegate void OnStarsComplete();

    [SerializeField] protected List<PopStarStar> m_Stars;

    private OnStarsComplete m_OnStarsComplete;

    public void Init()
    {
        foreach (PopStarStar star in m_Stars)
        {
            star.Init();
        }
    }

    public void ShowStar(int count, string colour)
    {
        // count is 1-based: count 1 shows m_Stars[0].
        m_Stars[count-1].SetColour(colour);
        m_Stars[count-1].gameObject.SetActive(true);
        m_Stars[count-1].PlayAnimation();
    }

    /// <summary>
    /// Only stores the callback that DeactivateStars invokes before hiding every star.
    /// </summary>
    public void Reset(OnStarsComplete onComplete = null)
    {
        m_OnStarsComplete = onComplete;
    }

    private void DeactivateStars()
    {
        if (m_OnStarsComplete != null)
        {
            m_OnStarsComplete();
        }

        for (int i = 0; i < m_Stars.Count; i++)
        {
            m_Stars[i].gameObject.SetActive(false);
        }
    }
}
