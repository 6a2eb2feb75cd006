/*
 * Runs the photo minigame: the player picks a pose, resizes the frame, presses the take-picture
 * button, and the scene is rendered into a texture that is shown on a polaroid and can be saved to
 * the device library. Events reach OnNotify from pose toggles, the picture button and the frame
 * controller, and they set m_HasPose and m_HasResizeFrame. PlayHints reads those two flags to
 * choose what to pulse. Two timers, ticked only while the game is unpaused, drive the idle hints
 * and the delayed appearance of the picture button. Taking a picture runs a coroutine that renders
 * twice and fades in a flash, which leads to the polaroid; the polaroid leaving the screen ends
 * the view.
 */
using System;
using System.Collections;
using UnityEngine;
using TelraTia.Extensions;

public class PhotoTakingManager : Observer, INativePopupListener
{
	/// <summary>
	/// Save is refused when Utils.GetDeviceFreeSpace() returns a value at or below this number.
	/// </summary>
	protected const int PHOTO_GENERIC_SIZE = 3;

	public const string SAVE_NAME = "StrawberryDressUpDreams";

	/// <summary>
	/// Width-to-height ratio of the polaroid render: width is the height times this value.
	/// </summary>
	public static readonly float POLAROID_ASPECT_RATIO = 0.84648496f;
	/// <summary>
	/// Height-to-width ratio of the first render: a 720-wide texture becomes (int)(720 * 1.19) =
	/// 856 high.
	/// </summary>
	public const float PHOTO_FRAME_ASPECT = 1.19f;
	
	/// <summary>
	/// {0} is filled in Awake with the minigame type name.
	/// </summary>
	public static readonly string[] INTRO_VO_LIST_STRING = new string[]{
		"PHOTOSHOOT_INTRO_{0}_1",
		"PHOTOSHOOT_INTRO_{0}_2",
	};

	public static readonly VOController.sVOInfo IDLE_VO = new VOController.sVOInfo("PHOTOSHOOT_IDLE", false, false);
	
	public const float FLASH_DEPTH = -50f;
	/// <summary>
	/// Display width for the first render: a 720-wide picture gets a ratio of 500/720, so the
	/// renderer is scaled to 500 by 856*500/720.
	/// </summary>
	protected const float CHARACTER_PHOTO_WIDTH = 500f;
	
	private const float TAKE_PICTURE_HINT_TIMER = 5f;
	private const float POSE_HINT_TIMER = 5f;

	private const int CHOOSE_POSE_IDLE_VO_HINT_COUNT = 2;
	private const int TAKE_PICTURE_IDLE_VO_HINT_COUNT = 6;
	
	private const string HINT_PHOTO_BUTTON_ID = "photoButtonHint";
	private const string HINT_POSE_BUTTON_ID = "poseButtonHint";
	
	private const float SCALE_FACTOR = 1.25f;

	private const string PHOTO_TAKEN_MESSAGE_LOCALIZATION_KEY = "PHOTO_CONFIRMATION_TITLE";
	private const string PHOTO_RESTRICTION_LOCALIZED_KEY = "PHOTOS_RESTRICTION_TEXT";
	private const string NUMBER_PHOTO_RESTRICTION_POPUP_SHOWN_KEY = "NUMBER_PHOTO_RESTRICTION_POPUP_SHOWN";

	[SerializeField] protected PhotoTakingView m_PhotoTakingView;
	[SerializeField] protected Camera m_PhotoCamera;
	[SerializeField] protected UIButton m_TakePictureButton;
	[SerializeField] protected PolaroidManager m_PolaroidManager;
	[SerializeField] protected PhotoSizeController m_PhotoSizeController;
	[SerializeField] protected StarAnimationParticleSystem m_HintParticleSystem;
	[SerializeField] protected WorldSpaceMask m_PhotoOverlay;
	[SerializeField] protected Camera m_PolaroidCamera;
	[SerializeField] protected Renderer m_PictureRenderer;

	protected bool m_HasPose;
	protected bool m_HasClickedCloseButton = false;
	
	[Header("Hints")]
	
