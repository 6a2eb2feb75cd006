/*
 * Fades a renderer's material alpha over time, driven by a countdown in Update that stops while
 * the game is paused. Play runs a full flash: a fade-in that chains straight into a fade-out.
 * FadeIn and FadeOut each run a single phase. When a phase ends it calls its optional callback
 * once and then drops it. Stop returns to idle and hides the renderer without calling the
 * callbacks.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public delegate void OnStateCompleted();
	
	public enum eState
	{
		IDLE,
		FADE_IN,
		FADE_OUT
	}
	
	protected const float TIME_FADE_IN  = 0.5f;
	protected const float TIME_FADE_OUT = 1.0f;

	[SerializeField] private float m_TimeFadeIn = TIME_FADE_IN;
	[SerializeField] private float m_TimeFadeOut = TIME_FADE_OUT;

	/// <summary>
    /// The asset used during the flash
    /// </summary>
	[SerializeField]
    protected Renderer m_FlashAsset = null;

	[SerializeField]
	private InterpolationAnimation.EaseInOutType m_EaseType = InterpolationAnimation.EaseInOutType.Cubique;

	protected float m_Timer;
	
	protected eState m_CurrentState;
	
	protected OnStateCompleted m_OnFadeInCompleted = null;
	protected OnStateCompleted m_OnFadeOutCompleted = null;

	/// <summary>
	/// True only after Play. It tells OnFadeInCompleted to continue into the fade-out instead of
	/// going idle.
	/// </summary>
	protected bool m_IsFlashing;

	public float TimeFadeIn 
	{
		get
		{
			return m_TimeFadeIn;
		}
		set
		{
			m_TimeFadeIn = value;
		}
	}
	public float TimeFadeOut 
	{
		get
		{
			return m_TimeFadeOut;
		}
		set
		{
			m_TimeFadeOut = value;
		}
	}

	public InterpolationAnimation.EaseInOutType EaseType 
	{
		get
		{
			return m_EaseType;
		}
		set
		{
			m_EaseType = value;
		}
	}

	protected virtual void OnDestroy()
	{
		m_FlashAsset = null;
		m_OnFadeInCompleted = null;
		m_OnFadeOutCompleted = null;
	}

	protected virtual void Update()
	{
		// While paused the timer does not advance, so a fade freezes mid-way.
		if (PauseManager.Instance.IsPaused)
			return;
	
		if(m_CurrentState != eState.IDLE)
		{
			m_Timer -= Time.deltaTime;
			
			if(m_Timer <= 0.0f)
			{
				if(m_CurrentState == eState.FADE_IN)
				{
					OnFadeInCompleted();
				}
				else if(m_CurrentState == eState.FADE_OUT)
				{
					OnFadeOutCompleted();
				}
			}
			else
			{
				if(m_CurrentState == eState.FADE_IN)
				{
					// Elapsed time is duration minus remaining time: with a 0.5 s fade-in and 0.3
					// s left, 0.2 s has elapsed. The fade-out uses the inverted ratio, so alpha
					// goes from 1 down to 0.
					float ratio = InterpolationAnimation.GetInterpolationRatio(0.0f, m_TimeFadeIn, m_TimeFadeIn - m_Timer, m_EaseType);
					SetAlpha(ratio);
				}
				else if(m_CurrentState == eState.FADE_OUT)
				{
					float ratio = InterpolationAnimation.GetInterpolationRatio(0.0f, m_TimeFadeOut, m_TimeFadeOut - m_Timer, m_EaseType);
					SetAlpha(1.0f - ratio);
				}
			}
		}
	}

	public virtual void Play(OnStateCompleted onFadeInComplete = null, OnStateCompleted onFadeOutComplete = null)
	{
		// With no fade-in time but some fade-out time, Play starts fully visible and only fades
		// out. Otherwise it fades in first; a zero fade-in completes on the next Update.
		if(m_TimeFadeOut != 0f && m_TimeFadeIn == 0f)
		{
			m_Timer = m_TimeFadeOut;
			m_CurrentState = eState.FADE_OUT;
			SetAlpha(1.0f);
		}
		else
		{
			m_Timer = m_TimeFadeIn;
			m_CurrentState = eState.FADE_IN;
			SetAlpha(0.0f);
		}

		if(m_FlashAsset != null)
		{
			m_FlashAsset.enabled = true;
		}

		m_IsFlashing = true;
		m_OnFadeInCompleted = onFadeInComplete;
		m_OnFadeOutCompleted = onFadeOutComplete;
    }
	
	/// <summary>
	/// Unlike Play, this does not enable the renderer and leaves m_IsFlashing unchanged.
	/// </summary>
	public virtual void FadeOut(float time, OnStateCompleted onFadeOutComplete = null)
	{
		SetAlpha(1.0f);
		
		m_OnFadeOutCompleted = onFadeOutComplete;
		m_TimeFadeOut = time;
		m_CurrentState = eState.FADE_OUT;
		m_Timer = time;
	}
	
	public virtual void FadeIn(float time, OnStateCompleted onFadeInComplete = null)
	{
		SetAlpha(0.0f);
		
		m_OnFadeInCompleted = onFadeInComplete;
		m_TimeFadeIn = time;
		m_CurrentState = eState.FADE_IN;
		m_Timer = time;

		m_IsFlashing = false;
	}
	
	public virtual void Stop()
	{
		m_Timer = 0.0f;
		m_CurrentState = eState.IDLE;

		if(m_FlashAsset != null)
		{
			m_FlashAsset.enabled = false;
		}

		m_OnFadeInCompleted = null;
		m_OnFadeOutCompleted = null;
    }

	protected virtual void SetAlpha(float alpha)
	{
		// Does nothing unless the material has a _Color property. Only alpha changes; the rgb
		// values are kept.
		if(m_FlashAsset != null && m_FlashAsset.material != null && m_FlashAsset.material.HasProperty("_Color"))
		{
			    m_FlashAsset.material.color = new Color(m_FlashAsset.material.color.r, m_FlashAsset.material.color.g, m_FlashAsset.material.color.b, alpha);
		}
	}

	protected virtual void OnFadeInCompleted()
	{
		SetAlpha(1.0f);

		if(m_IsFlashing)
		{
			m_CurrentState = eState.FADE_OUT;
			m_Timer = m_TimeFadeOut;
		}
		else
		{
			m_CurrentState = eState.IDLE;
		}
		
		if(m_OnFadeInCompleted != null)
		{
			m_OnFadeInCompleted();
		}
		
		// Cleared after the call so one phase's callback runs at most once.
		m_OnFadeInCompleted = null;
	}
	
	protected virtual void OnFadeOutCompleted()
	{
		SetAlpha(0.0f);
		m_CurrentState = eState.IDLE;

		if(m_OnFadeOutCompleted != null)
		{
			m_OnFadeOutCompleted();
		}
		
		m_OnFadeOutCompleted = null;
	}
}
