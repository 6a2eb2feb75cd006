using UnityEngine;

public class NoteState : State
{
    [TypeSafeEnum(typeof(eNoteStateId))]
    public string m_CurrentState;
    [TypeSafeEnum(typeof(eNoteStateId))]
    public string m_NextState;

    protected virtual void Awake()
    {
        // Init the StateID and the NextStateID on awake
        StateId = m_CurrentState;
        // Done in Awake, so the ids are in place before any transition reads them.
        NextStateID = m_NextState;
    }
}