	[SerializeField] protected GameObject[] m_PoseHintsIPhone;
	[SerializeField] protected GameObject[] m_PoseHintsTablet;
	protected GameObject[] m_CurrentPoseHints;
	
	/// <summary>
	/// Holds the camera render first, then the polaroid render, which replaces it; exposed through
	/// Picture and handed to the view on close.
	/// </summary>
	Texture2D m_Picture = null;
	
	/// <summary>
	/// Calls PlayHints when it runs out, and is restarted when each hint VO ends, so hints repeat
	/// while the player stays idle.
	/// </summary>
	protected Timer m_HintTimer = new Timer(TAKE_PICTURE_HINT_TIMER);
	/// <summary>
	/// Started on the first pose pick; if the frame is not touched within 10 seconds, OnFrameResize
	/// runs anyway and shows the picture button.
	/// </summary>
	protected Timer m_TakeAPictureButtonAppearTimer = new Timer(10f);

	private StoppableCoroutine m_PhotoTakingCoroutine;
	
	private VOController.sVOInfo[] INTRO_VO_LIST = null;
	
	private bool m_IsFirstPictureHint;
	private string m_PoseNameSelected;
	private bool m_HasResizeFrame;

	/// <summary>
	/// Count of photo authorization results, loaded in Start and saved after each result.
	/// </summary>
	private int m_NumberPhotoRestrictionShownPopup;

	public Texture2D Picture
	{
		get
		{
			return m_Picture;
		}
	}

	void Awake()
	{
		// One VO entry per key template: a type named SURFING has its underscores removed and
		// becomes SURFER, giving PHOTOSHOOT_INTRO_SURFER_1 and _2.
		INTRO_VO_LIST = new VOController.sVOInfo[INTRO_VO_LIST_STRING.Length];
		
		string minigameVOName = SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString();
		
		minigameVOName = minigameVOName.Replace("_", string.Empty).Replace("SURFING", "SURFER");
		for ( int i = 0; i < INTRO_VO_LIST.Length; ++i )
		{
			INTRO_VO_LIST[i] = new VOController.sVOInfo(string.Format(INTRO_VO_LIST_STRING[i], minigameVOName), true);
		}

		m_HintTimer.m_OnDone = PlayHints;



		// Picks the hint set that matches the pose panel the view keeps active for this device
		// type.
		if(HardwareManager.Instance.IsTablet())
		{
			m_CurrentPoseHints = m_PoseHintsTablet;
		}
		else
		{
			m_CurrentPoseHints = m_PoseHintsIPhone;
		}

		// Both subscriptions are removed in OnDestroy.
		m_PolaroidManager.m_SaveButton.ButtonFiredResponse += SavePicture;
		m_TakeAPictureButtonAppearTimer.m_OnDone += OnFrameResize;
	}

	protected override void Start()
	{
		base.Start();
		// Scales the frame so it starts wider than the GUI: a GUI orthographic size of 384 at
		// aspect 1.5 gives a width of 1152; with a mask width of 800 the scale is 1152/800*1.25 =
		// 1.8. StartFrameTransition later tweens this scale back to 1.
		Vector4 photoMaxSize = m_PhotoOverlay.GetComponent<Renderer>().material.GetVector("_MaskSize");
		float scaleOrthographicSize = CameraManager.Instance.GUICamera.orthographicSize * 2;
		float guiWidth = scaleOrthographicSize * CameraManager.Instance.GUICamera.aspect;
		float scaleFactor = guiWidth / photoMaxSize.x * SCALE_FACTOR;
		m_PhotoSizeController.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
		
		m_NumberPhotoRestrictionShownPopup = SaveManager.Instance.Load<int>(PhotoTakingManager.NUMBER_PHOTO_RESTRICTION_POPUP_SHOWN_KEY, 0);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(m_PhotoTakingCoroutine != null)
		{
			m_PhotoTakingCoroutine.Stop();
			m_PhotoTakingCoroutine = null;
		}
		// Stops tweens running on this object, such as the frame scale ValueTo.
		iTween.Stop(gameObject);
		
		m_HintTimer.m_OnDone = null;
		m_PolaroidManager.m_SaveButton.ButtonFiredResponse -= SavePicture;
		m_TakeAPictureButtonAppearTimer.m_OnDone -= OnFrameResize;
	}
	
