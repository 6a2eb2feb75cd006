using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that observes the subjects set in its list from its start.
/// </summary>
public abstract class Observer : MonoBehaviour, IObserver
{
    [SerializeField]
    protected List<Subject> m_SubjectsList = new List<Subject>();

    //----------------------------------------------------------------------------------

    protected virtual void Start()
    {
        Subject.RegisterObserverWithAll(m_SubjectsList, this);
    }

    protected virtual void OnDestroy()
    {
        Subject.UnregisterObserverFromAll(m_SubjectsList, this);
    }

    //----------------------------------------------------------------------------------

    public virtual void OnNotify( ISubject aSubject, object aArgs )
    {
    }
}
