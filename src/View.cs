using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the flow. FlowManager loads its prefab and drives its life cycle:
/// OnViewLoaded(parameters), then OpenView -> StartOpeningSequence -> OnViewOpened; OnFocusLost while a popup
/// is over it and GainFocus(parameters) -> OnFocusGain when that popup closes; CloseView(parameters) ->
/// StartClosingSequence -> OnViewClosed, after which the flow destroys it. A view that animates overrides
/// StartOpeningSequence/StartClosingSequence and calls the base when its animation ends: the base completes
/// the step. The view observes the subjects of m_SubjectsList and hands each step on to its ViewComponents.
/// </summary>
public class View : SubjectObserver
{
    [SerializeField]
    protected List<Subject> m_SubjectsList = new List<Subject>();

    /// <summary>The parameters the view was loaded with; those of a later focus gain or close are merged in.</summary>
    protected Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

    protected List<ViewComponent> m_ViewComponents = new List<ViewComponent>();

    private bool m_IsLoaded;
    private Action m_OnClosed;

    //----------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        InitViewComponents();

        Subject.RegisterObserverWithAll(m_SubjectsList, this);
    }

    protected virtual void Start()
    {
    }

    protected override void OnDestroy()
    {
        Subject.UnregisterObserverFromAll(m_SubjectsList, this);

        base.OnDestroy();
    }

    /// <summary>
    /// Adds the ViewComponents below the view that are not in m_ViewComponents yet; once the view is loaded,
    /// each new one is loaded with the view's parameters.
    /// </summary>
    protected void InitViewComponents()
    {
        foreach (ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
        {
            if (!m_ViewComponents.Contains(component))
            {
                m_ViewComponents.Add(component);
                component.CurrentView = this;

                if (m_IsLoaded)
                {
                    component.OnViewLoaded(m_Parameters);
                }
            }
        }
    }

    //----------------------------------------------------------------------------------
    // Life cycle (called by FlowManager)

    public virtual void OnViewLoaded(Dictionary<string, object> parameters)
    {
        m_Parameters = parameters;
        m_IsLoaded = true;

        foreach (ViewComponent component in m_ViewComponents.ToArray())
        {
            component.OnViewLoaded(parameters);
        }
    }

    public void OpenView(Dictionary<string, object> parameters)
    {
        foreach (ViewComponent component in m_ViewComponents.ToArray())
        {
            component.OpenView(parameters);
        }

        StartOpeningSequence();
    }

    /// <summary>Called when a popup opens over the view.</summary>
    public void LoseFocus()
    {
        OnFocusLost();
    }

    /// <summary>Called when the popup over the view closes, with its FROM and ACTION.</summary>
    public virtual void GainFocus(Dictionary<string, object> parameters)
    {
        MergeParameters(parameters);

        OnFocusGain();

        foreach (ViewComponent component in m_ViewComponents.ToArray())
        {
            component.GainFocus(parameters);
        }
    }

    public virtual void CloseView(Dictionary<string, object> parameters)
    {
        MergeParameters(parameters);

        foreach (ViewComponent component in m_ViewComponents.ToArray())
        {
            component.CloseView(parameters);
        }

        StartClosingSequence();
    }

    /// <summary>(FlowManager) What to call once the view has closed.</summary>
    internal void SetOnClosed(Action onClosed)
    {
        m_OnClosed = onClosed;
    }

    //----------------------------------------------------------------------------------
    // Steps a subclass overrides

    /// <summary>The base completes the opening.</summary>
    protected virtual void StartOpeningSequence()
    {
        OnViewOpened();
    }

    protected virtual void OnViewOpened()
    {
    }

    protected virtual void OnFocusGain()
    {
    }

    protected virtual void OnFocusLost()
    {
    }

    /// <summary>The base completes the closing and hands the view back to the flow (once).</summary>
    protected virtual void StartClosingSequence()
    {
        if (m_OnClosed == null)
        {
            return;
        }

        Action onClosed = m_OnClosed;
        m_OnClosed = null;

        OnViewClosed();
        onClosed();
    }

    protected virtual void OnViewClosed()
    {
    }

    //----------------------------------------------------------------------------------

    private void MergeParameters(Dictionary<string, object> parameters)
    {
        foreach (KeyValuePair<string, object> parameter in parameters)
        {
            m_Parameters[parameter.Key] = parameter.Value;
        }
    }
}
