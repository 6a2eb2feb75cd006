using UnityEngine;

/// <summary>
/// One state of a Context's state machine, a component under the context. The context begins it (OnBegin)
/// when it becomes the current state and ends it (OnEnd) when another one does; a state sets m_IsDone when it
/// has finished, and the context then goes on to the state whose StateId is its NextStateID.
/// </summary>
public class State : MonoBehaviour
{
    protected Context m_CurrentContext;
    protected bool m_IsDone;

    private string m_StateId;
    private string m_NextStateID;

    //----------------------------------------------------------------------------------

    public string StateId
    {
        get { return m_StateId; }
        set { m_StateId = value; }
    }

    public string NextStateID
    {
        get { return m_NextStateID; }
        set { m_NextStateID = value; }
    }

    public Context CurrentContext
    {
        get { return m_CurrentContext; }
    }

    public bool IsDone
    {
        get { return m_IsDone; }
    }

    //----------------------------------------------------------------------------------

    /// <summary>Makes the state the context's current one (not done yet) and begins it.</summary>
    public void Begin(Context context)
    {
        m_CurrentContext = context;
        m_IsDone = false;
        OnBegin();
    }

    public virtual void OnBegin()
    {
    }

    public virtual void OnEnd()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
