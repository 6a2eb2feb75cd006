/*
 * Runs a scene transition that pairs a camera zoom with a screen fade, starting one at once and
 * the other after a delay, so that both end together. A wait timer marks when the second effect
 * begins, and a transition timer spans the whole duration, so the second effect runs for whatever
 * time is left. Both timers are ticked in Update and restarted by each start call, so a new
 * transition replaces the callbacks and direction of one in progress.
 */
using UnityEngine;
using System;

public class TransitionManager : SingletonComponent<TransitionManager> 
{
	protected Action m_OnZoomCallBack = null;
	protected Flash.OnStateCompleted m_OnFadeCallBack = null;

	private Timer m_WaitTimer;
	private Timer m_TransitionTimer;
	
	private bool m_IsClosingTansition = false;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_WaitTimer = new Timer( 0.0f);
		m_WaitTimer.IsHandlingPauseManager = true;
		
		m_TransitionTimer = new Timer( 0.0f);
		m_TransitionTimer.IsHandlingPauseManager = true;
		
		m_WaitTimer.m_OnDone += OnWaitTimerComplete;
	}
	
#region MonoBehaviours
	void Update()
	{
		if(m_WaitTimer != null )
		m_WaitTimer.Update();
	
		if (m_TransitionTimer!= null )
		m_TransitionTimer.Update();		
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if ( m_WaitTimer != null )
			m_WaitTimer.m_OnDone -= OnWaitTimerComplete;
	}
	
#endregion	
	
	public void StartClosingTransition(float delayPercentageFade, float transitionTime, float ZoomOrthographicSize, Vector3 zoomPosition, Action zoomCallback = null, Flash.OnStateCompleted FadeCallBack = null)
	{
		m_OnZoomCallBack = zoomCallback;
		m_OnFadeCallBack = FadeCallBack;
		
		m_IsClosingTansition = true;
		
		SingletonComponent<ZoomManager>.Instance.ZoomIn( zoomPosition, ZoomOrthographicSize,transitionTime, zoomCallback);
                               
        // For example, transitionTime 2 and delayPercentageFade 0.25 wait 0.5 s, then
        // OnWaitTimerComplete fades in over the remaining 1.5 s.
        m_WaitTimer.Start(transitionTime*delayPercentageFade);
        
        m_TransitionTimer.Start( transitionTime );
	}
	
	public void StartOpeningTransition(float delayPercentageZoom, float transitionTime, Flash.OnStateCompleted FadeCallBack = null, Action zoomCallback = null)
	{
		m_OnZoomCallBack = zoomCallback;
		m_OnFadeCallBack = FadeCallBack;
		
		m_IsClosingTansition = false;
		
		SingletonComponent<FlashManager>.Instance.FadeOut(transitionTime,FadeCallBack);
                               
        m_WaitTimer.Start(transitionTime*delayPercentageZoom);
        
        m_TransitionTimer.Start( transitionTime );
	}
	
	private void OnWaitTimerComplete()
	{
		if ( m_IsClosingTansition )
		{
			SingletonComponent<FlashManager>.Instance.FadeIn(m_TransitionTimer.TimeLeft,m_OnFadeCallBack);
		}
		else
		{
			// The opening zoom returns the camera to its default position and size, and runs the
			// stored zoom callback when it ends.
			SingletonComponent<ZoomManager>.Instance.ZoomOut(ZoomManager.DEFAULT_CAMERA_POSITION, ZoomManager.BASE_ORTHOGRAPHIC_SIZE, m_TransitionTimer.TimeLeft, m_OnZoomCallBack);
		}
	}
}