	void Update()
	{
		// Both timers freeze while the game is paused.
		if(!PauseManager.Instance.IsPaused)
		{
			m_HintTimer.Update();
			m_TakeAPictureButtonAppearTimer.Update();
		}
	}

	public void Init()
	{
		// Called by the view once its opening sequence has finished.
		PlayIntroVO();
		PlayHints();
	}
	
	public void OnPhotoTakenPopupClosed()
	{
		m_PolaroidManager.Hide();
	}

	public void OnNativePopupCancel(string buttonIndex)
	{
		m_PolaroidManager.Hide();
	}

	public void OnNativePopupOtherButton(string buttonIndex)
	{
	}

	protected void PlayHints()
	{
		Vector3 hintPosition = Vector3.zero;

		// Pose chosen and frame resized: pulse the picture button, and restart the hint timer when
		// the VO ends.
		if(m_HasPose && m_HasResizeFrame)
		{
			hintPosition = m_TakePictureButton.gameObject.transform.position;
			
			SingletonComponent<HintManager>.Instance.StartPulseHint(m_TakePictureButton.gameObject, -1f, HINT_PHOTO_BUTTON_ID);
			VOController.Instance.PlayVO(VOData.PHOTOTAKING_PHOTO_BUTTON_HINT, m_HintTimer.Restart);
		}
		else if(!m_HasPose)
		{
			// Random.Range with int arguments excludes the upper bound, so any pose hint in the
			// current set can be chosen.
			GameObject poseHint = m_CurrentPoseHints[UnityEngine.Random.Range(0, m_CurrentPoseHints.Length)];

			hintPosition = poseHint.gameObject.transform.position;

			SingletonComponent<HintManager>.Instance.StartPulseHint(poseHint, -1f, HINT_POSE_BUTTON_ID);
			VOController.Instance.PlayVO(IDLE_VO, m_HintTimer.Restart);
		}
		else
		{
			// The frame's pinch hint plays until the frame is resized: there is no button to point at
			return;
		}

		// Play Particle system on top of item
		if(m_HintParticleSystem != null)
		{
			// The z offset of -1 places the particles in front of the hinted object.
			m_HintParticleSystem.transform.position =  hintPosition + new Vector3(0, 0, -1f);
			m_HintParticleSystem.PlayParticleSystem();
		}
	}
	
	protected void PlayIntroVO()
	{
		// Play2ndIntroVO runs after the intro line finishes.
		VOController.Instance.PlayRandomVOWithCallback(INTRO_VO_LIST, Play2ndIntroVO);
	}
	
	protected void Play2ndIntroVO()
	{
		// If a pose was already picked during the intro, the pose prompt is skipped and only the
		// idle timer starts.
		if(m_HasPose)
		{
			StartInactivtyTimers();
		}
		else
		{
			VOController.Instance.PlayRandomVOWithCallback(VOData.POSE_SELECTION_VO_LIST, StartInactivtyTimers);
		}
	}
		
	public override void OnNotify( ISubject aSubject, object aArgs )
	{ 
		base.OnNotify(aSubject, aArgs);

		// A pose counts as chosen when its toggle reports a DRAG touch state.
		if(aSubject is PhotoUIToggleButton && (TransformableController.TouchStates)aArgs == TransformableController.TouchStates.DRAG)
		{
			OnPoseButtonFired((aSubject as PhotoUIToggleButton).m_PoseName);
		}
		else if(m_TakePictureButton.IsFired(aSubject, aArgs))
		{
			OnTakePictureButtonFired();
		}
		else if(aSubject is PhotoSizeController)
		{
			if(aArgs is TransformableController.TouchStates)
			{
				// Only the first touch on the frame counts as a resize; later touch states are
				// ignored.
				if((TransformableController.TouchStates) aArgs == TransformableController.TouchStates.TOUCH_BEGAN)
				{
					OnFrameResize();
				}
			} 
		}
	}
	
