/*
 * Runs the dress-up hub screen where the puppet stands before a body-part choice. Loading sets up
 * pulse hints and voice lines for each part not yet customized, loads assets, and places the
 * puppet for tablet or phone. Opening zooms or transitions in, then shows either the play button
 * with a drumroll and a repeating rope hint, or the home button. When the rope passes its
 * threshold, every hint stops and the flow moves to photo taking. When focus returns from photo
 * taking, Update loads the minigame once.
 */
using TelraTia.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class CustomizationSelectionView : View
{
    #region Constants

    /// <summary>
    /// Zero seconds pass between the end of one pulse hint and the start of the next.
    /// </summary>
    private const float HINT_WAIT_TIME = 0f;
    private const float DELAY_AFTER_PROPS_ANIMATION = 0.5f;
    /// <summary>
    /// Used twice: as the pause after each rope hint voice line, and as the gap added after each
    /// rope hint animation.
    /// </summary>
    private const float ROPE_PROMPT_HINT_TIME = 5f;
    private const float DRESSUP_INTRO_REPEAT_TIME = 5f;
    private const string DRUMROLL_SFX_TAG = "DrumrollSFX";

    #endregion Constants

    #region Inspector variables

    [SerializeField]
    protected UIPanel m_PlayButtonUIPanel;

    [SerializeField]
    protected BodyPartHint m_Hint;

    [SerializeField]
    protected SpringUIPanel m_HomeButtonUIPanel;

    [SerializeField]
    protected Animation m_RopeHintAnimation;

    [SerializeField]
    protected AnimationClip m_RopeHintAnimationClip;

    [SerializeField]
    protected GameObject m_IpadButtons;

    [SerializeField]
    protected GameObject m_IphoneButtons;

    [Header("SFX")]

    [SerializeField]
    protected AudioClip[] m_MagicalTwirlSFX;

    [SerializeField]
    protected AudioClip m_DrumRollStart;

    [SerializeField]
    protected AudioClip m_DrumRollLoop;

    [SerializeField]
    protected AudioClip m_DrumRollEnd;

    [SerializeField]
    protected AudioClip m_ChimesStart;

    [SerializeField]
    protected AudioClip m_ChimesLoop;

    [SerializeField]
    protected AudioClip m_ChimesEnd;

    [Header("VFX")]
    [SerializeField]
    protected MagicTwirl m_MagicalTwirl;

    #endregion Inspector variables

    #region Member variables

    /// <summary>
    /// Anchors are read by index: 0 marks hair, 1 the dress and 2 the shoes, as used in
    /// SetUpBodyPartHints.
    /// </summary>
    [SerializeField]
    protected List<Transform> m_IpadPulseHintAnchors = new List<Transform>();

    [SerializeField]
    protected List<Transform> m_IphonePulseHintAnchors = new List<Transform>();

    /// <summary>
    /// Pool of anchors for parts still to customize, minus the one currently pulsing when more than
    /// one part is left.
    /// </summary>
    private List<Transform> m_PulsHintTransforms = new List<Transform>();
    /// <summary>
    /// Anchor taken out of the pool for the current hint; it is put back before the next pick.
    /// </summary>
    private Transform m_CurrentHintTransform = null;
    /// <summary>
    /// Set in SetUpBodyPartHints and not decremented anywhere in this view.
    /// </summary>
    private int m_BodyPartsLeft = 0;
    /// <summary>
    /// Set by GainFocus on return from photo taking; Update then loads the minigame.
    /// </summary>
    private bool m_IsGoingToMinigame = false;
    /// <summary>
    /// Guards Update so the minigame load is requested only once, even though Update runs every
    /// frame.
    /// </summary>
    private bool m_HasFiredMinigame = false;
    private Timer m_HintWaitTimer;
    /// <summary>
    /// Set when a body-part button fires; it makes StartClosingSequence wait for the delay timer.
    /// </summary>
    private bool m_IsGoingtoCustomization;
    private Timer m_RopePromptTimer;
    private Timer m_DelayAfterPropsTimer = new Timer(DELAY_AFTER_PROPS_ANIMATION);
    private Timer m_RopeHintAnimationTimer;
    private List<VOController.sVOInfo> m_MissingBodyPartVOs = new List<VOController.sVOInfo>();
    /// <summary>
    /// Puppet placement per device, applied in Init. The tablet spot is 18.8 units higher and is
    /// paired with a 0.8 scale.
    /// </summary>
    private readonly Vector3 PUPPET_POSITION_IPHONE = new Vector3(-300f, 7f, -50f);
    private readonly Vector3 PUPPET_POSITION_IPAD = new Vector3(-300f, 25.8f, -50f);
    private List<Transform> m_PulseHintAnchors = new List<Transform>();
    private Timer m_DressupIntroTimer = new Timer(DRESSUP_INTRO_REPEAT_TIME);

    #endregion Member variables

    #region Initializers

    protected override void Awake()
    {
        base.Awake();
        m_HintWaitTimer = new Timer(HINT_WAIT_TIME);
        m_HintWaitTimer.m_OnDone += OnHintWaitTimerCompleted;
        m_HintWaitTimer.IsHandlingPauseManager = true;

        m_DelayAfterPropsTimer.m_OnDone += OnDelaytTimerComplete;
        m_DelayAfterPropsTimer.IsHandlingPauseManager = true;

        m_RopePromptTimer = new Timer(ROPE_PROMPT_HINT_TIME);
        m_RopePromptTimer.m_OnDone += PlayRopeHintVO;

        m_RopeHintAnimationTimer = new Timer(0f);
        m_RopeHintAnimationTimer.IsHandlingPauseManager = true;
        m_RopeHintAnimationTimer.m_OnDone += OnRopeAnimationDoneTimerDone;

        // The device type picks the hint anchor list and hides the other device's button set. This
        // happens in Awake so that SetUpBodyPartHints later reads the right list.
        if (HardwareManager.Instance.IsTablet())
        {
            m_PulseHintAnchors = m_IpadPulseHintAnchors;
            m_IphoneButtons.SetActive(false);
        }
        else
        {
            m_PulseHintAnchors = m_IphonePulseHintAnchors;
            m_IpadButtons.SetActive(false);
        }

        m_DressupIntroTimer.IsHandlingPauseManager = true;
        m_DressupIntroTimer.m_OnDone += PlayDressUpIntro;
    }

    private void Update()
    {
        if (m_HintWaitTimer != null)
        {
            m_HintWaitTimer.Update();
        }

        if (m_RopePromptTimer != null)
        {
            m_RopePromptTimer.Update();
        }

        if (m_RopeHintAnimationTimer != null)
        {
            m_RopeHintAnimationTimer.Update();
        }

        if (m_DressupIntroTimer != null)
        {
            m_DressupIntroTimer.Update();   
        }

        // Runs from Update rather than GainFocus. The PHOTO entry, if present, is copied into a
        // fresh parameter set for the minigame.
        if (m_IsGoingToMinigame && !m_HasFiredMinigame) 
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (m_Parameters.ContainsKey("PHOTO"))
            {
                param.Add("PHOTO", m_Parameters["PHOTO"]);
            }
            m_HasFiredMinigame = true;
            GameplayController.Instance.LoadMinigame("MainScene", SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName(), true, param);
        }

        m_DelayAfterPropsTimer.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_HintWaitTimer != null)
        {
            m_HintWaitTimer.m_OnDone -= OnHintWaitTimerCompleted;
        }
        if(m_RopeHintAnimationTimer != null)
        {
            m_RopeHintAnimationTimer.m_OnDone -= OnRopeAnimationDoneTimerDone;
        }
        if(m_RopePromptTimer != null)
        {
            m_RopePromptTimer.m_OnDone -= PlayRopeHintVO;
        }
        if(m_DressupIntroTimer != null)
        {
            m_DressupIntroTimer.m_OnDone -= PlayDressUpIntro;
        }

        // This timer is created with its field, so it needs no null check.
        m_DelayAfterPropsTimer.m_OnDone -= OnDelaytTimerComplete;
        // Nulling the list makes a late PlayMissingBodyPartVO callback do nothing after
        // destruction.
        if (m_MissingBodyPartVOs != null)
        {
            m_MissingBodyPartVOs.Clear();
            m_MissingBodyPartVOs = null;
        }
    }

    #endregion Initializers

    #region Event handlers

    protected void OnDelaytTimerComplete()
    {
        // When heading to the minigame, the puppet is hidden before the view closes.
        if (m_IsGoingToMinigame)
        {
            SingletonComponent<DressUpFlowManager>.Instance.SetCurrentPuppetActive(false);
        }

        base.StartClosingSequence();
    }

    #endregion Event handlers

    #region Public members

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);
        AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu3", true);
        // Hints must be set up before PlayBodyPartHints runs on opening; the anchor list it reads
        // was chosen in Awake.
        SetUpBodyPartHints();
        SingletonComponent<DressUpFlowManager>.Instance.LoadDressUpAssets();
        Init();
    }

    public override void GainFocus(Dictionary<string, object> parameters)
    {
        // The parameters must contain a FROM key, because the Dictionary indexer throws otherwise.
        if (parameters["FROM"].Equals("PHOTO_TAKING"))
        {
            m_IsGoingToMinigame = true;
        }

        // An existing PHOTO entry is kept rather than overwritten.
        if (parameters.ContainsKey("PHOTO") && !m_Parameters.ContainsKey("PHOTO"))
        {
            m_Parameters.Add("PHOTO", parameters["PHOTO"]);
        }

        base.GainFocus(parameters);
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is DraggableThresholdItem && args is DraggableThresholdItem.TouchState)
        {
            // Passing the branch point only ends the drumroll loop; the pull itself is handled at
            // the threshold.
            if ((DraggableThresholdItem.TouchState)args == DraggableThresholdItem.TouchState.PAST_BRANCH_POINT)
            {
                AudioManager.Instance.StopLoopingSFX(DRUMROLL_SFX_TAG);
            }
            else if ((DraggableThresholdItem.TouchState)args == DraggableThresholdItem.TouchState.PAST_THRESHOLD)
            {
                m_HintWaitTimer.Stop();
                m_RopePromptTimer.Stop();
                // Unsubscribing means a later restart of the prompt timer, such as from a voice
                // line's completion callback, can no longer replay the rope hint.
                m_RopePromptTimer.m_OnDone -= PlayRopeHintVO;
                m_RopeHintAnimationTimer.Stop();
                m_DressupIntroTimer.Stop();
                SingletonComponent<DressUpFlowManager>.Instance.SavePuppetState();
                if (!VOController.IsInstanceNull)
                {
                    VOController.Instance.StopVO();
                }
                AudioManager.Instance.PlayLoopingSFX("ChimesSFX", m_ChimesStart, m_ChimesLoop, m_ChimesEnd, 1f);
                FlowManager.Instance.TriggerAction("GO_TO_PHOTO_TAKING");
                // The pull is logged once in general and once as paid or trial, each tagged with
                // the minigame's asset name.
                Telemetry.Rope_Pulled(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName());
                if (GenericFunctions.IsPaidUser())
                {
                    Telemetry.Rope_Pulled_Paid(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName());
                }
                else
                {
                    Telemetry.Rope_Pulled_Trial(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName());
                }
            }
        }
        else if (subject is BodyPartSelectionButton && ((BodyPartSelectionButton)subject).IsFired(subject, args))
        {
            m_IsGoingtoCustomization = true;
            AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu3", true);
        }
    }

    #endregion Public members

    #region Private members

    protected void Init()
    {
        SingletonComponent<DressUpFlowManager>.Instance.SetCurrentPuppetActive(true);

        if (HardwareManager.Instance.IsTablet())
        {
            SingletonComponent<DressUpFlowManager>.Instance.MovePuppetTo(PUPPET_POSITION_IPAD);
            SingletonComponent<DressUpFlowManager>.Instance.ScalePuppet(new Vector3(0.8f, 0.8f, 1f));
        }
        else
        {
            SingletonComponent<DressUpFlowManager>.Instance.MovePuppetTo(PUPPET_POSITION_IPHONE);
            SingletonComponent<DressUpFlowManager>.Instance.ScalePuppet(Vector3.one);
        }

        SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayIdleAnimation();
    }

    protected override void StartOpeningSequence()
    {
        if(m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals("THEME_SELECTION"))
        {
            // Coming from theme selection uses the transition manager; any other source zooms the
            // camera out and plays the puppet's reaction at once. Both paths end in OnZoomOutDone.
            SingletonComponent<TransitionManager>.Instance.StartOpeningTransition(GameConstants.PERCENTAGE_BEFORE_TRANSITION_TIME, 1f, OnZoomOutDone);
        }
        else
        {
            SingletonComponent<ZoomManager>.Instance.ZoomOut(ZoomManager.DEFAULT_CAMERA_POSITION, ZoomManager.BASE_ORTHOGRAPHIC_SIZE, ZoomManager.ZOOM_TIME, OnZoomOutDone);
            PlayDressUpReaction();
        }
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();
        PlayVOs();
        PlayBodyPartHints();
    }

    protected override void StartClosingSequence()
    {
        // The home button hides in every case, before the two closing paths split.
        m_HomeButtonUIPanel.Hide(true, true);
        if (m_IsGoingtoCustomization)
        {
            OnPropsAnimationCompleted();
        }
        else
        {
            base.StartClosingSequence();
        }
    }

    private void OnPropsAnimationCompleted()
    {
        m_DelayAfterPropsTimer.Start();
    }

    /// <summary>
    /// Picks the next anchor so the same part never pulses twice in a row while two or more remain.
    /// Example: the pool [hair, dress, shoes] at index 1 pulses the dress and leaves [hair, shoes].
    /// The next pick at index 1 pulses shoes; the dress is then re-added, leaving [hair, dress].
    /// </summary>
    private void PlayRandomUnselectedBodyPartHint()
    {
        // With one part left, the pool holds a single anchor that stays in place and pulses every
        // time.
        if(m_BodyPartsLeft == 1)
        {
            m_Hint.transform.position = m_PulsHintTransforms[0].position;
            m_Hint.PlayPulseAnimation(OnPlayPulseHintCompleted);
        }
        else
        {
            // The integer overload of Random.Range excludes its upper bound, so index is always a
            // valid position.
            int index = UnityEngine.Random.Range(0, m_PulsHintTransforms.Count);
            m_Hint.transform.position = m_PulsHintTransforms[index].position;
            m_Hint.PlayPulseAnimation(OnPlayPulseHintCompleted);
            // The previous anchor is appended after index is chosen, so index still points at the
            // picked entry.
            if (m_CurrentHintTransform != null && !m_PulsHintTransforms.Contains(m_CurrentHintTransform))
            {
                m_PulsHintTransforms.Add(m_CurrentHintTransform);
            }
            m_CurrentHintTransform = m_PulsHintTransforms[index];
            m_PulsHintTransforms.RemoveAt(index);
        }
    }

    /// <summary>
    /// Continues the hint loop: hide the hint, wait HINT_WAIT_TIME, then pulse another part through
    /// OnHintWaitTimerCompleted.
    /// </summary>
    private void OnPlayPulseHintCompleted(BodyPartHint hint)
    {
        hint.StopPulseAnimation();
        m_HintWaitTimer.Start();
    }

    private void OnHintWaitTimerCompleted()
    {
        PlayRandomUnselectedBodyPartHint();
    }

    /// <summary>
    /// Each unfinished part adds its missing-part voice line, its anchor and one to the count.
    /// Example: with hair done but dress and shoes not, the VOs are [dress, shoes], the anchors are
    /// indexes [1, 2] and the count is 2.
    /// </summary>
    private void SetUpBodyPartHints()
    {
        if (!SingletonComponent<DressUpFlowManager>.Instance.IsHairCustomizationCompleted)
        {
            m_MissingBodyPartVOs.Add(VOData.DRESSUP_MISSING_HAIR);
            m_PulsHintTransforms.Add(m_PulseHintAnchors[0]);
            m_BodyPartsLeft++;
        }
        if (!SingletonComponent<DressUpFlowManager>.Instance.IsClothingCustomizationCompleted)
        {
            m_MissingBodyPartVOs.Add(VOData.DRESSUP_MISSING_DRESS);
            m_PulsHintTransforms.Add(m_PulseHintAnchors[1]);
            m_BodyPartsLeft++;
        }
        if (!SingletonComponent<DressUpFlowManager>.Instance.IsShoeCustomizationCompleted)
        {
            m_MissingBodyPartVOs.Add(VOData.DRESSUP_MISSING_SHOES);
            m_BodyPartsLeft++;
            m_PulsHintTransforms.Add(m_PulseHintAnchors[2]);
        }
    }

    private void PlayDressUpReaction()
    {
        bool playTwirl =  SingletonComponent<DressUpFlowManager>.Instance.IsShoeCustomizationCompleted ||
                          SingletonComponent<DressUpFlowManager>.Instance.IsClothingCustomizationCompleted ||
                          SingletonComponent<DressUpFlowManager>.Instance.IsHairCustomizationCompleted;
        if (playTwirl)
        {
            // The twirl sound is chosen by how many parts are done, so two completed parts play
            // entry 1. The array therefore needs one clip for each possible count.
            m_MagicalTwirl.Play(m_MagicalTwirlSFX[SingletonComponent<DressUpFlowManager>.Instance.NumberBodyPartsCompleted - 1]);
        }

        // All three parts done plays the joy reaction; at least one but fewer than three plays the
        // first reaction name.
        if (SingletonComponent<DressUpFlowManager>.Instance.IsShoeCustomizationCompleted && 
            SingletonComponent<DressUpFlowManager>.Instance.IsClothingCustomizationCompleted &&
             SingletonComponent<DressUpFlowManager>.Instance.IsHairCustomizationCompleted)
        {
            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("JoyReactionDressUp", WrapMode.Once, true);
        }
        else if (SingletonComponent<DressUpFlowManager>.Instance.IsShoeCustomizationCompleted ||
            SingletonComponent<DressUpFlowManager>.Instance.IsClothingCustomizationCompleted ||
                 SingletonComponent<DressUpFlowManager>.Instance.IsHairCustomizationCompleted)
        {
            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(PuppetAnimationConstants.DRESS_UP_REACTION_ANIMATION_NAMES[0], WrapMode.Once, true);
        }
    }

    private void PlayBodyPartHints()
    {
        if (m_PulsHintTransforms.Count > 0)
        {
            PlayRandomUnselectedBodyPartHint();
        }
    }

    private void OnOpeningSequenceCompleted()
    {
        base.StartOpeningSequence();
    }

    private void OnZoomOutDone()                                                                
    {
        // When all customization is done, the music gives way to a looping drumroll and the play
        // button shows; its show callback starts the rope hint.
        if (SingletonComponent<DressUpFlowManager>.Instance.IsCustomizationComplete)
        {
            m_PlayButtonUIPanel.PanelAnimationComplete = OnPlayButtonShowComplete;
            m_PlayButtonUIPanel.Show(true, true);
            AudioManager.Instance.StopMusic();
            AudioManager.Instance.PlayLoopingSFX(DRUMROLL_SFX_TAG, m_DrumRollStart, m_DrumRollLoop, m_DrumRollEnd);
        }
        else
        {
            m_HomeButtonUIPanel.Show(true, true);
        }
        // Either branch then hands over to the base opening sequence.
        OnOpeningSequenceCompleted();
    }

    private void OnPlayButtonShowComplete(bool isHidden)
    {
        // Only a completed show, not a hide, starts the rope hint.
        if(!isHidden)
        {
            PlayRopeHintAnimation();
        }
    }

    private void OnRopeHintTimerDone()
    {
        PlayRopeHintAnimation();
    }

    private void PlayRopeHintAnimation()
    {
        m_RopeHintAnimation.Play(m_RopeHintAnimationClip.name);
        // The timer spans the clip plus ROPE_PROMPT_HINT_TIME and calls back here, so the
        // animation repeats. For example, a 1.5 s clip replays every 6.5 s until the rope is
        // pulled.
        m_RopeHintAnimationTimer.Start(m_RopeHintAnimationClip.length + ROPE_PROMPT_HINT_TIME);
    }

    private void OnRopeAnimationDoneTimerDone()
    {
        PlayRopeHintAnimation();
    }

    private void PlayDressUpIntro()
    {
        // Restarting the intro timer when the line finishes makes the intro repeat
        // DRESSUP_INTRO_REPEAT_TIME seconds after each playback, until the rope threshold stops
        // it.
        VOController.Instance.PlayVO(VOData.DRESSUP_INTRO_FTUX, m_DressupIntroTimer.Restart);
    }

    private void PlayVOs()
    {
        // Branch order matters: coming from theme selection plays the intro loop even when
        // customization is complete.
        if (FlowManager.Instance.FromViewKey == "THEME_SELECTION")
        {
            PlayDressUpIntro();
        }
        else if (FlowManager.Instance.FromViewKey == "ACESSORIES_CUSTOMIZATION" && !SingletonComponent<DressUpFlowManager>.Instance.IsCustomizationComplete)
        {
            // Back from accessories with parts missing, a welcome-back line is followed by a
            // missing-part line.
            VOController.Instance.PlayRandomVOWithCallback(VOData.BACK_TO_DRESSUP.ToArray(), PlayMissingBodyPartVO);
        }
        else if (SingletonComponent<DressUpFlowManager>.Instance.IsCustomizationComplete)
        {
            // With everything done, the rope prompt timer starts after the rope pull line
            // finishes, which leads into PlayRopeHintVO.
            VOController.Instance.PlayRandomVOWithCallback(VOData.DRESSUP_ROPE_PULL.ToArray(), m_RopePromptTimer.Start);
        }
    }

    private void PlayRopeHintVO()
    {
        // Restarting the prompt timer when the line ends repeats the rope hint
        // ROPE_PROMPT_HINT_TIME seconds after each line.
        VOController.Instance.PlayRandomVOWithCallback(VOData.DRESSUP_PULL_ROPE_HINT.ToArray(), m_RopePromptTimer.Restart);
    }

    private void PlayMissingBodyPartVO()
    {
        // Needs at least one missing part and a list not cleared by OnDestroy.
        if (m_BodyPartsLeft >= 1 && m_MissingBodyPartVOs != null) 
        {
            VOController.Instance.PlayRandomVO(m_MissingBodyPartVOs);
        }
    }
    #endregion Private members
}
