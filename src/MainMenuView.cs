/*
 * Runs the main menu screen, choosing the camera zoom, the opening and closing animations,
 * interstitial ads and the voice line from the "FROM", "GameResult" and "ACTION" entries of
 * m_Parameters. Tapping a character button stores it in m_ClickedCharacter and triggers theme
 * selection. The closing sequence then plays the chest-opening clip, waits on
 * m_TreasureChestOpenTimer, and runs a zoom transition before handing back to the base View. After
 * a successful game, m_IsInMainMenuPayoff holds back the prompt, VO and ambience and opens the
 * collection popup; when that popup closes, the matching character is revealed with its joy
 * animation. Update ticks three timers: inactivity hints, repeating snores, and a short lockout
 * for the more-apps and privacy buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using TelraTia.Extensions;

public class MainMenuView : View
{
    /// <summary>
    /// Duration given to m_PromptTimer through StartTime; when it runs out, PlayHintVO plays a
    /// hint.
    /// </summary>
    private const float INACTIVE_TIME = 30;
    /// <summary>
    /// Duration given to m_SnoreTimer; PlaySnoreSFX restarts the timer after each snore, so the
    /// sound repeats at this interval.
    /// </summary>
    private const float SNORE_TIME = 40;
    /// <summary>
    /// Camera size and z used whenever the camera sits on the treasure chest anchor, both when
    /// starting zoomed in and in the closing transition.
    /// </summary>
    private const float ZOOM_ORTHOGRAPHIC_SIZE = 256.0f;
    private const float Z_DEPTH_CAMERA = -500.0f;
    private const float ZOOM_TIME = 0.75f;
    /// <summary>
    /// Added to the z of the revealed character's bounds centre; a centre at z 0 puts the reveal
    /// effect at z -10.
    /// </summary>
    private const float REVEAL_DEPTH_OFFSET = -10.0f;
    private const string AMBIENCE_SFX_TAG = "AmbienceSFX";
    private const string KEY_NATIVE_MOVIE_PLAYER = "NATIVE_MOVIE_PLAYER";

    /// <summary>
    /// Scenes reached by zooming into the chest. Arriving from one of them starts the camera on the
    /// chest and plays the chest clip backwards as the camera zooms out.
    /// </summary>
    private static readonly List<string> ZOOM_OUT_INTRO_SCENES = new List<string>() {
		"THEME_SELECTION",
        "SELECTION_SCENE",
        "POLAROID",
        "PHOTO_TAKING",
    };

    [SerializeField]
    protected UIButton m_TreasureChestButton;
    [SerializeField]
    protected AnimationClip m_OpenTreasureChest;
    [SerializeField]
    protected Animation m_TreasureChestAnimation;
    [SerializeField]
    protected Transform m_TreasureChestZoomAnchor;
    [SerializeField]
    protected UpsellManager m_UpsellManager;
    [SerializeField]
    protected UIPanel m_CurtainUIPanel;
    [SerializeField]
    protected LockableCharacter[] m_Characters;
    [SerializeField]
    protected TouchBlocker m_TouchBlocker;

    [Header("Buttons")]
    [SerializeField]
    protected UIButton m_InfoTabButton;
    [SerializeField]
    protected UIButton m_PrivacyPolicyButton;
    [SerializeField]
    protected UIButton m_CollectionGridButton;
    /// <summary>
    /// Lockout after a more-apps or privacy tap; both buttons stay disabled until it completes, and
    /// it is only ticked while the game is not paused.
    /// </summary>
    private Timer m_MoreAppsPolicyDelayTimer = new Timer(0.5f);

    [Header("SFX/Music")]
    [SerializeField]
    protected AudioClip m_TreasureChestOpenSFX;
    [SerializeField]
    protected AudioClip m_AmbienceSFXStart;
    [SerializeField]
    protected AudioClip m_AmbienceSFXLoop;
    [SerializeField]
    protected AudioClip m_AmbienceSFXEnd;
    [SerializeField]
    protected AudioClip m_SnoreSFX;
    [SerializeField]
    protected AudioClip m_MagicalSwirlSFX;

    [Header("VFX")]
    [FormerlySerializedAs("m_ParticleSystem")]
    [SerializeField]
    protected GameObject m_SelectionParticleSystem;
    [SerializeField]
    protected StarAnimationParticleSystem m_ShrinkParticleSystem;
    [SerializeField]
    protected MagicTwirl m_RevealEffect;

    /// <summary>
    /// Set when a character selection button fires; a non-null value makes StartClosingSequence run
    /// the chest transition instead of the base close.
    /// </summary>
    private LockableCharacter m_ClickedCharacter;
    /// <summary>
    /// Character hidden and then revealed during a payoff; cleared when its joy animation ends or
    /// the view closes.
    /// </summary>
    private LockableCharacter m_JoyCharacter;

    private Timer m_TreasureChestOpenTimer;
    private Timer m_PromptTimer;
    private Timer m_SnoreTimer;

    /// <summary>
    /// Seconds TriggerCollectionPopup waits before opening the collection.
    /// </summary>
    private float m_CollectionPopupDelay = 0.5f;
    /// <summary>
    /// Set in StartOpeningSequence after a successful game, before OnViewOpened reads it. It defers
    /// the prompt timer, VO and ambience to TriggerCollectionPopup and is cleared in OnFocusGain
    /// once the collection closes.
    /// </summary>
    private bool m_IsInMainMenuPayoff;

    protected override void Awake()
    {
        base.Awake();

        // Built with zero duration; StartClosingTransition later starts it with the chest clip's
        // length.
        m_TreasureChestOpenTimer = new Timer(0.0f);
        m_TreasureChestOpenTimer.m_OnDone += OnAnimationChestOpenDone;

        m_PrivacyPolicyButton.ButtonFiredResponse += OnPrivacyPolicyButtonClicked;

        m_PromptTimer = new Timer(0.0f);
        m_PromptTimer.StartTime = INACTIVE_TIME;
        m_PromptTimer.m_OnDone += PlayHintVO;

        m_SnoreTimer = new Timer(0.0f);
        m_SnoreTimer.StartTime = SNORE_TIME;
        // Plain assignment, so this replaces any earlier snore handler rather than adding one.
        m_SnoreTimer.m_OnDone = PlaySnoreSFX;

        m_MoreAppsPolicyDelayTimer.m_OnDone = OnMoreAppsPolicyDelayComplete;
        MoreAppsManager.Instance.moreAppsTappedCallback += OnMoreAppsOrPolicyTapped;

        NativeApp.SetListener(this);

        // Kept off until a payoff, when it blocks input during the wait before the collection
        // popup.
        m_TouchBlocker.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the handlers added in Awake; the IsInstanceNull checks skip managers that no longer
    /// exist.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_TreasureChestOpenTimer != null)
        {
            m_TreasureChestOpenTimer.m_OnDone -= OnAnimationChestOpenDone;
        }

        if (m_PromptTimer != null)
        {
            m_PromptTimer.m_OnDone -= PlayHintVO;
        }

        m_CurtainUIPanel.PanelAnimationComplete = null;
        m_PrivacyPolicyButton.ButtonFiredResponse -= OnPrivacyPolicyButtonClicked;

        if (!AudioManager.IsInstanceNull)
        {
            AudioManager.Instance.StopAllLoopingSFX();
            AudioManager.Instance.StopSFX(m_SnoreSFX);
        }

        if (!MoreAppsManager.IsInstanceNull)
        {
            MoreAppsManager.Instance.moreAppsTappedCallback -= OnMoreAppsOrPolicyTapped;
        }
    }

    /// <summary>
    /// The timers are ticked by hand each frame. Only the button lockout pauses with the game; the
    /// prompt, snore and chest timers keep running while paused.
    /// </summary>
    private void Update()
    {

        if (!PauseManager.Instance.IsPaused)
        {
            m_MoreAppsPolicyDelayTimer.Update();
        }

        if (m_TreasureChestOpenTimer != null)
        {
            m_TreasureChestOpenTimer.Update();
        }

        if (m_PromptTimer != null)
        {
            m_PromptTimer.Update();
        }

        if (m_SnoreTimer != null)
        {
            m_SnoreTimer.Update();
        }
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        SingletonComponent<DressUpFlowManager>.Instance.DestroyTemporaryPuppet();

        if (!m_CurtainUIPanel.gameObject.activeSelf)
        {
            m_CurtainUIPanel.gameObject.SetActive(true);
        }

        AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu1");

        // Coming back from a chest scene, the camera starts on the chest anchor at the zoomed size
        // so the opening transition can zoom back out; any other origin resets to the default
        // camera.
        if (m_Parameters.ContainsKey("FROM")
            && ZOOM_OUT_INTRO_SCENES.Contains(m_Parameters["FROM"] as string))
        {
            SingletonComponent<ZoomManager>.Instance.ZoomOut(
                new Vector3(
                    m_TreasureChestZoomAnchor.position.x,
                    m_TreasureChestZoomAnchor.position.y,
                    Z_DEPTH_CAMERA),
                ZOOM_ORTHOGRAPHIC_SIZE);
        }
        else
        {
            SingletonComponent<ZoomManager>.Instance.ZoomOut(ZoomManager.DEFAULT_CAMERA_POSITION, ZoomManager.BASE_ORTHOGRAPHIC_SIZE);
        }

        // The curtain is hidden at once unless coming from INFO_MENU, where StartOpeningSequence
        // animates it away instead. With no FROM entry, it is left as is.
        if (m_Parameters.ContainsKey("FROM") && !m_Parameters["FROM"].Equals("INFO_MENU"))
        {
            m_CurtainUIPanel.Hide(0.0f, true, true);
        }

		SingletonComponent<DressUpFlowManager>.Instance.UnloadDressUpScene();
		SingletonComponent<DressUpFlowManager>.Instance.ResetDressUpCustomization();
    }

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		// Only a fired CharacterSelectionButton counts; other subjects are passed to the base
		// only.
		if ( subject is CharacterSelectionButton && 
             (subject as CharacterSelectionButton).IsFired(subject, args) )
		{
			AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu2");

			// Stopping the prompt keeps an inactivity hint from playing over the character's VO.
			m_PromptTimer.Stop();
            m_ClickedCharacter = (subject as CharacterSelectionButton).LockableCharacter;
            // The VO name comes from the character's VO-name mapping, giving "CHARACTER_" followed
            // by that name.
            string VOName = string.Format("CHARACTER_{0}",
                                          GameConstants.CHARACTERS_TO_VOCHARACTERNAME[m_ClickedCharacter.Character].ToString());
            PlayUnlockedCharacterTappedVO(VOName);
			FlowManager.Instance.TriggerAction(GameConstants.FLOW_GO_TO_THEME_SELECTION);
            Telemetry.Character_Select(m_ClickedCharacter.Character.ToString().EnumToAssetName());
            if (GenericFunctions.IsPaidUser())
            {
                Telemetry.Character_Select_Paid(m_ClickedCharacter.Character.ToString().EnumToAssetName());
            }
            else
            {
                Telemetry.Character_Select_Trial(m_ClickedCharacter.Character.ToString().EnumToAssetName());
			}
		}
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

        // Only a successful game runs the upsell. That call also fills the locked-character list
        // read at the snore check below, so without it AreCharactersLocked returns false and no
        // snore timer starts.
        if (m_Parameters.ContainsKey("GameResult") && m_Parameters["GameResult"].Equals("GameSuccess"))
        {
            m_UpsellManager.DoUpsellMoment();
        }

		if (!m_IsInMainMenuPayoff)
		{
			m_PromptTimer.Start();
			PlayMainMenuVO();
            PlayBackgroundSounds();
		}

        if (m_UpsellManager.AreCharactersLocked())
        {
            m_SnoreTimer.Start();
        }

        // The "HomeButton" interstitial is shown after a failed game or when returning from any of
        // the four chest scenes.
        if ((m_Parameters.ContainsKey("GameResult") && m_Parameters["GameResult"].Equals("GameFailed")) ||
            (m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals("THEME_SELECTION")) ||
            (m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals("SELECTION_SCENE")) ||
            (m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals("POLAROID")) ||
            (m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals("PHOTO_TAKING")))
        {
            AdvertisementHelper.ShowInterstitial("HomeButton");
        }

        // After intro or splash videos, the "Launch" interstitial is shown only once the first
        // minigame has been completed.
        if (IsComingFromIntroVideos())
        {
			if (SaveManager.Instance.IsFirstMinigameCompleted)
			{
				AdvertisementHelper.ShowInterstitial("Launch");
			}

			SetInitLaunchTelemetryEvents();
        }
			
        // The character matching the dress-up character type is hidden until the reveal. The touch
        // blocker holds input until the coroutine opens the collection, which receives the
        // collection grid button.
        if (m_IsInMainMenuPayoff)
        {
            for (int i = 0; i < m_Characters.Length; i++)
            {
                if (m_Characters[i].Character == SingletonComponent<DressUpFlowManager>.Instance.CharacterType)
                {
                    m_JoyCharacter = m_Characters[i];
                    m_JoyCharacter.HideCharacter();
                }
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "Button", m_CollectionGridButton }
            };
            
            if (m_TouchBlocker != null)
            {
                m_TouchBlocker.gameObject.SetActive(true);
            }

            StartCoroutine(TriggerCollectionPopup(parameters));
        }
	}

	protected override void OnFocusGain()
	{
		base.OnFocusGain();

		// Reads "ACTION" and "FROM" by indexer, so both keys must be present whenever focus
		// returns or the dictionary throws. The reveal runs only when the collection closes during
		// a payoff.
		if (m_Parameters["ACTION"].Equals("CLOSE") && m_Parameters["FROM"].Equals("COLLECTION") && m_IsInMainMenuPayoff)
		{
			m_IsInMainMenuPayoff = false;

            if (m_ShrinkParticleSystem != null)
            {
                m_ShrinkParticleSystem.PlayParticleSystem();
            }

            if (m_RevealEffect != null)
            {
                // Play sfx.
                m_RevealEffect.Play(m_MagicalSwirlSFX);

                // Places the effect at the bottom centre of the character's unlocked bounds. A
                // centre of (2, 5, 0) with min y 3 gives (2, 3, -10).
                Bounds unlockedBounds = m_JoyCharacter.UnlockedBounds;
                Vector3 position = unlockedBounds.center;
                position.y = unlockedBounds.min.y;
                position.z += REVEAL_DEPTH_OFFSET;
                m_RevealEffect.transform.position = position;

                // The reveal ends through OnRevealFinished; without an effect, the character is
                // shown at once.
                m_RevealEffect.Play(null, OnRevealFinished);
            }
            else
            {
                OnRevealFinished();
            }
		}

        // Restarted on every focus gain, so the inactivity delay counts from the moment the menu
        // is back in front.
        m_PromptTimer.Restart();
	}

    /// <summary>
    /// Runs after the reveal effect. When the joy animation ends, OnJoyAnimationComplete clears
    /// m_JoyCharacter and triggers popups.
    /// </summary>
    protected void OnRevealFinished()
    {
        // Show and trigger hero reveal.
        m_JoyCharacter.ShowCharacter();
        m_JoyCharacter.PlayJoyAnimation(OnJoyAnimationComplete);
    }

	protected override void OnFocusLost()
	{
		if (m_PromptTimer.IsStarted)
		{
			m_PromptTimer.Stop();	
		}

		base.OnFocusLost();
	}

    protected override void StartOpeningSequence()
    {
        if (m_Parameters.ContainsKey("FROM"))
        {
            if (ZOOM_OUT_INTRO_SCENES.Contains(m_Parameters["FROM"] as string))
            {
                // The chest clip is set to reverse, placed at its end time and paused there, so
                // the chest shows open while the camera zooms out. OnOpeningSequenceComplete then
                // plays it backwards.
                m_TreasureChestAnimation[m_OpenTreasureChest.name].speed = -1;
                m_TreasureChestAnimation[m_OpenTreasureChest.name].time = m_TreasureChestAnimation[m_OpenTreasureChest.name].length;
                m_TreasureChestAnimation.PauseAnimationOnFirstFrame(m_OpenTreasureChest.name);
                SingletonComponent<TransitionManager>.Instance.StartOpeningTransition(GameConstants.PERCENTAGE_BEFORE_TRANSITION_TIME,
                                                                                      ZOOM_TIME,
                                                                                      null,
                                                                                      OnOpeningSequenceComplete);
            }
            else if (m_Parameters["FROM"].Equals("INFO_MENU"))
            {
                // From the info menu, the curtain animates hidden and
                // OnCurtainUIPanelShowHideDone(true) runs the base opening.
                m_CurtainUIPanel.PanelAnimationComplete = OnCurtainUIPanelShowHideDone;
                m_CurtainUIPanel.Hide(true, true);
            }
            else if (m_Parameters.ContainsKey("GameResult")
                        && m_Parameters["GameResult"].Equals("GameSuccess"))
            {
                // Flag must be set before OnViewOpened, which reads it to start the payoff flow.
                m_IsInMainMenuPayoff = true;
                base.StartOpeningSequence();
            }
            else
            {
                base.StartOpeningSequence();
            }
        }
        else
        {
            base.StartOpeningSequence();
        }

        // Shown on every opening path, and hidden again in StartClosingSequence.
        MoreAppsManager.Instance.ShowMoreAppsButton("MainMenu");
    }

	protected override void StartClosingSequence()
	{
        // Clearing the callbacks stops a joy animation that ends after closing from calling
        // OnJoyAnimationComplete.
        if (m_JoyCharacter != null)
        {
            m_JoyCharacter.ClearAnimationCallbacks();
            m_JoyCharacter = null;
        }

		// Once a character is chosen, the base close is deferred until the chest animation and
		// zoom have finished (OnTransitionComplete).
		if (m_ClickedCharacter != null)
		{
            StartClosingTransition();
        }
        else if (m_Parameters.ContainsKey("ACTION") && m_Parameters["ACTION"].Equals("GO_TO_INFO_MENU"))
		{
			m_CurtainUIPanel.PanelAnimationComplete = OnCurtainUIPanelShowHideDone;
			m_CurtainUIPanel.Show(true, true);
		}
		else
		{
			base.StartClosingSequence();
		}

        MoreAppsManager.Instance.HideMoreAppsButton();
	}

	/// <summary>
	/// Performs the steps OnViewOpened skipped during a payoff, after m_CollectionPopupDelay, then
	/// opens the collection.
	/// </summary>
	private IEnumerator TriggerCollectionPopup(Dictionary<string, object> parameters)
	{
		yield return new WaitForSeconds(m_CollectionPopupDelay);

        if (m_TouchBlocker != null)
        {
            m_TouchBlocker.gameObject.SetActive(false);
        }

		m_PromptTimer.Start();
		PlayMainMenuVO();
        PlayBackgroundSounds();

		FlowManager.Instance.TriggerAction("GO_TO_COLLECTION", parameters);
	}

	/// <summary>
	/// Disables both buttons and restarts the lockout timer; OnMoreAppsPolicyDelayComplete
	/// re-enables them. The more-apps button is looked up among MoreAppsManager's children on each
	/// call.
	/// </summary>
	private void OnMoreAppsOrPolicyTapped()
	{
        var moreAppsButton = MoreAppsManager.Instance.GetComponentInChildren<UIButton>();
        moreAppsButton.m_IsEnabled = false;

		m_PrivacyPolicyButton.m_IsEnabled = false;
		m_MoreAppsPolicyDelayTimer.Restart();
	}

	private void OnMoreAppsPolicyDelayComplete()
	{
        var moreAppsButton = MoreAppsManager.Instance.GetComponentInChildren<UIButton>();
        moreAppsButton.m_IsEnabled = true;
		m_PrivacyPolicyButton.m_IsEnabled = true;
	}

    private void OnJoyAnimationComplete(string animationName)
    {
        m_JoyCharacter = null;
        GenericFunctions.TriggerPopups();
    }

    /// <summary>
    /// Moves the selection particles to the character's x and y, keeping their own z.
    /// </summary>
    private void StartClosingTransition()
    {
        Vector3 particlePosition = m_ClickedCharacter.transform.position;
        particlePosition.z = m_SelectionParticleSystem.transform.position.z;
        m_SelectionParticleSystem.transform.position = particlePosition;

        m_ClickedCharacter.ResetPuppet();
        m_ClickedCharacter.PlaySelectedAnimation();

        m_SelectionParticleSystem.SetActive(true);

        // Forward speed undoes the reverse speed set in StartOpeningSequence. The timer runs for
        // the clip's length, so OnAnimationChestOpenDone fires when the clip ends.
        m_TreasureChestAnimation[m_OpenTreasureChest.name].speed = 1;
        m_TreasureChestAnimation.Play(m_OpenTreasureChest.name);
        m_TreasureChestOpenTimer.Start(m_OpenTreasureChest.length);
        AudioManager.Instance.PlaySFX(m_TreasureChestOpenSFX);
    }

	private void OnPrivacyPolicyButtonClicked()
	{
		// Opens the web view only when the internet is reachable, then applies the same button
		// lockout as a more-apps tap.
		if (LandanoInternetReachability.Instance.IsInternetReachable)
		{
			NativeWebViewManager.NativeWebViewShowView("http://www.kidsgames.example/?p=privacy&hide_topbar=yes");
			OnMoreAppsOrPolicyTapped();
		}
		else
		{
			GenericFunctions.ShowNoInternetPopup();
		}
	}

	private void OnAnimationChestOpenDone()
	{
		TreasureChestTransition();
	}

    /// <summary>
    /// Zooms onto the chest anchor. OnTransitionComplete then resets the camera to its default and
    /// runs the base close.
    /// </summary>
    private void TreasureChestTransition()
    {
        SingletonComponent<TransitionManager>.Instance.StartClosingTransition(GameConstants.PERCENTAGE_BEFORE_TRANSITION_TIME,
                                                                              ZOOM_TIME,
                                                                              ZOOM_ORTHOGRAPHIC_SIZE,
                                                                              new Vector3(
                                                                                  m_TreasureChestZoomAnchor.position.x,
                                                                                  m_TreasureChestZoomAnchor.position.y,
                                                                                  Z_DEPTH_CAMERA),
                                                                              OnTransitionComplete);
    }

    private void OnTransitionComplete()
    {
        SingletonComponent<ZoomManager>.Instance.ZoomOut(ZoomManager.DEFAULT_CAMERA_POSITION, ZoomManager.BASE_ORTHOGRAPHIC_SIZE);

        base.StartClosingSequence();
    }

    private void PlaySnoreSFX()
    {
        AudioManager.Instance.PlaySFX(m_SnoreSFX);
        // Restarting here makes snores repeat for as long as the view exists.
        m_SnoreTimer.Restart();
    }

    private void PlayBackgroundSounds()
    {
        // Start, loop and end clips are grouped under one tag; OnDestroy stops them with
        // StopAllLoopingSFX.
        AudioManager.Instance.PlayLoopingSFX(
            AMBIENCE_SFX_TAG,
            m_AmbienceSFXStart,
            m_AmbienceSFXLoop,
            m_AmbienceSFXEnd,
            1.0f,
            false);
    }

	/// <summary>
	/// Checked in priority order: first minigame just completed (which also saves the flag), intro
	/// videos, info menu after a purchase, dream bubble shown, then any return from a payoff. If
	/// none matches, no VO plays.
	/// </summary>
	private void PlayMainMenuVO()
	{
		if (FlowManager.Instance.FromViewKey == "PAYOFF_SEQUENCE" && !SaveManager.Instance.IsFirstMinigameCompleted)
		{
			SaveManager.Instance.IsFirstMinigameCompleted = true;
			// If user just played his first minigame.
			PlayFirstMinigameCompletedWelcomeFTUXVO();
		}
        else if (IsComingFromIntroVideos())
		{
			// If the user just played intro video
			PlayWelcomeFTUXVOs();
		}
        else if (FlowManager.Instance.FromViewKey == "INFO_MENU" &&
                    SaveManager.Instance.LastCharacterBought != string.Empty)
        {
            PlayUnlockedCharacterVO(SaveManager.Instance.LastCharacterBought);
        }
        else if (m_UpsellManager.BubbleShown)
        {
            PlayDreamBubbleVO(m_UpsellManager.DreamBubbleCharacter);
        }
        else if (FlowManager.Instance.FromViewKey == "PAYOFF_SEQUENCE")
		{
			PlayFromMinigameWelcomeVO();
        }
	}
	
	private void PlayWelcomeFTUXVOs()
	{
		VOController.Instance.PlayRandomVO(VOData.MAIN_MENU_WELCOME_FTUX_VO);
	}
	
	private void PlayFromMinigameWelcomeVO()
	{
        // Pools both welcome lists so one random entry is picked; MAIN_MENU_WELCOME_01 is added
        // only while characters are locked.
        var VOList = new List<VOController.sVOInfo>();
        VOList.AddRange(VOData.MAIN_MENU_WELCOME_VO);
        VOList.AddRange(VOData.MAIN_MENU_DRESSED_WELCOME_VO);

        if (m_UpsellManager.AreCharactersLocked())
        {
            VOList.Add(VOData.MAIN_MENU_WELCOME_01);
        }

        VOController.Instance.PlayRandomVO(VOList);
	}
	
	private void PlayFirstMinigameCompletedWelcomeFTUXVO()
	{
		VOController.Instance.PlayVO(VOData.FIRST_MINIGAME_COMPLETED_WELCOME_FTUX);
	}

	private void PlayHintVO()
	{
		// The prompt timer restarts only when the hint finishes, so hints never overlap. A random
		// unlocked character also plays its incentive animation.
		VOController.Instance.PlayRandomVOWithCallback(VOData.MAIN_MENU_INACTIVE_HINT.ToArray(), m_PromptTimer.Restart);
        PlaySelectMeAnimation();
	}
    
    private void PlayUnlockedCharacterVO(string character)
    {
        // A character string "X" becomes the VO name "X_INTRO".
        var VOName = string.Format("{0}_INTRO", character);
        PlayUnlockedCharacterTappedVO(VOName);
    }

    private void PlayDreamBubbleVO(GameEnums.eCharacters character)
    {
        // Maps the character to its minigame and then to a VO minigame name, giving
        // "WELCOME_BACK_{name}_DREAM_BUBBLE".
        GameEnums.eMinigames minigame = GameConstants.CHARACTERS_TO_MINIGAME[character];
        GameEnums.eVOMinigameNames vOMinigame = GameConstants.MINIGAMES_TO_VOMINIGAMENAME[minigame];
        string VOName = string.Format("WELCOME_BACK_{0}_DREAM_BUBBLE", vOMinigame.ToString());
        PlayUnlockedCharacterTappedVO(VOName);
    }

    private void PlayUnlockedCharacterTappedVO(string VOName)
    {
        VOController.sVOInfo voInfo = new VOController.sVOInfo(VOName, false, true);
        VOController.Instance.PlayVO(voInfo);
    }

    private void OnOpeningSequenceComplete()
    {
        // With the speed still at -1 from StartOpeningSequence, playing from the end time runs the
        // clip backwards before the base opening starts.
        AnimationState animationState = m_TreasureChestAnimation[m_OpenTreasureChest.name];
        animationState.time = animationState.length;
        m_TreasureChestAnimation.Play(m_OpenTreasureChest.name);
        base.StartOpeningSequence();
    }

    private void OnCurtainUIPanelShowHideDone(bool isHidden)
    {
        // True comes from the opening path (curtain hidden); false comes from the closing path
        // (curtain shown).
        if (isHidden)
        {
            base.StartOpeningSequence();
        }
        else
        {
            base.StartClosingSequence();
        }
    }

    private void PlaySelectMeAnimation()
    {
        var characters = new List<LockableCharacter>();
        for (int i = 0; i < m_Characters.Length; i++)
        {
            if (m_Characters[i].IsUnlocked)
            {
                characters.Add(m_Characters[i]);
            }
        }

        // With no unlocked characters, nothing plays.
        if (characters.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0,characters.Count);
            characters[randomIndex].PlayIncentiveAnimation();
        }
    }

    private void SetInitLaunchTelemetryEvents()
    {
        Telemetry.Timer_IAPFirstServed_Start_Timer();
    }

    /// <summary>
    /// True only for a FROM value of "INTRO", "SPLASH" or the native movie player key.
    /// </summary>
    private bool IsComingFromIntroVideos()
    {
        if (m_Parameters.ContainsKey("FROM"))
        {
            if (m_Parameters["FROM"].Equals("INTRO") ||
                m_Parameters["FROM"].Equals("SPLASH") ||
                m_Parameters["FROM"].Equals(KEY_NATIVE_MOVIE_PLAYER))
            {
                return true;
            }
        }

        return false;
    }

    private void OnOpenUrl(string json)
    {
        if (json != null)
        {
            
            var splits = json.Split("/"[0]);

            if (splits.Length >= 3 && !string.IsNullOrEmpty(splits[2]))
            {
                if (splits[2] == "store")
                {
                    GenericFunctions.GoToStore(hideTopBar: true);
                }
            }
        }
    }


}