	private void StartFrameTransition()
	{
		// Tweens the uniform scale from the value set in Start down to 1 over 0.5s. iTween finds
		// the update and complete handlers by their string names, so renaming those methods breaks
		// the tween.
		Hashtable tweenArgs = iTween.Hash("from", m_PhotoSizeController.transform.localScale.x,
		                                  "to", 1f,
		                                  "time", .5f,
		                                  "easetype", iTween.EaseType.easeOutQuad,
		                                  "onupdate", "OniTweenScaleTo",
		                                  "onupdatetarget", gameObject,
		                                  "oncomplete", "OnScaleToComplete",
		                                  "oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, tweenArgs);
	}
	
	private void OniTweenScaleTo(float ScaleValue)
	{
		m_PhotoSizeController.transform.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
	}

	private void OnScaleToComplete()
	{
		// Enables the size controller only after the tween ends, and snaps the scale to exactly 1
		// before starting the pinch hint.
		m_PhotoSizeController.enabled = true;
		m_PhotoSizeController.transform.localScale = Vector3.one;
		m_PhotoSizeController.StartPinchHint();
	}
	
	private void StartInactivtyTimers()
	{
		m_HintTimer.Start();
	}
	
	private void OnPoseButtonFired(string poseName)
	{
		// Every pick is recorded for telemetry; only the first pick stops the pose hint, starts
		// the frame transition and starts the button timer.
		m_PoseNameSelected = poseName;

		if(!m_HasPose)
		{
			m_HasPose = true;
			// Stop Hint of Pose button
			SingletonComponent<HintManager>.Instance.StopHint(HINT_POSE_BUTTON_ID);
			m_HintTimer.Stop();	
			StartFrameTransition();
			m_TakeAPictureButtonAppearTimer.Start();
		}
		// The chosen pose animation loops and is replayed on every pick.
		SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(poseName, WrapMode.Loop, false, 1f);
	}
	
	private void OnFrameResize()
	{
		// The first call shows the picture button and hooks OnPictureButtonShown; this runs from
		// either a frame touch or the 10-second timer.
		if(!m_HasResizeFrame)
		{
			m_PhotoTakingView.TakePictureButton.Show(true, true);
			m_PhotoTakingView.TakePictureButton.PanelAnimationComplete = OnPictureButtonShown;
		}
		
		if(m_PhotoSizeController != null)
		{
			m_PhotoSizeController.StopHints();
		}
		
		m_HasResizeFrame = true;

		// Stopped here so the timer cannot call this method a second time.
		m_TakeAPictureButtonAppearTimer.Stop();
	}

	private void OnTakePictureButtonFired()
	{
		// Kept so OnDestroy can stop the capture coroutine.
		m_PhotoTakingCoroutine = this.StartStoppableCoroutine(TakePicture(), true);
		VOController.Instance.PlayVO(VOData.PHOTOTAKING_TAKE_PICTURE);
		if(m_PhotoSizeController != null)
		{
			m_PhotoSizeController.StopHints();
		}
		SingletonComponent<HintManager>.Instance.StopHint(HINT_PHOTO_BUTTON_ID);
		
		// Telemetry records the chosen pose and whether the frame was resized, as "yes" or "no".
		Telemetry.Photo_Session(m_PoseNameSelected, m_HasResizeFrame ? "yes" : "no");
		if(GenericFunctions.IsPaidUser())
		{
			Telemetry.Photo_Session_Paid(m_PoseNameSelected, m_HasResizeFrame ? "yes" : "no");
		}
		else
		{
			Telemetry.Photo_Session_Trial(m_PoseNameSelected, m_HasResizeFrame ? "yes" : "no");
		}
	}

	IEnumerator TakePicture()
	{
		// Writes the world y scale into the camera size, so a resized frame changes the render:
		// size 300 with a lossy y scale of 1.2 becomes 360, giving a 720 x 856 texture.
		m_PhotoCamera.orthographicSize = m_PhotoCamera.orthographicSize * m_PhotoCamera.transform.lossyScale.y;
		int textureWidth = (int)(m_PhotoCamera.orthographicSize * 2);
		int textureHeight = (int)(textureWidth * PHOTO_FRAME_ASPECT);

		// Waits until the frame has been drawn before rendering.
		yield return new WaitForEndOfFrame();
		
		m_Picture = ImageManager.RenderToTexture(
			m_PhotoCamera, textureWidth, textureHeight, 
			TextureFormat.RGB24, RenderTextureFormat.Default);

		float imageRatio = CHARACTER_PHOTO_WIDTH / m_Picture.width; 
		// The first render goes onto the picture renderer at a fixed display width; a second
		// render, from the polaroid camera, then replaces m_Picture.
		m_PictureRenderer.material.SetTexture("_MainTex", m_Picture);
		m_PictureRenderer.transform.localScale = new Vector2(m_Picture.width * imageRatio, m_Picture.height * imageRatio);
		
		// Sizes the polaroid render from its camera: an orthographic size of 400 gives a height of
		// 800 and a width of (int)(800*0.84648496) = 677.
		textureHeight = (int)(m_PolaroidCamera.orthographicSize * 2);
		textureWidth = (int)(textureHeight * POLAROID_ASPECT_RATIO);
		
		yield return new WaitForEndOfFrame();
		
		m_Picture = ImageManager.RenderToTexture(m_PolaroidCamera, 
				textureWidth, textureHeight, 
				TextureFormat.ARGB32, RenderTextureFormat.ARGB32);
		
		// The flash depth is reset in OnPolaroidOutOfScreen; after a 0.1s fade-in, OnFlashFadeIn
		// shows the polaroid.
		SingletonComponent<FlashManager>.Instance.ChangeFlashDepth(FLASH_DEPTH);
		SingletonComponent<FlashManager>.Instance.FadeIn(.1f, OnFlashFadeIn);
		m_PhotoTakingView.HideUI();
	}

#region Handle Sharing
	private void PhotoAutorizationStatus(SharingManager.AuthorizationStatus status)
	{
		// Unsubscribes itself, so it handles a single authorization result.
		SharingManager.Instance.m_OnPhotosAuthorization -= PhotoAutorizationStatus;
		
		// Counts every result, authorized or not, and persists the count below.
		m_NumberPhotoRestrictionShownPopup++;
		if(status != SharingManager.AuthorizationStatus.Authorized)
		{
			Telemetry.Picture_LandanoPermissions(m_NumberPhotoRestrictionShownPopup.ToString());
			GenericFunctions.ShowNativePopup(string.Empty, PHOTO_RESTRICTION_LOCALIZED_KEY, "CONFIRM_BUTTON_MSG", gameObject);

			if(GenericFunctions.IsPaidUser())
			{
				Telemetry.Picture_LandanoPermissions_Paid(m_NumberPhotoRestrictionShownPopup.ToString());
			}
			else
			{
				Telemetry.Picture_LandanoPermissions_Trial(m_NumberPhotoRestrictionShownPopup.ToString());
			}
		}
		
		SaveManager.Instance.Save<int>(PhotoTakingManager.NUMBER_PHOTO_RESTRICTION_POPUP_SHOWN_KEY, m_NumberPhotoRestrictionShownPopup);
	}

	private void OnSharingResults(SharingManager.sSharingDelegate sharingDelagate)
	{
		// Only a successful IMAGE_SAVED result is acted on.
		if(sharingDelagate.result == SharingManager.eSharingResult.SUCCESS)
		{
			if(sharingDelagate.description == SharingManager.eSharingDescription.IMAGE_SAVED)
			{
				Telemetry.Picture_SavedToDevice("Saved");
			
				if(GenericFunctions.IsPaidUser())
				{
					Telemetry.Picture_SavedToDevice_Paid("Saved");
				}
				else
				{
					Telemetry.Picture_SavedToDevice_Trial("Saved");
				}

				// Before close: show a confirmation box, and its closing comes back through the
				// view's OnFocusGain to hide the polaroid. After close: finish directly.
				if(!m_HasClickedCloseButton)
				{
					GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(PHOTO_TAKEN_MESSAGE_LOCALIZATION_KEY), "GO_TO_MESSAGE_BOX_POPUP", null);
				}
				else
				{
					OnPolaroidOutOfScreen();	
				}
			}
		}
	}

