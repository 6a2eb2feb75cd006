/*
 * Runs the photo screen's opening sequence and its UI. The puppet moves to an anchor over 1.5
 * seconds, then props appear one per second. Explosions follow half a second apart, and once none
 * is alive and a further 2 seconds pass, the pose UI appears and the manager starts. Each stage's
 * timer callback starts the next stage, and the timers tick only while unpaused. The view also
 * toggles the pose panel for the device type and closes the flow with the finished picture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotoTakingView : View
{
	private static readonly float PROP_INTRO_DELAY = 1f;
	
	private const float ZOOM_ORTHOGRAPHIC_SIZE = 256f;
	private const float OPENING_SEQUENCE_TIME = 1.5f;
	
	private const string MESSAGE_BOX_POPUP = "MESSAGE_BOX";

	[SerializeField] protected Transform m_PuppetAnchor;
	[SerializeField] protected UIPanel m_PoseTabletPanel;
	[SerializeField] protected UIPanel m_PoseIPhonePanel;
	[SerializeField] protected UIPanel m_TakePictureButton;
	[SerializeField] protected GameObject m_PhotoFrame;
	[SerializeField] public PhotoTakingManager m_PhotoTakingManager;
	[SerializeField] protected GameObject m_Corners;

	[Header("VFX")]

	[SerializeField] protected ParticleSystem[] m_IntroFountainSystems;
	[SerializeField] protected ParticleSystem[] m_IntroExplosionSystems;

	[Header("SFX")]
	[SerializeField] protected AudioClip m_CustomizationCompleteJingle;
	[SerializeField] protected AudioClip[] m_IntroExplosionSFX;

	protected GameObject[] m_HiddenBackgroundItems;

	/// <summary>
	/// Index of the next explosion to fire; advanced on each fire and never reset in this class.
	/// </summary>
	private int m_NextExplosionIndex;
	private bool m_IsWaitingForExplosions;

	private Vector3 m_PuppetStartPos = Vector3.zero;
	private Vector3 m_PuppetStartScale = Vector3.zero;

	private Timer m_MovePuppetTimer = new Timer(OPENING_SEQUENCE_TIME);
	/// <summary>
	/// Its real delay and callback are set in StartPropIntro.
	/// </summary>
	private Timer m_PropIntroDelayTimer = new Timer(0);
	private Timer m_ExplosionDelayTimer = new Timer(0.5f);
	private Timer m_WaitTimer = new Timer(2f);

	public UIPanel TakePictureButton
	{
		get
		{
			return m_TakePictureButton;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Activate only the right pose UIPanel for tablet or ip
		if(HardwareManager.Instance.IsTablet())
		{
			// Only the pose panel that matches the device stays active.
			m_PoseIPhonePanel.gameObject.SetActive(false);
		}
		else
		{
			m_PoseTabletPanel.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(!PauseManager.Instance.IsPaused)
		{
			m_MovePuppetTimer.Update();
			m_ExplosionDelayTimer.Update();
			m_PropIntroDelayTimer.Update();
			m_WaitTimer.Update();

			// Polled every frame; IsAlive(true) includes child systems, so completion waits until
			// no explosion system or child is alive.
			if(m_IsWaitingForExplosions)
			{
				bool stillPlaying = false;

				for(int i = 0; i < m_IntroExplosionSystems.Length; i++)
				{
					stillPlaying |= m_IntroExplosionSystems[i].IsAlive(true);
				}

				if(!stillPlaying)
				{
					OnExplosionsComplete();
				}
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(!AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.StopLoopingSFX("ChimesSFX");
		}
	}

	public void PhotoTakingCompleted()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// The manager's picture is passed to the flow under the key "PHOTO".
		parameters.Add("PHOTO", m_PhotoTakingManager.Picture);
		
		FlowManager.Instance.TriggerAction("CLOSE", parameters);
	}

	public void HideUI()
	{
		if(HardwareManager.Instance.IsTablet())
		{
			m_PoseTabletPanel.Hide(true, true);
		}
		else
		{
			m_PoseIPhonePanel.Hide(true, true);
		}
		// ShowUI does not show this button back; the manager shows it after the frame is resized.
		m_TakePictureButton.Hide(true, true);

		m_PhotoFrame.SetActive(false);
		m_Corners.SetActive(false);
	}

	public void ShowUI()
	{
		if(HardwareManager.Instance.IsTablet())
		{
			m_PoseTabletPanel.Show(true, true);
		}
		else
		{
			m_PoseIPhonePanel.Show(true, true);
		}

		m_PhotoFrame.SetActive(true);
		m_Corners.SetActive(true);
	}

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);

		SingletonComponent<DressUpFlowManager>.Instance.HideDressUpSpolightBG();
		m_TakePictureButton.Hide(true, true);

		SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayIdleAnimation();
		m_PuppetStartPos = SingletonComponent<DressUpFlowManager>.Instance.PuppetPosition;
		m_PuppetStartScale = SingletonComponent<DressUpFlowManager>.Instance.PuppetScale;
	}

	protected override void OnFocusGain()
	{
		base.OnFocusGain();

		// Coming back from the message box means the saved-photo popup was closed.
		if(m_Parameters.ContainsKey("FROM") && m_Parameters["FROM"].Equals(MESSAGE_BOX_POPUP))
		{
			m_PhotoTakingManager.OnPhotoTakenPopupClosed();
		}
	}

	protected override void StartOpeningSequence()
	{
		// Fountains keep playing until the prop intro completes.
		for(int i = 0; i < m_IntroFountainSystems.Length; i++)
		{
			m_IntroFountainSystems[i].Play();
		}

		m_MovePuppetTimer.m_OnDone = OnMovePuppetComplete;
		m_MovePuppetTimer.m_OnUpdate = OnMovePuppetUpdate;
		m_MovePuppetTimer.Start();

		SingletonComponent<DressUpFlowManager>.Instance.OpenCurtains(null);
	}

	protected void OnMovePuppetUpdate()
	{
		// Position and scale follow the timer ratio: at 0.5 the puppet is halfway to the anchor
		// and halfway to unit scale.
		SingletonComponent<DressUpFlowManager>.Instance.MovePuppetTo(Vector3.Lerp(m_PuppetStartPos, m_PuppetAnchor.position, m_MovePuppetTimer.Ratio));

		SingletonComponent<DressUpFlowManager>.Instance.ScalePuppet(Vector3.Lerp(m_PuppetStartScale, Vector3.one, m_MovePuppetTimer.Ratio));
	}

	protected void OnMovePuppetComplete()
	{
		// Snaps to the exact end values in case the last update stopped short.
		SingletonComponent<DressUpFlowManager>.Instance.MovePuppetTo(m_PuppetAnchor.position);

		SingletonComponent<DressUpFlowManager>.Instance.ScalePuppet(Vector3.one);

		StartPropIntro();
	}

	protected void StartPropIntro()
	{
		AudioManager.Instance.PlayMusic(m_CustomizationCompleteJingle, false, 1f, true, 0);

		m_PropIntroDelayTimer.m_OnDone = OnPropShown;
		// The first prop shows at once; each later one shows when the timer runs out.
		m_PropIntroDelayTimer.StartTime = PROP_INTRO_DELAY;

		OnPropShown();
	}

	protected void OnPropShown()
	{
		if(!SingletonComponent<DressUpFlowManager>.Instance.AreAllPropsShowing)
		{
			SingletonComponent<DressUpFlowManager>.Instance.ShowNextProp(null);
			
			// Subtracting the overshoot keeps a one-second cadence: finishing 0.05s late makes the
			// next wait 0.95s.
			m_PropIntroDelayTimer.StartTime = PROP_INTRO_DELAY - m_PropIntroDelayTimer.DoneTimeOver;
			m_PropIntroDelayTimer.Restart();
		}
		else
		{
			OnPropIntroComplete();
		}
	}

	protected void OnPropIntroComplete()
	{
		for(int i = 0; i < m_IntroFountainSystems.Length; i++)
		{
			m_IntroFountainSystems[i].Stop();
		}

		m_ExplosionDelayTimer.m_OnDone = FireNextExplosion;
		// The first explosion fires immediately; each timer restart fires the next one until the
		// index reaches the array length.
		FireNextExplosion();

		m_IsWaitingForExplosions = true;
	}

	protected void FireNextExplosion()
	{
		if(m_NextExplosionIndex < m_IntroExplosionSystems.Length)
		{
			m_IntroExplosionSystems[m_NextExplosionIndex].Play(true);
			// The SFX array is indexed alongside the systems, so it needs at least as many clips.
			AudioManager.Instance.PlaySFX(m_IntroExplosionSFX[m_NextExplosionIndex]);

			m_ExplosionDelayTimer.Restart();

			m_NextExplosionIndex++;
		}
	}

	protected void OnExplosionsComplete()
	{
		m_IsWaitingForExplosions = false;

		m_WaitTimer.m_OnDone = OnWaitComplete;
		m_WaitTimer.Start();
	}

	protected void OnWaitComplete()
	{
		// Order of steps: photo VO, pose UI, then the manager's intro VO and hints, then the base
		// opening.
		PlayPhotoIntroVO();
		ShowUI();
		m_PhotoTakingManager.Init();
		base.StartOpeningSequence();
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu1", true);
		AudioManager.Instance.StopLoopingSFX("ChimesSFX");
	}
	
	private void PlayPhotoIntroVO()
	{
		VOController.Instance.PlayVO(VOData.PHOTOTAKING_INTRO);
	}
}
