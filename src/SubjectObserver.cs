using UnityEngine;

/// <summary>
/// A subject that is also an observer.
/// </summary>
public class SubjectObserver : Subject, IObserver
{
    public virtual void OnNotify( ISubject aSubject, object aArgs )
    {
    }
}
