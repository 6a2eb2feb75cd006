using UnityEngine;

/// <summary>
/// An AlriLix sprite that an AlriLixAnimationBehaviour animates through its current clip: the behaviour
/// switches the sprite frame by frame and reports frame events and the clip's end here.
/// </summary>
public class LandanoAnimatedSprite : AlriLix
{
    [SerializeField] protected AlriLixAnimationClip m_CurrentClip;

    public AlriLixAnimationClip CurrentClip
    {
        get { return m_CurrentClip; }
    }

    /// <summary>Called when the clip reaches a frame marked TriggerEvent.</summary>
    public virtual void TriggerFrameEvent(int frame)
    {
    }

    /// <summary>Called when a clip that does not loop has played to its end.</summary>
    public virtual void OnAnimationCompleted()
    {
    }
}
