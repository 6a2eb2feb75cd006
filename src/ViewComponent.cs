using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part of a view with the view's life cycle: its View (CurrentView) hands on OnViewLoaded, OpenView,
/// GainFocus and CloseView. The opening and closing steps are the component's own to run (as TabView does
/// when its tab changes). It observes the subjects of m_SubjectsList.
/// </summary>
public class ViewComponent : MonoBehaviour, IObserver
{
    [SerializeField]
    protected List<Subject> m_SubjectsList = new List<Subject>();

    public View CurrentView { get; set; }

    //----------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        Subject.RegisterObserverWithAll(m_SubjectsList, this);
    }

    protected virtual void OnDestroy()
    {
        Subject.UnregisterObserverFromAll(m_SubjectsList, this);
    }

    //----------------------------------------------------------------------------------
    // Life cycle (called by the view)

    public virtual void OnViewLoaded(Dictionary<string, object> parameters)
    {
    }

    public virtual void OpenView(Dictionary<string, object> parameters)
    {
    }

    public virtual void GainFocus(Dictionary<string, object> parameters)
    {
        OnFocusGain();
    }

    public virtual void OnFocusGain()
    {
    }

    public virtual void CloseView(Dictionary<string, object> parameters)
    {
    }

    public virtual void OnNotify(ISubject aSubject, object aArgs)
    {
    }

    //----------------------------------------------------------------------------------
    // Steps a subclass runs and overrides

    protected virtual void StartOpeningSequence()
    {
    }

    protected virtual void OnViewOpened()
    {
    }

    protected virtual void StartClosingSequence()
    {
    }

    protected virtual void OnViewClosed()
    {
    }
}
