using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * This minigame is the first minigame used in the lesson about combining counting and comparing.
 * The key mechanic is that the player is asked to find some objects in a busy scene with many
 * similar/identical objects. To make it easier to find the right object, a magnifying glass
 * will follow the user's finger around the screen making it easier to see if they're touching
 * one of the objects that they are trying to find.
 */

public class SearchCountView : CustomMinigameView
{
    [SerializeField]
    protected SearchCountManager m_SearchCountManager;
	
    protected override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy. m_SearchCountManager must be assigned
        // before Awake.
        m_SearchCountManager.m_OnItemFound += OnItemFound;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_SearchCountManager.m_OnItemFound -= OnItemFound;
    }

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
        base.OnViewLoaded(parameters);
        // Items are spawned on load, before the opening sequence shows the magnifying glass.
        m_SearchCountManager.Init();
    }

    protected override void OnOpeningSequence(System.Action onDone)
    {
        // The glass is set up before the base opening sequence runs.
        m_SearchCountManager.ShowUI();

        base.OnOpeningSequence(onDone);
    }

    protected override void OnClosingSequence(System.Action onDone)
    {
        // The search hint is stopped on both closing paths.
        HintManager.Instance.StopHint(SearchCountManager.HINT_ID);

        base.OnClosingSequence(onDone);
    }

    protected override void StartClosingSequence()
    {
        HintManager.Instance.StopHint(SearchCountManager.HINT_ID);

        base.StartClosingSequence();
    }

    public override bool PlayPromptVO(string promptVOKey)
    {
        // The magnifying glass hint plays alongside every prompt voice-over.
        m_SearchCountManager.PlayMagnifyingGlassHint();

        return base.PlayPromptVO(promptVOKey);
    }

    protected override void OnHintTimerDone()
    {
        base.OnHintTimerDone();
        m_SearchCountManager.ShowItemNotFoundHint();
        // After one hint the timer stays stopped. It restarts only when a real item is found,
        // through OnItemFound.
        StopHintTimer(false);
    }

    private void OnItemFound()
    {
        RestartHintTimer(false);
    }
}
