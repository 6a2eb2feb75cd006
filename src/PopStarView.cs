/*
 * Ties the view's lifecycle to the PopStar manager: it starts the manager when the view starts,
 * plays a hint when the hint timer runs out and stops that hint on either closing path.
 */
using System;
using UnityEngine;

public class PopStarView : CustomMinigameView
{
    [SerializeField] protected PopStarManager m_PopStarManager;

    protected override void Awake()
    {
        base.Awake();

        // Each correct key restarts the hint timer, so the hint waits while the player keeps
        // getting keys right.
        m_PopStarManager.m_OnGoodKeyClicked += OnGoodKeyClicked;
    }

    protected override void OnViewStarted()
    {
        m_PopStarManager.Init();

        base.OnViewStarted();
    }

    protected override void OnHintTimerDone()
    {
        base.OnHintTimerDone();

        m_PopStarManager.StartHint();
        // The timer stops once the hint starts; in this class only OnGoodKeyClicked restarts it.
        StopHintTimer(false);
    }

    protected override void OnClosingSequence(Action onDone)
    {
        SingletonComponent<HintManager>.Instance.StopHint("PopStarHint");

        AudioManager.Instance.PlaySFX(m_AmbienceSFXStart);
        base.OnClosingSequence(onDone);
    }

    protected override void StartClosingSequence()
    {
        SingletonComponent<HintManager>.Instance.StopHint("PopStarHint");
        base.StartClosingSequence();
    }

    public override void MinigameCompleted()
    {
        base.MinigameCompleted();

        m_PopStarManager.MusicController.FadeMusic(1);
    }

    private void OnGoodKeyClicked()
    {
        RestartHintTimer(false);
    }
}