	private void SavePicture()
	{
		if(m_Picture != null)
		{
			// The device must have strictly more free space than PHOTO_GENERIC_SIZE.
			if(Utils.GetDeviceFreeSpace() <= PHOTO_GENERIC_SIZE)
			{
				GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString("NoMemory_PopUp"), "GO_TO_MESSAGE_BOX_POPUP", null);
			}
			else
			{
				// Removing before adding keeps a single subscription when Save is pressed more
				// than once.
				SharingManager.Instance.m_OnPhotosAuthorization -= PhotoAutorizationStatus;
				SharingManager.Instance.m_OnPhotosAuthorization += PhotoAutorizationStatus;
				SharingManager.Instance.m_SharingResult -= OnSharingResults;
				SharingManager.Instance.m_SharingResult += OnSharingResults;
				string savePhotoName = SAVE_NAME + SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName();
				// Without storage permission, it requests permission and returns;
				// PermissionRequestCallback is invoked by name on this object, and the save button
				// stays visible on this path.
				if(Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE) != Permissions.eStatusType.GRANTED)
				{
					Permissions.RequestPermission(Permissions.eMediaType.STORAGE, gameObject.name, "PermissionRequestCallback");
					return;
				}
				SharingManager.Instance.SaveImageToLibrary(m_Picture, savePhotoName);
			}
			// Hidden after a save attempt or after the low-memory message.
			m_PolaroidManager.m_SaveButton.gameObject.SetActive(false);
		}
	}

	private void PermissionRequestCallback(string status)
	{
		// Only the exact status string "GRANTED" saves; any other status does nothing.
		if(status == "GRANTED")
		{
			string savePhotoName = SAVE_NAME + SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName();
			SharingManager.Instance.SaveImageToLibrary(m_Picture, savePhotoName);
		}
	}
