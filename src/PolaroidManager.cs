/*
 * Slides a photo card in from the left, plays a jingle, and slides it out to the right when
 * closed, then calls back the owner. Init sets the texture and callback and calls Show, which
 * tweens the card to centre and starts a timer sized to the jingle; Update ticks that timer so
 * main-menu music resumes afterwards. The close button and close collider both go through
 * OnButtonCloseClicked, which logs telemetry, runs the optional close callback, then Hide, whose
 * tween ends in OnPolaroidHidden. The back button instead fades out and jumps to the main menu.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Has several states and then calls back
/// </summary>
public class PolaroidManager : MonoBehaviour
{
    #region Constants
    protected const float POLAROID_MOVE_TIME = 1.0f;
    #endregion

    #region Editor Data

    public UIButton m_SaveButton;
    [SerializeField] protected Renderer m_Image;
    [SerializeField] protected float m_PolaroidViewTime = 2.0f;
    [SerializeField] protected AudioClip m_PolaroidShowSFX;
    [SerializeField] protected AudioClip m_PolaroidHideSFX;
    [SerializeField] protected AudioClip m_PolaroidJingle;
    [SerializeField] protected UIButton m_CloseButton;
    [SerializeField] protected UIButton m_CloseCollider;
    [SerializeField] protected UIButton m_DownloadButton;
    private System.Action m_OnPolaroidCompleteCallback;
    private bool m_IsHidding = false;

    #endregion

    #region Private Data
    /// <summary>
    /// Horizontal distance off centre: the card starts at -1250 and leaves to +1250, both at depth
    /// -100.
    /// </summary>
    private float m_HiddenOffset = 1250.0f;
    private float m_ZPos = -100.0f;
    private Timer m_JingleLenghtTimer;
    private System.Action m_CloseButtonClickedCallback; 
    #endregion

    public System.Action CloseButtonClickedCallback
    {
        get { return m_CloseButtonClickedCallback; }
        set { m_CloseButtonClickedCallback = value; }
    }

    #region Monobehaviour Callbacks
    void Awake()
    {
        m_CloseButton.ButtonFiredResponse += OnButtonCloseClicked;
        m_CloseCollider.ButtonFiredResponse += OnButtonCloseClicked;
        // The collider only accepts taps after Init has shown a photo.
        m_CloseCollider.m_IsEnabled = false;

        // Timer length is fixed at the jingle clip's length, so m_PolaroidJingle must be assigned
        // before Awake runs.
        m_JingleLenghtTimer = new Timer(m_PolaroidJingle.length);
        m_JingleLenghtTimer.m_OnDone += OnJingleComplete;

        FlowManager.Instance.OnBackButtonPressed += FadeFlashManager;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_JingleLenghtTimer != null)
        {
            m_JingleLenghtTimer.Update();
        }
    }

    void OnDestroy()
    {
        //remove button callbacks on destroy
        m_CloseButton.ButtonFiredResponse -= OnButtonCloseClicked;
        m_CloseCollider.ButtonFiredResponse -= OnButtonCloseClicked;
        FlowManager.Instance.OnBackButtonPressed -= FadeFlashManager;

        if (m_JingleLenghtTimer != null)
        {
            m_JingleLenghtTimer.m_OnDone -= OnJingleComplete;
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Sets the polaroid's picture and goes into the state required
    /// </summary>
    /// <param name="texture"></param>
    public void Init(Texture2D texture, System.Action completeCallback)
    {
        transform.position = new Vector3(-m_HiddenOffset, 0f, m_ZPos);
        m_Image.material.SetTexture("_MainTex", texture);
        m_OnPolaroidCompleteCallback = completeCallback;
        m_CloseCollider.m_IsEnabled = true;
        Show();
    }

    /// <summary>
    /// Hides Polaroid
    /// </summary>
    public void Hide()
    {
        // m_IsHidding is never reset in this class, so hiding runs at most once per instance and
        // later close taps do nothing.
        if (!m_IsHidding)
        {
            m_IsHidding = true;
            m_CloseButton.m_IsEnabled = false;
            m_CloseCollider.m_IsEnabled = false;
            m_DownloadButton.m_IsEnabled = false;

            // iTween calls OnPolaroidHidden by name when the move ends, so renaming that method
            // breaks the completion callback.
            MovePolaroid(new Vector3(m_HiddenOffset, 0f, m_ZPos), "OnPolaroidHidden");
			
			AudioManager.Instance.PlaySFX(m_PolaroidHideSFX);
        }
    }    

    #endregion

    #region Private Functions

    #region CloseCollider callbacks
    private void FadeFlashManager()
    {
        SingletonComponent<FlashManager>.Instance.FadeOut(FlashManager.FADE_TIME);        
        FlowManager.Instance.TriggerAction("GO_TO_MAIN_MENU");
    }
    #endregion

    /// <summary>
    /// animates in the state after the required time
    /// </summary>
    private void Show()
    {
        Telemetry.Picture_Shown();

        if (GenericFunctions.IsPaidUser())
        {
            Telemetry.Picture_Shown_Paid();
        }
        else
        {
            Telemetry.Picture_Shown_Trial();
        }

        MovePolaroid(new Vector3(0f, 0f, m_ZPos));

        AudioManager.Instance.PlaySFX(m_PolaroidShowSFX);

        // The jingle is played as music rather than as SFX; OnJingleComplete later replaces it
        // with the main-menu track.
        AudioManager.Instance.PlayMusic(m_PolaroidJingle, false, 1, true, 0);

        m_JingleLenghtTimer.Start();
    }

    private void MovePolaroid(Vector3 position, string onComplete = "")
    {
        Hashtable args = new Hashtable();
        args["position"] = position;
        args["time"] = POLAROID_MOVE_TIME;
        args["oncomplete"] = onComplete;
        iTween.MoveTo(gameObject, args);
    }

    private void OnPolaroidHidden()
    {
        if (m_OnPolaroidCompleteCallback != null)
        {
            m_OnPolaroidCompleteCallback();
        }

    }

    #endregion

    #region ButtonCallbacks
    private void OnButtonCloseClicked()
    {
        // The close path is logged as a save-to-device event with the result "Closed", split by
        // paid or trial user.
        Telemetry.Picture_SavedToDevice("Closed");

        if (GenericFunctions.IsPaidUser())
        {
            Telemetry.Picture_SavedToDevice_Paid("Closed");
        }
        else
        {
            Telemetry.Picture_SavedToDevice_Trial("Closed");
        }


        // The close callback runs before the hide tween starts, while the complete callback waits
        // for the card to leave the screen.
        if (m_CloseButtonClickedCallback != null)
        {
            m_CloseButtonClickedCallback();
        }

        Hide();
    }

    #endregion

    #region JingleLengthTimer callback
    private void OnJingleComplete()
    {
        AudioManager.Instance.PlayMusic("SDD_M_MainMenu1");
    }
    #endregion
}
