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
        foreach (Subject subject in m_SubjectsList)
        {
            if (subject != null)
            {
                subject.RegisterObserver(this);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        foreach (Subject subject in m_SubjectsList)
        {
            if (subject != null)
            {
                subject.UnregisterObserver(this);
            }
        }
    }

    //----------------------------------------------------------------------------------

    public virtual void OnNotify( ISubject aSubject, object aArgs )
    {
    }
}
