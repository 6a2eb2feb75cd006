/*
 * Shows a pulsing hint. PlayPulseAnimation activates the object, rewinds and plays the pulse clip,
 * and starts a timer for the clip's length. When that timer finishes, the optional callback
 * receives this hint. StopPulseAnimation stops the animation and hides the object.
 */
using TelraTia;
using UnityEngine;

public class BodyPartHint : MonoBehaviour
{
    public delegate void OnAnimationCompleted(BodyPartHint hint);
    protected OnAnimationCompleted m_OnAnimationCompleted;

    [SerializeField]
    protected UnityEngine.Animation m_FrontPulseAnimation;

    [SerializeField]
    protected AnimationClip m_FrontPulseAnimationClip;

    Timer m_StartAnimationTimer;

    private void Awake()
    {
        m_StartAnimationTimer = new Timer(0f);
        m_StartAnimationTimer.m_OnDone += OnAnimationComplete;
        m_StartAnimationTimer.IsHandlingPauseManager = true;
    }

    private void Update()
    {
        if (m_StartAnimationTimer != null)
        {
            m_StartAnimationTimer.Update();
        }
    }

    private void OnDestroy()
    {
        if (m_StartAnimationTimer != null)
        {
            m_StartAnimationTimer.m_OnDone -= OnAnimationComplete;
        }
    }

    public void PlayPulseAnimation(OnAnimationCompleted callBack = null)
    {
        // Activation comes first because Unity calls Update only on active objects, and the timer
        // advances only inside Update.
        gameObject.SetActive(true);
        m_OnAnimationCompleted = callBack;
        // Setting the state time to 0 restarts the pulse from its first frame, even if it was
        // mid-play.
        m_FrontPulseAnimation[m_FrontPulseAnimationClip.name].time = 0f;
        m_FrontPulseAnimation.Play(m_FrontPulseAnimationClip.name);
        m_StartAnimationTimer.Start(m_FrontPulseAnimationClip.length);
    }

    public void StopPulseAnimation()
    {
        m_FrontPulseAnimation.Stop();
        gameObject.SetActive(false);
    }

    private void OnAnimationComplete()
    {
        if (m_OnAnimationCompleted != null)
        {
            m_OnAnimationCompleted(this);
            // Clearing the callback after it runs means each PlayPulseAnimation call reports
            // completion at most once.
            m_OnAnimationCompleted = null;
        }
    }
}
