/*
 * Base for states that move a note along a Bezier path over the shared movement time. A subclass
 * sets the path, the ratio pair and the final scale, then calls OnBegin, which starts a
 * pause-aware timer. Each frame the timer moves and scales the note. When the timer ends, the note
 * snaps to the path's end and the state marks itself done.
 */
using UnityEngine;

public class MovementState : NoteState
{
    protected Timer m_MovementTimer = null;
    protected BezierPath m_Path;
    protected float m_StartRatio;
    protected float m_EndRatio;
    protected Vector3 m_FinalScale;

    protected override void Awake()
    {
        base.Awake();

        // Created with zero duration; OnBegin restarts it with NoteContext.MovementTime, which
        // stays NaN until some NoteContext has run Start.
        m_MovementTimer = new Timer(0);
        m_MovementTimer.IsHandlingPauseManager = true;
        m_MovementTimer.m_OnDone = OnNoteMovementComplete;
        m_MovementTimer.m_OnUpdate = OnNoteMovementUpdate;
    }

    private void Update()
    {
        if (m_MovementTimer != null)
        {
            m_MovementTimer.Update();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_MovementTimer != null)
        {
            m_MovementTimer.m_OnDone -= OnNoteMovementComplete;
            m_MovementTimer.m_OnUpdate -= OnNoteMovementUpdate;
        }
    }

    public override void OnBegin()
    {
        base.OnBegin();
        m_MovementTimer.Start(NoteContext.MovementTime);
    }

    protected virtual void OnNoteMovementUpdate()
    {
        Vector3 pointOnpath = m_Path.GetPointOnPath(m_MovementTimer.Ratio, Space.World);
        // Depth is fixed at -3 whatever the path's own z.
        pointOnpath.z = -3.0f;

        (CurrentContext as NoteContext).gameObject.transform.position = pointOnpath;

        // Lerp(END, START, t) gives full scale at t 0 and (0,0,1) at t 1, so the start and end
        // ratios set by the subclass decide whether the note grows or shrinks.
        float interpolationRatio = InterpolationAnimation.GetInterpolationRatio(m_StartRatio, m_EndRatio, m_MovementTimer.Ratio, InterpolationAnimation.EaseInOutType.QuadEaseOut);
        (CurrentContext as NoteContext).PulsingContainer.transform.localScale = Vector3.Lerp(PrincessMinigameConstants.NOTE_END_SCALE, PrincessMinigameConstants.NOTE_START_SCALE, interpolationRatio);
    }

    /// <summary>
    /// Sets the exact end values whatever ratio the last update reached: EnteringState ends at
    /// NOTE_END_SCALE and LeavingState at NOTE_START_SCALE.
    /// </summary>
    protected virtual void OnNoteMovementComplete()
    {
        (CurrentContext as NoteContext).gameObject.transform.position = m_Path.GetPointOnPath(1.0f, Space.World);
        (CurrentContext as NoteContext).PulsingContainer.transform.localScale = m_FinalScale;

        m_IsDone = true;
    }
}
