using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Minigame view.
/// </summary>
public class CustomMinigameView : MinigameView
{

  /// <summary>
  /// Possible sfx for each minigame when puppet's leaving the scene.
  /// </summary>
  private const string PAYOFF_JUMP_SFX_PATH = "Audio/SFX/SDD_PPS_PayoffJump";

  /// <summary>
  /// The volume percentage of the payoff jingle.
  /// </summary>
  protected const float PAYOFF_JINGLE_VOLUME = 0.8f;

  /// <summary>
  /// The transition time, in seconds.
  /// </summary>
  private const float TRANSITION_TIME = 1f;

  /// <summary>
  /// Motivation VO key.
  /// </summary>
  private const string MOTIVATION_VO_KEY = "MOTIVATION";

  /// <summary>
  /// Closing delay time, in seconds.
  /// </summary>
  protected const float CLOSING_DELAY = 1f;

  /// <summary>
  /// Intro queued VO key.
  /// </summary>
  protected const string INTRO_FTUX = "QUEUED_INTRO_FTUX";

  /// <summary>
  /// Ambient sfx tag.
  /// </summary>
  protected const string AMBIENT_SFX_TAG = "AMBIENCE";

  /// <summary>
  /// The character animation payoff name.
  /// </summary>
  private readonly Dictionary<GameEnums.eMinigames, string> CHARACTER_ANIMATION_PAYOFF_NAME = new Dictionary<GameEnums.eMinigames, string>()
  {
    { GameEnums.eMinigames.SPOOKY, "SpookiePayOff" },
    { GameEnums.eMinigames.EXPLORER, "ExplorerPayOff" },
    { GameEnums.eMinigames.POP_STAR, "PopStarPayoff" },
    { GameEnums.eMinigames.HERO, "HeroPayoff" },
    { GameEnums.eMinigames.PRINCESS, "PrincessPayoff" }
  };

  /// <summary>
  /// The current progress bar for this minigame.
  /// </summary>
  public static ProgressionBar m_CurrentProgressBar;

  /// <summary>
  /// The sfx when the puppet jumps out of the scene.
  /// </summary>
  protected AudioClip m_PuppetPayoffSFX;

  /// <summary>
  /// The home button anchor.
  /// </summary>
  [SerializeField]
  protected UIPanel m_HomeButton;

  /// <summary>
  /// The progress bar.
  /// </summary>
  [SerializeField]
  protected ProgressionBar m_ProgressBar;

  /// <summary>
  /// The ambience sfx start.
  /// </summary>
  [SerializeField]
  protected AudioClip m_AmbienceSFXStart;

  /// <summary>
  /// The ambience sfx loop.
  /// </summary>
  [SerializeField]
  protected AudioClip m_AmbienceSFXLoop;

  /// <summary>
  /// The ambience sfx end.
  /// </summary>
  [SerializeField]
  protected AudioClip m_AmbienceSFXEnd;

  /// <summary>
  /// The background music for this minigame.
  /// </summary>
  [SerializeField]
  protected AudioClip m_BackgroundMusic;

  /// <summary>
  /// The puppet anchor.
  /// </summary>
  [SerializeField]
  protected Transform m_PuppetAnchor;

  /// <summary>
  /// The closing delay timer.
  /// </summary>
  private Timer m_ClosingDelayTimer;

  /// <summary>
  /// The on opening sequence done.
  /// </summary>
  protected System.Action m_OnOpeningSequenceDone;

  /// <summary>
  /// The on closing sequence done.
  /// </summary>
  protected System.Action m_OnClosingSequenceDone;

  /// <summary>
  /// Initializes a new instance of the <see cref="CustomMinigameView"/> class.
  /// </summary>
  public CustomMinigameView()
  {
    // The delay timer exists before Start, so MinigameCompleted can arm it on any instance; it
    // only advances in Update while the game is not paused.
    m_ClosingDelayTimer = new Timer(CLOSING_DELAY);
  }

  /// <summary>
  /// Start method. Initialize variables.
  /// </summary>
  protected override void Start()
  {
    base.Start();

    //set cheat button pos
    int width = Screen.width / 6;
    int height = Screen.height / 8;
    // Cheat button sits centered at the top, one sixth of the screen wide and one eighth tall; at
    // 1920x1080 that is x 800, width 320, height 135.
    m_CheatButtonPosition = new Rect((Screen.width - width) / 2, 0, width, height);

    if (m_ProgressBar != null)
    {
      // Static, so PlayPayoffAnimation uses the bar from the view that ran Start most recently,
      // whichever view is closing.
      m_CurrentProgressBar = m_ProgressBar;
      m_ProgressBar.Init();
    }
  }

