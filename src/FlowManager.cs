using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// Moves between the views that the flow XML names (src/Resources/XML/Flow.xml describes its format). Each
/// view is a prefab loaded by its Resources path. An action replaces the views on screen (each closes through
/// its closing sequence, then the next view is loaded and opened), opens a popup over the top view, or closes
/// the top popup so that the view beneath regains focus. Every view opened, closed or given focus gets the
/// action's parameters plus FROM (the key of the top view when the action was triggered) and ACTION (the
/// action). An action triggered while views are changing runs once the change is done.
/// </summary>
public class FlowManager : SingletonComponent<FlowManager>
{
    public const string FROM_PARAMETER = "FROM";
    public const string ACTION_PARAMETER = "ACTION";

    private enum eActionType
    {
        Replace,
        Popup,
        Close
    }

    private class FlowAction
    {
        public eActionType m_Type;
        public string m_ViewKey;
    }

    private class OpenedView
    {
        public string m_Key;
        public View m_View;
    }

    private class PendingAction
    {
        public string m_Action;
        public Dictionary<string, object> m_Parameters;
    }

    /// <summary>Raised when the (Android) back key is pressed.</summary>
    public event Action OnBackButtonPressed;

    private readonly Dictionary<string, string> m_ViewPrefabs = new Dictionary<string, string>();
    private readonly Dictionary<string, FlowAction> m_Actions = new Dictionary<string, FlowAction>();

    // The base view first, then the popups over it.
    private readonly List<OpenedView> m_Views = new List<OpenedView>();
    private readonly Queue<PendingAction> m_PendingActions = new Queue<PendingAction>();
    private bool m_IsChanging;

    private string m_FromViewKey = string.Empty;
    private string m_PreviousActionKey = string.Empty;

    //----------------------------------------------------------------------------------

    /// <summary>The key of the view that was on top when the last action was triggered.</summary>
    public string FromViewKey
    {
        get { return m_FromViewKey; }
    }

    /// <summary>The last action triggered.</summary>
    public string PreviousActionKey
    {
        get { return m_PreviousActionKey; }
    }

    /// <summary>The top view (the last popup opened, or the base view).</summary>
    public View CurrentView
    {
        get { return m_Views.Count > 0 ? m_Views[m_Views.Count - 1].m_View : null; }
    }

