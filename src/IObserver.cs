/*
 * Observer pattern pair: subjects register and unregister observers, and NotifyObservers passes
 * its args, null by default, to OnNotify along with the subject.
 */
using UnityEngine;
using System;


public interface IObserver
{
    void OnNotify( ISubject aSubject, object aArgs );
}

public interface ISubject
{
    void RegisterObserver( IObserver aObserver );
    void UnregisterObserver( IObserver aObserver );
    void NotifyObservers( object args = null );
}
