/*
 * Runs one minigame's life cycle on top of View, using the current minigame's voice-over data.
 * OnViewLoaded takes the GameplayController from the parameters, registers it as an observer,
 * copies the outro VOs into the required OutroController and sends Loaded. Opening plays one
 * random intro VO per group, and when they end the hint and prompt timers are created; Update
 * ticks those timers every frame unless the view is paused. CloseMinigame stops the timers, sends
 * Complete and marks the minigame completed, so a non-popup Close plays the outro before sending
 * Closed. The VO helpers read m_GameplayController, and OnViewLoaded relies on Start having
 * already fetched the OutroController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for all minigames.
/// </summary>
[RequireComponent(typeof(OutroController))]
public class MinigameView : View {

	/// <summary>
	/// Flow action fired when a popup minigame closes; OnFocusGain also checks it as the previous
	/// action to decide whether a paused view resumes.
	/// </summary>
	public const string FLOW_CLOSE = "CLOSE";

	/// <summary>
	/// Enumeration of minigame events.
	/// </summary>
	public enum eEvent {
		Complete = 0,	// Minigame complete.
		Closed   = 1,	// Minigame closed.
        Loaded   = 2,   // Minigame loaded.
	}

	// Outro.
	protected OutroController m_OutroController;

    // Gameplay.
    [SerializeField]
    protected float m_InitialHintDelay = 5f;
    /// <summary>
    /// Initial delays time each timer's first run and any restart with useInitialDelay; repeated
    /// delays time every other restart, e.g. with the defaults the first prompt comes 5 after the
    /// intro VOs and later ones 15 after each restart.
    /// </summary>
    [SerializeField]
    protected float m_RepeatedHintDelay = 15f;
    [SerializeField]
    protected float m_InitialPromptDelay = 5f;
    [SerializeField]
    protected float m_RepeatedPromptDelay = 15f;

    /// <summary>
    /// Set only from the GAMEPLAY_CONTROLLER parameter in OnViewLoaded and null otherwise; the VO
    /// methods below read CurrentMinigameData through it.
    /// </summary>
    protected GameplayController m_GameplayController;

    /// <summary>
    /// Both timers stay null until the intro VOs end and InitInactivityTimers creates them, so
    /// restarting or stopping them before then does nothing.
    /// </summary>
    protected Timer m_HintTimer;
    protected Timer m_PromptTimer;

    protected string m_PromptVOKey = string.Empty;

    protected bool m_MinigameCompleted;
    /// <summary>
    /// True for a view loaded with MAIN_VIEW false; it freezes the timers and holds back
    /// OnViewStarted until ResumeView clears it.
    /// </summary>
    protected bool m_IsPaused;

    /// <summary>
    /// When true, closing goes straight to the base sequence, so VOs are not stopped and no outro
    /// plays.
    /// </summary>
    public bool SkipOutroSequence { get; set; }

    // Debug.
    protected Rect m_CheatButtonPosition = new Rect(800.0f, 20.0f, 200.0f, 75.0f);

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {

		// Let the base do its thing.
		base.Start();

        //Get minigame Outro VOs
        m_OutroController = GetComponent<OutroController>();
        
	}

    protected virtual void Update()
    {
        // Either this view's pause or the global pause freezes both timers, since they are ticked
        // only here.
        if (m_IsPaused || PauseManager.Instance.IsPaused)
        {
            return;
        }

        if (m_HintTimer != null)
        {
            m_HintTimer.Update();
        }

        if (m_PromptTimer != null)
        {
            m_PromptTimer.Update();
        }
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        // Without a controller nothing is registered, no assets or prompt key are loaded and no
        // outro VOs are copied, yet Loaded is still sent.
        if (parameters.ContainsKey("GAMEPLAY_CONTROLLER"))
        {
            m_GameplayController = parameters["GAMEPLAY_CONTROLLER"] as GameplayController;
            // Registering before the notification at the end lets the controller receive this
            // view's Loaded event.
            RegisterObserver(m_GameplayController);

            LoadAssets();

            LoadInitialPromptKey();

            //Get Outro VOs
            m_OutroController.OutroVOs.AddRange(m_GameplayController.CurrentMinigameData.OutroVOs);
        }

        if (parameters.ContainsKey("MAIN_VIEW") && !(bool)parameters["MAIN_VIEW"])
        {
            m_IsPaused = true;
        }

        NotifyObservers(eEvent.Loaded);
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        if (!m_IsPaused)
        {
            OnViewStarted();
        }
    }

    protected override void OnDestroy()
    {
        // Stop observing game controller.
        UnregisterObserver(m_GameplayController);

        // Let the base do its thing.
        base.OnDestroy();
    }

    protected override void StartOpeningSequence()
    {
        // Paused views skip the intro VOs here; ResumeView plays them when the view comes back.
        if (m_IsPaused)
        {
            base.StartOpeningSequence();
        }
        else
        {
            OnOpeningSequence(base.StartOpeningSequence);
        }
    }

    protected override void StartClosingSequence()
    {
        if (SkipOutroSequence)
        {
            base.StartClosingSequence();
        }
        else
        {
            OnClosingSequence(base.StartClosingSequence);
        }
    }
    
    /// <summary>
    /// onDone is invoked as soon as PlayIntroVOs returns; the end of the intro VOs is tracked
    /// separately through OnIntroVOsEnded.
    /// </summary>
    protected virtual void OnOpeningSequence(Action onDone = null)
    {
        PlayIntroVOs();

        if (onDone != null)
        {
            onDone();
        }
    }

    protected virtual void OnClosingSequence(Action onDone = null)
    {
        // Any playing VO is stopped first; without completion onDone runs at once, otherwise the
        // OutroController calls it after its outro VOs.
        VOController.Instance.StopVO(true, true);
        if (m_MinigameCompleted)
        {
            m_OutroController.StartOutroSequence(onDone);
        }
        else
        {
            if(onDone != null)
            {
                onDone();
            }
        }

    }

    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // Resumes only when focus returns after a FLOW_CLOSE action and this view is paused.
        if (FlowManager.Instance.PreviousActionKey == FLOW_CLOSE && m_IsPaused)
        {
            ResumeView();
        }
    }

    protected virtual void OnViewStarted()
    {
        // Start playing.
        TouchManager.Instance.IsHandlingTouches = true;

        // true selects the initial delays; if the timers do not exist yet, nothing restarts and
        // InitInactivityTimers starts them later.
        RestartInactivityTimers(true);
    }

    public void ResumeView()
    {
        m_IsPaused = false;
        // Touches go off for the replayed intro; base OnOpeningSequence calls OnViewStarted right
        // after starting the intro VOs, which turns them back on.
        TouchManager.Instance.IsHandlingTouches = false;
        OnOpeningSequence(OnViewStarted);
    }

    public virtual void Close()
    {
        // Uses the singleton controller, not m_GameplayController. Popups send Closed at once and
        // fire FLOW_CLOSE, with no VO stop or outro.
        if (!GameplayController.Instance.CurrentMinigameData.IsPopup)
        {
            OnClosingSequence(
                delegate
                {
                    // Notify observers.
                    NotifyObservers(eEvent.Closed);
                }
            );
        }
        else
        {
            // Notify observers.
            NotifyObservers(eEvent.Closed);

            FlowManager.Instance.TriggerAction(FLOW_CLOSE);
        }
    }

    public virtual bool PlayCustomVO(string customVOKey)
    {
        if (m_GameplayController.CurrentMinigameData.CustomVOs.ContainsKey(customVOKey))
        {
            List<VOController.sVOInfo> vos = m_GameplayController.CurrentMinigameData.CustomVOs[customVOKey];
            // Integer Random.Range excludes the upper bound, so index is 0..Count-1; VoiceOverData
            // stores only non-empty lists, so an entry exists.
            int index = UnityEngine.Random.Range(0, vos.Count);
            VOController.Instance.PlayVO(vos[index]);

            return true;
        }

        return false;
    }

    public virtual bool PlayPromptVO(string promptVOKey = null)
    {
        if (!string.IsNullOrEmpty(promptVOKey))
        {
            m_PromptVOKey = promptVOKey;
        }

        // An unknown key was still stored above, so later timer-driven prompts keep trying it and
        // return false.
        if (!string.IsNullOrEmpty(m_PromptVOKey) && m_GameplayController.CurrentMinigameData.PromptVOs.ContainsKey(m_PromptVOKey))
        {
            if (m_PromptTimer != null)
            {
                m_PromptTimer.Stop();
            }

            List<VOController.sVOInfo> vos = m_GameplayController.CurrentMinigameData.PromptVOs[m_PromptVOKey];
            int index = UnityEngine.Random.Range(0, vos.Count);
            VOController.Instance.PlayVO(vos[index], OnPromptVODone);

            return true;
        }

        return false;
    }

    public virtual void RestartInactivityTimers(bool useInitialDelay = false)
    {
        RestartHintTimer(useInitialDelay);
        RestartPromptTimer(useInitialDelay);
    }

    protected virtual void OnPromptVODone()
    {
        if (m_PromptTimer != null)
        {
            m_PromptTimer.Start();
        }
    }
    
    protected virtual void PlayIntroVOs()
    {
        bool initiatedVO = false;
        // One random VO is played from each non-empty group, each with OnIntroVOsEnded as
        // callback; e.g. groups of 3 and 1 VOs give two PlayVO calls.
        foreach (List<VOController.sVOInfo> introVO in m_GameplayController.CurrentMinigameData.IntroVOs)
        {
            if (introVO.Count > 0)
            {
                initiatedVO = true;
                int index = UnityEngine.Random.Range(0, introVO.Count);
                VOController.Instance.PlayVO(introVO[index], OnIntroVOsEnded);
            }
        }

        if (!initiatedVO)
        {
            OnIntroVOsEnded();
        }
    }

    protected virtual void OnIntroVOsEnded()
    {
        InitInactivityTimers();
    }

    protected virtual void LoadAssets()
    {
        // All minigames needing to load assets dynamically will implement this.
    }

    protected virtual void LoadInitialPromptKey()
    {
        if (m_GameplayController.CurrentMinigameData.PromptVOs.Count > 0)
        {
            m_PromptVOKey = m_GameplayController.CurrentMinigameData.PromptVOs.Keys.ToList()[0];
        }
    }

    protected virtual void InitHintTimer(float time, Timer.OnDone onDone = null)
    {
        // A new Timer replaces any previous one, and onDone is subscribed only on the new
        // instance.
        m_HintTimer = new Timer(time);
        m_HintTimer.m_OnDone += onDone;
        m_HintTimer.Start();
    }

    protected virtual void InitPromptTimer(float time, Timer.OnDone onDone = null)
    {
        m_PromptTimer = new Timer(time);
        m_PromptTimer.m_OnDone += onDone;
        m_PromptTimer.Start();
    }

    protected virtual void InitInactivityTimers()
    {
        InitHintTimer(m_InitialHintDelay, OnHintTimerDone);
        InitPromptTimer(m_InitialPromptDelay, OnPromptTimerDone);
    }

    protected virtual void OnHintTimerDone()
    {
        RestartHintTimer();
    }

    protected virtual void OnPromptTimerDone()
    {
        // PlayPromptVO stops the timer, then this restart starts it again with the repeated delay.
        PlayPromptVO();
        RestartPromptTimer();
    }

    protected virtual void RestartHintTimer(bool useInitialDelay = false)
    {
        if (m_HintTimer != null)
        {
            m_HintTimer.Start(useInitialDelay ? m_InitialHintDelay : m_RepeatedHintDelay);
        }
    }

    protected virtual void RestartPromptTimer(bool useInitialDelay = false)
    {
        if (m_PromptTimer != null)
        {
            m_PromptTimer.Start(useInitialDelay ? m_InitialPromptDelay : m_RepeatedPromptDelay);
        }
    }

    protected virtual void StopHintTimer(bool callOnDone = false)
    {
        if (m_HintTimer != null)
        {
            m_HintTimer.Stop();
        }

        // With callOnDone the handler runs after stopping, and the base handler restarts the
        // timer, so it ends up running again.
        if (callOnDone)
        {
            OnHintTimerDone();
        }
    }

    protected virtual void StopPromptTimer(bool callOnDone = false)
    {
        if (m_PromptTimer != null)
        {
            m_PromptTimer.Stop();
        }

        if (callOnDone)
        {
            OnPromptTimerDone();
        }
    }

    protected virtual void StopInactivityTimers(bool callOnDone = false)
    {
        StopHintTimer(callOnDone);
        StopPromptTimer(callOnDone);
    }

    protected virtual void OnMinigameComplete()
    {
        CloseMinigame();
    }

    protected virtual void CloseMinigame()
    {
        // Timers stop first, Complete goes out, and the flag must be set before Close so the
        // closing sequence plays the outro.
        StopInactivityTimers();

        NotifyObservers(eEvent.Complete);

        m_MinigameCompleted = true;
        Close();
    }
}