  /// <summary>
  /// Update method.
  /// </summary>
  protected override void Update()
  {
    base.Update();

    if (!PauseManager.Instance.IsPaused)
    {
      // The closing delay freezes while paused, so completion waits out the full CLOSING_DELAY of
      // unpaused time.
      m_ClosingDelayTimer.Update();
    }
  }

  /// <summary>
  /// On destroy callback.
  /// </summary>
  protected override void OnDestroy()
  {
    base.OnDestroy();

    // Make sure we stop the ambient loop when this view is destroyed.
    if (!AudioManager.IsInstanceNull)
    {
      // This stops every looping SFX, not only the ambience tag, so loops started elsewhere end
      // here too.
      AudioManager.Instance.StopAllLoopingSFX();
    }
  }

  /// <summary>
  /// Handles the view loaded callback.
  /// </summary>
  public override void OnViewLoaded(Dictionary<string, object> parameters)
  {
    base.OnViewLoaded(parameters);

    // Play background music.
    if (!AudioManager.IsInstanceNull)
    {
      // Current music is always stopped; if no clip is assigned, this minigame runs without music.
      AudioManager.Instance.StopMusic(true);

      if (m_BackgroundMusic != null)
      {
        AudioManager.Instance.PlayMusic(m_BackgroundMusic, true);
      }
    }

    // The puppet anchor is used without a null check, so it must be assigned. The puppet is
    // activated, moved and scaled before the dress-up scene is unloaded.
    SingletonComponent<DressUpFlowManager>.Instance.SetCurrentPuppetActive(true);
    SingletonComponent<DressUpFlowManager>.Instance.MovePuppetTo(m_PuppetAnchor.position);
    SingletonComponent<DressUpFlowManager>.Instance.ScalePuppet(m_PuppetAnchor.localScale);
    SingletonComponent<DressUpFlowManager>.Instance.UnloadDressUpScene();
    SingletonComponent<DressUpFlowManager>.Instance.ResetDressUpCustomization();
    SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayIdleAnimation();
  }

  /// <summary>
  /// Minigame completed.
  /// </summary>
  public virtual void MinigameCompleted()
  {
    // Stop ambient loop and start payoff jingle.
    AudioManager.Instance.StopLoopingSFX(AMBIENT_SFX_TAG, false);

    // Play music cue.
    AudioManager.Instance.PlayMusic(Constants.PAYOFF_JINGLE_SFX_PATH, PAYOFF_JINGLE_VOLUME);

    // Goes through the override below, so the base completion runs only after CLOSING_DELAY.
    OnMinigameComplete();
  }

  /// <summary>
  /// Raises the minigame complete event.
  /// </summary>
  protected override void OnMinigameComplete()
  {
    // Removing first keeps a repeated completion from attaching the handler twice and finishing
    // twice.
    m_ClosingDelayTimer.m_OnDone -= OnDelayComplete;
    m_ClosingDelayTimer.m_OnDone += OnDelayComplete;
    m_ClosingDelayTimer.Start();
  }

  /// <summary>
  /// Raises the delay finished event.
  /// </summary>
  protected void OnDelayComplete()
  {
    // Calls the base version directly, skipping this class's delaying override.
    base.OnMinigameComplete();
  }

  /// <summary>
  /// Handles the opening sequence.
  /// </summary>
  /// <param name="onDone">Action.</param>
  protected override void OnOpeningSequence(System.Action onDone)
  {
    // Stored because the base opening sequence is deferred until the transition finishes.
    m_OnOpeningSequenceDone = onDone;

    if (m_HomeButton != null)
    {
      // TogglePanel dereferences m_HomeButton, hence the null check.
      TogglePanel(true);
    }

    if (m_ProgressBar != null)
    {
      // The bar is initialized again on every opening, not only in Start.
      m_ProgressBar.Init();
      m_ProgressBar.Show();
    }

    SingletonComponent<DressUpFlowManager>.Instance.PuppetSuperPowerEffect.StartEffect();

    // Start ambient loop.
    AudioManager.Instance.PlayLoopingSFX(AMBIENT_SFX_TAG, m_AmbienceSFXStart, m_AmbienceSFXLoop, m_AmbienceSFXEnd);

    // The base opening sequence, and with it onDone, runs only from IntroTransitionDone.
    TransitionManager.Instance.StartOpeningTransition(0.2f, TRANSITION_TIME, IntroTransitionDone);
  }

  /// <summary>
  /// Intros the transition done.
  /// </summary>
  protected void IntroTransitionDone()
  {
    base.OnOpeningSequence(m_OnOpeningSequenceDone);
  }

  /// <summary>
  /// Handles the closing sequence.
  /// </summary>
  protected override void OnClosingSequence(System.Action onDone = null)
  {
    m_OnClosingSequenceDone = onDone;

    // Only a completed minigame plays the payoff before closing; otherwise the base closes
    // immediately.
    if (m_MinigameCompleted)
    {
      PlayPayoffAnimation();
    }
    else
    {
      base.OnClosingSequence(m_OnClosingSequenceDone);
    }
  }

