/*
 * Parks a finished note: it reports its cycle done so the spawner can reuse it, restores the
 * default sprite and stops the particle trail.
 */
using UnityEngine;

public class IdleState : NoteState
{
    public override void OnBegin()
    {
        base.OnBegin();

        NoteContext.m_OnNoteCycleDone((CurrentContext as NoteContext));
        (CurrentContext as NoteContext).SetNoteDefaultSprite();
        (CurrentContext as NoteContext).ParticleTrail.Stop();
    }
}
