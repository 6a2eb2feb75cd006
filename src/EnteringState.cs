/*
 * Sends a note in along the intro path, growing it to full scale; the fields are set before
 * base.OnBegin, which starts the movement timer.
 */
using UnityEngine;

public class EnteringState : MovementState
{
    public override void OnBegin()
    {
        m_Path = (CurrentContext as NoteContext).IntroPath;
        m_StartRatio = 1.0f;
        m_EndRatio = 0.0f;
        m_FinalScale = PrincessMinigameConstants.NOTE_END_SCALE;

        (CurrentContext as NoteContext).ParticleTrail.Play();

        base.OnBegin();
    }
}