#endregion

	private void OnFlashFadeIn()
	{
		// Hints stop before the polaroid appears.
		m_HintTimer.Stop();
		m_PhotoSizeController.StopHints();
		ShowPolaroid();
	}
	
	private void ShowPolaroid()
	{	
		if(m_PolaroidManager != null)
		{
			// OnPolaroidOutOfScreen is passed in as the polaroid's exit callback.
			m_PolaroidManager.Init(m_Picture, OnPolaroidOutOfScreen);
			m_PolaroidManager.CloseButtonClickedCallback += OnPolaroidCloseButtonClicked;
		}
	}

	private void OnPolaroidCloseButtonClicked()
	{
		// Drops the sharing handlers and sets the flag that OnSharingResults checks.
		m_PolaroidManager.CloseButtonClickedCallback -= OnPolaroidCloseButtonClicked;
		SharingManager.Instance.m_OnPhotosAuthorization -= PhotoAutorizationStatus;
		SharingManager.Instance.m_SharingResult -= OnSharingResults;
		m_HasClickedCloseButton = true;
	}

	/// <summary>
	/// End of the flow: unhooks handlers, restores the flash depth and makes the view close with
	/// the picture.
	/// </summary>
	private void OnPolaroidOutOfScreen()
	{
		m_PolaroidManager.CloseButtonClickedCallback -= OnPolaroidCloseButtonClicked;
		SharingManager.Instance.m_OnPhotosAuthorization -= PhotoAutorizationStatus;
		SharingManager.Instance.m_SharingResult -= OnSharingResults;
		SingletonComponent<FlashManager>.Instance.ResetFlashDepth();
		
		m_PhotoTakingView.PhotoTakingCompleted();
	}
	
	private void OnPictureButtonShown(bool isHidden)
	{
		// Only when the button has just been shown (not hidden) does it reset the timer length and
		// hint at the button right away.
		if(isHidden == false)
		{
			m_HintTimer.StartTime = TAKE_PICTURE_HINT_TIMER;
			PlayHints();		
		}
	}
}