    //----------------------------------------------------------------------------------

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnBackButtonPressed != null)
        {
            OnBackButtonPressed();
        }
    }

    /// <summary>Reads the flow XML (a Resources path) and opens its start view.</summary>
    public void Launch(string xmlPath, string startViewKey)
    {
        TextAsset xmlFile = Resources.Load(xmlPath) as TextAsset;

        if (xmlFile == null)
        {
            Debug.LogError("FlowManager, Launch: the flow XML " + xmlPath + " doesn't exist.");
            return;
        }

        SecurityParser parser = new SecurityParser();
        parser.LoadXml(xmlFile.text);
        SecurityElement root = parser.ToXml();

        if (root.Children != null)
        {
            foreach (SecurityElement element in root.Children)
            {
                if (element.Tag == "View")
                {
                    m_ViewPrefabs[element.Attribute("key")] = element.Attribute("prefab");
                }
                else if (element.Tag == "Action" || element.Tag == "Popup" || element.Tag == "Close")
                {
                    FlowAction action = new FlowAction();
                    action.m_Type = element.Tag == "Action" ? eActionType.Replace : (element.Tag == "Popup" ? eActionType.Popup : eActionType.Close);
                    action.m_ViewKey = element.Attribute("view");
                    m_Actions[element.Attribute("name")] = action;
                }
            }
        }

        m_IsChanging = true;
        StartCoroutine(ChangeViews(0, startViewKey, new Dictionary<string, object>()));
    }

    /// <summary>
    /// Takes the action that the flow XML names, with its parameters (the third argument is not used).
    /// An unknown action, or a close with no popup open, is logged and leaves the views as they are.
    /// </summary>
    public void TriggerAction(string action, Dictionary<string, object> parameters = null, object sender = null)
    {
        PendingAction pending = new PendingAction();
        pending.m_Action = action;
        pending.m_Parameters = parameters;
        m_PendingActions.Enqueue(pending);

        RunPendingActions();
    }

    //----------------------------------------------------------------------------------

    private void RunPendingActions()
    {
        while (!m_IsChanging && m_PendingActions.Count > 0)
        {
            PendingAction pending = m_PendingActions.Dequeue();
            RunAction(pending.m_Action, pending.m_Parameters);
        }
    }

    private void RunAction(string actionKey, Dictionary<string, object> actionParameters)
    {
        FlowAction action;
        if (actionKey == null || !m_Actions.TryGetValue(actionKey, out action))
        {
            Debug.LogError("FlowManager: the action " + actionKey + " is not in the flow.");
            return;
        }

        if (action.m_Type == eActionType.Close && m_Views.Count < 2)
        {
            Debug.LogError("FlowManager: the action " + actionKey + " closes a popup, but no popup is open.");
            return;
        }

        string fromViewKey = m_Views.Count > 0 ? m_Views[m_Views.Count - 1].m_Key : string.Empty;

        Dictionary<string, object> parameters = actionParameters != null ? new Dictionary<string, object>(actionParameters) : new Dictionary<string, object>();
        parameters[FROM_PARAMETER] = fromViewKey;
        parameters[ACTION_PARAMETER] = actionKey;

        m_FromViewKey = fromViewKey;
        m_PreviousActionKey = actionKey;
        m_IsChanging = true;

        switch (action.m_Type)
        {
            case eActionType.Replace:
                StartCoroutine(ChangeViews(m_Views.Count, action.m_ViewKey, parameters));
                break;

            case eActionType.Popup:
                if (CurrentView != null)
                {
                    CurrentView.LoseFocus();
                }
                StartCoroutine(ChangeViews(0, action.m_ViewKey, parameters));
                break;

            case eActionType.Close:
                StartCoroutine(ChangeViews(1, null, parameters));
                break;
        }
    }

    /// <summary>
    /// Closes the top views one after the other through their closing sequences, then loads and opens the
    /// view to open, or, when there is none, gives the view now on top its focus back.
    /// </summary>
    private IEnumerator ChangeViews(int viewsToClose, string viewKeyToOpen, Dictionary<string, object> parameters)
    {
        for (int i = 0; i < viewsToClose; i++)
        {
            OpenedView top = m_Views[m_Views.Count - 1];
            bool closed = false;

            top.m_View.SetOnClosed(delegate { closed = true; });
            top.m_View.CloseView(parameters);

            while (!closed && top.m_View != null)
            {
                yield return null;
            }

            m_Views.Remove(top);
            if (top.m_View != null)
            {
                Destroy(top.m_View.gameObject);
            }
        }

        if (viewKeyToOpen != null)
        {
            View view = LoadView(viewKeyToOpen);

            if (view != null)
            {
                OpenedView opened = new OpenedView();
                opened.m_Key = viewKeyToOpen;
                opened.m_View = view;
                m_Views.Add(opened);

                // The view's scripts start (Start) before it is loaded.
                yield return null;

                view.OnViewLoaded(parameters);
                view.OpenView(parameters);
            }
        }
        else if (CurrentView != null)
        {
            CurrentView.GainFocus(parameters);
        }

        m_IsChanging = false;
        RunPendingActions();
    }

    private View LoadView(string viewKey)
    {
        string prefabPath;
        if (!m_ViewPrefabs.TryGetValue(viewKey, out prefabPath))
        {
            Debug.LogError("FlowManager: the view " + viewKey + " is not in the flow.");
            return null;
        }

        GameObject prefab = Resources.Load(prefabPath) as GameObject;
        View view = prefab != null ? prefab.GetComponent<View>() : null;

        if (view == null)
        {
            Debug.LogError("FlowManager: no view prefab at " + prefabPath + " for the view " + viewKey + ".");
            return null;
        }

        return Instantiate(view);
    }
}
