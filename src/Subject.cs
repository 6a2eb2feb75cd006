using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that keeps a list of observers and notifies them.
/// </summary>
public class Subject : MonoBehaviour, ISubject
{
    protected List<IObserver> m_Observers = new List<IObserver>();

    //----------------------------------------------------------------------------------

    public void RegisterObserver( IObserver aObserver )
    {
        if (aObserver != null && !m_Observers.Contains(aObserver))
        {
            m_Observers.Add(aObserver);
        }
    }

    public void UnregisterObserver( IObserver aObserver )
    {
        m_Observers.Remove(aObserver);
    }

    /// <summary>
    /// Notifies every registered observer; an observer may unregister while it is notified.
    /// </summary>
    public void NotifyObservers( object args = null )
    {
        foreach (IObserver observer in m_Observers.ToArray())
        {
            if (m_Observers.Contains(observer))
            {
                observer.OnNotify(this, args);
            }
        }
    }

    /// <summary>
    /// Registers the observer with each subject of the list that is set.
    /// </summary>
    public static void RegisterObserverWithAll( List<Subject> subjects, IObserver aObserver )
    {
        foreach (Subject subject in subjects)
        {
            if (subject != null)
            {
                subject.RegisterObserver(aObserver);
            }
        }
    }

    /// <summary>
    /// Unregisters the observer from each subject of the list that is set.
    /// </summary>
    public static void UnregisterObserverFromAll( List<Subject> subjects, IObserver aObserver )
    {
        foreach (Subject subject in subjects)
        {
            if (subject != null)
            {
                subject.UnregisterObserver(aObserver);
            }
        }
    }

    //----------------------------------------------------------------------------------

    protected virtual void OnDestroy()
    {
        m_Observers.Clear();
    }
}
