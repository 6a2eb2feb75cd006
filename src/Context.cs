using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The host of a state machine: its states are the State components under it, found by their StateId. It has no
/// current state until SetCurrentState; once the current state is done, it goes on to that state's NextStateID
/// (no state of that id leaves it with none).
/// </summary>
public class Context : MonoBehaviour
{
    private readonly List<State> m_States = new List<State>();
    private State m_CurrentState;

    //----------------------------------------------------------------------------------

    protected virtual void Start()
    {
        m_States.AddRange(GetComponentsInChildren<State>(true));
    }

    protected virtual void Update()
    {
        if (m_CurrentState != null && m_CurrentState.IsDone)
        {
            ChangeState(m_CurrentState.NextStateID);
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>Ends the current state and begins the one of that id.</summary>
    public void SetCurrentState(TypeSafeEnum stateId)
    {
        ChangeState(stateId.Value);
    }

    private void ChangeState(string stateId)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.OnEnd();
        }

        m_CurrentState = m_States.Find(state => state.StateId == stateId);

        if (m_CurrentState != null)
        {
            m_CurrentState.Begin(this);
        }
    }
}