  /// <summary>
  /// Plays the payoff animation.
  /// </summary>
  /// <param name="goBackToIdle">If set to <c>true</c> go back to idle.</param>
  protected virtual void PlayPayoffAnimation(bool goBackToIdle = true)
  {
    if (m_CurrentProgressBar != null)
    {
      m_CurrentProgressBar.PlayRewardParticleSystem();
    }

    // Minigame types without a payoff entry get no animation, no payoff sound and no motivation
    // VO, and close right away.
    if (CHARACTER_ANIMATION_PAYOFF_NAME.ContainsKey(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType))
    {
      PlayPayoffSFX();
      string animationName = CHARACTER_ANIMATION_PAYOFF_NAME[SingletonComponent<DressUpFlowManager>.Instance.MiniGameType];
      // OutroTransitionDone takes the animation name so it fits the completion delegate; it
      // finishes the closing.
      SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(animationName, WrapMode.ClampForever, goBackToIdle, onCompletedDelegate: OutroTransitionDone);
    }
    else
    {
      OutroTransitionDone();
    }
  }

  /// <summary>
  /// Outros the transition done.
  /// </summary>
  protected virtual void OutroTransitionDone(string animationName = null)
  {
    base.OnClosingSequence(m_OnClosingSequenceDone);
  }

  /// <summary>
  /// Toggles the home button panel.
  /// </summary>
  /// <param name="show">If set to <c>true</c> panel will be shown. Hidden otherwise.</param>
  private void TogglePanel(bool show)
  {
    if (show)
    {
      m_HomeButton.Show(true, true);
    }
    else
    {
      m_HomeButton.Hide(true, true);
    }
  }

  /// <summary>
  /// Plays the custom intro VO.
  /// </summary>
  /// <param name="customVOKey">Custom VO key.</param>
  public virtual bool PlayCustomIntroVO(string customVOKey)
  {
    if (m_GameplayController.CurrentMinigameData.CustomVOs.ContainsKey(customVOKey))
    {
      List<VOController.sVOInfo> voData = m_GameplayController.CurrentMinigameData.CustomVOs[customVOKey];
      int voToPlayIndex = Random.Range(0, voData.Count);

      VOController.Instance.PlayVO(voData[voToPlayIndex], OnCustomIntroVOEnded, queue: true);

      return true;
    }
    else
    {
      // A missing key still runs the ended callback, so inactivity timers start either way; only
      // the return value shows nothing played.
      OnCustomIntroVOEnded();
      return false;
    }
  }

  /// <summary>
  /// Raises the custom intro VO ended event.
  /// </summary>
  protected virtual void OnCustomIntroVOEnded()
  {
    InitInactivityTimers();
  }

  /// <summary>
  /// Raises the intro VO ended event.
  /// </summary>
  protected override void OnIntroVOsEnded()
  {
    // The first-launch flag is cleared before the FTUX VO plays, so it plays only once per
    // minigame type. The base intro-end handling is skipped that time, and OnCustomIntroVOEnded
    // starts the inactivity timers instead.
    if (SaveManager.Instance.MinigameFirstLaunch[SingletonComponent<DressUpFlowManager>.Instance.MiniGameType])
    {
      SaveManager.Instance.MinigameFirstLaunch[SingletonComponent<DressUpFlowManager>.Instance.MiniGameType] = false;
      PlayCustomIntroVO(INTRO_FTUX);
    }
    else
    {
      base.OnIntroVOsEnded();
    }
  }

  /// <summary>
  /// Plays the motivation VOs.
  /// </summary>
  public void PlayMotivationVOs()
  {
    // Play motivation VO randomly.
    int randomVO = Random.Range(0, 2);

    // The integer Random.Range excludes its upper bound, so randomVO is 0 or 1 and each branch has
    // an even chance.
    if (randomVO >= 1)
    {
      VOController.Instance.PlayRandomVO(VOData.MINIGAME_GENERAL_MOTIVATION);
    }
    else
    {
      PlayCustomVO(MOTIVATION_VO_KEY);
    }
  }

  /// <summary>
  /// Plays the payoff jump sfx.
  /// </summary>
  protected virtual void PlayPayoffSFX()
  {
    // Play payoff motivation VO.
    PlayMotivationVOs();

    // Play payoff jump sfx.
    m_PuppetPayoffSFX = Resources.Load(PAYOFF_JUMP_SFX_PATH) as AudioClip;

    // Resources.Load returns null for a missing path, and then no jump sound plays. The clip is
    // loaded again on every payoff.
    if (m_PuppetPayoffSFX != null)
    {
      AudioManager.Instance.PlaySFX(m_PuppetPayoffSFX);
    }
  }
}
