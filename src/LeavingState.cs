/*
 * Sends a note out along the outro path and shrinks it to zero width, after announcing through the
 * static delegate that a note is leaving.
 */
using UnityEngine;

public class LeavingState : MovementState
{
    public override void OnBegin()
    {
        m_Path = (CurrentContext as NoteContext).OutroPath;
        m_StartRatio = 0.0f;
        m_EndRatio = 1.0f;
        m_FinalScale = PrincessMinigameConstants.NOTE_START_SCALE;

        NoteContext.m_OnNoteLeaving();

        base.OnBegin();
    }
}
