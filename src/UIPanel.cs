using System;
using UnityEngine;

/// <summary>
/// A panel of the interface that is shown and hidden by an animation of a set time (a subclass moves it, e.g.
/// on a spring). Show activates the panel; when the animation ends, PanelAnimationComplete is called with
/// isHidden. With canPause, the animation waits while the game is paused.
/// </summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField]
    protected float m_AnimationTime = 0.5f;
    [SerializeField]
    protected AudioClip m_ShowSFX;
    [SerializeField]
    protected AudioClip m_HideSFX;

    /// <summary>Called when a show or hide animation ends, with isHidden.</summary>
    public Action<bool> PanelAnimationComplete;

    private readonly Timer m_AnimationTimer = new Timer(0f);
    private bool m_IsHiding;

    //----------------------------------------------------------------------------------

    protected virtual void Start()
    {
    }

    private void Update()
    {
        m_AnimationTimer.Update();
    }

    //----------------------------------------------------------------------------------

    public virtual void Show(bool playSFX, bool canPause)
    {
        gameObject.SetActive(true);

        StartAnimation(false, m_AnimationTime, playSFX ? m_ShowSFX : null, canPause);
    }

    public virtual void Hide(float duration, bool playSFX, bool canPause)
    {
        StartAnimation(true, duration, playSFX ? m_HideSFX : null, canPause);
    }

    public void Hide(bool playSFX, bool canPause = true)
    {
        Hide(m_AnimationTime, playSFX, canPause);
    }

    //----------------------------------------------------------------------------------

    private void StartAnimation(bool isHiding, float duration, AudioClip sfx, bool canPause)
    {
        if (sfx != null)
        {
            AudioManager.Instance.PlaySFX(sfx);
        }

        m_IsHiding = isHiding;
        m_AnimationTimer.IsHandlingPauseManager = canPause;
        m_AnimationTimer.m_OnDone = CompleteAnimation;
        m_AnimationTimer.Start(duration);

        if (duration <= 0.0f)
        {
            m_AnimationTimer.Stop();
            CompleteAnimation();
        }
    }

    private void CompleteAnimation()
    {
        if (PanelAnimationComplete != null)
        {
            PanelAnimationComplete(m_IsHiding);
        }
    }
}
