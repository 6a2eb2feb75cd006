/*
 * Animates a horizontal meter from its previous fill level to a new one. UpdateFill clamps the
 * ratio, plays the sound and effects, records the old and new ratio and x-position, and restarts a
 * timer. Each tick of that timer interpolates both values, and SetNewXPosition scrolls the fill
 * texture and moves the effect marker. When the timer finishes, the effects stop, and if the meter
 * has reached 1 the filled callback fires once and is then cleared. Init must run before
 * UpdateFill so that the timer callbacks and the meter length are set.
 */
using UnityEngine;

public class FillProgressionBar : ProgressionBar 
{
    //Delegates
    public delegate void OnMeterFilled();
	
    //Constants
    private const float METER_BEGINNING_POSITION_X  = -220.0f;
    private const float METER_EFFECT_OFFSET         = 10.0f;
    	
	//Externs
	[SerializeField] protected Renderer 							m_MeterFillMaterial;
	[SerializeField] protected ParticleSystem 						m_FillEffect;
	[SerializeField] protected Animation 							m_MeterGlow;
	[SerializeField] protected StarAnimationParticleSystem			m_Particles;
	[SerializeField] protected AudioClip 							m_MeterFillSFX;
	
    public OnMeterFilled                                            m_OnMeterFilled;

    //Privates
    protected float     m_PreviousRatio      = 0.0f;
    protected float     m_CurrentRatio       = 0.0f;
    protected float     m_MeterLength;

    protected float     m_PreviousPositionX  = 0.0f;
    protected float     m_CurrentPositionX   = 0.0f;

    /// <summary>
    /// Its duration is set from m_FillSpeed in Init, and it only advances when this component's
    /// Update ticks it.
    /// </summary>
    protected Timer     m_FillTimer          = new Timer(0.0f);
    protected float     m_FillSpeed          = 1.0f;

    public Timer FillTimer                       { get { return m_FillTimer; } }

    void Update()
    {
        m_FillTimer.Update();
    }

    public override void Init()
    {
        if (!m_IsInitialized)
        {
            m_FillTimer.StartTime   = m_FillSpeed;
            m_FillTimer.m_OnUpdate  = OnUpdateFillTimer;
            // This runs once, because of the m_IsInitialized guard, so the done handler is not
            // added twice.
            m_FillTimer.m_OnDone   += OnMeterFillTimerDone;

            m_CurrentRatio          = 0.0f;
            // |-220 × 2| = 440.
            m_MeterLength           = Mathf.Abs(METER_BEGINNING_POSITION_X * 2);
            m_CurrentPositionX      = METER_BEGINNING_POSITION_X;

            SetNewXPosition(m_CurrentRatio, m_CurrentPositionX);
        }
        
        base.Init();      
    }

    public void UpdateFill(float ratio)
    {
		// Overshoot is clamped, so 12 of 10 points (1.2) becomes 1 and still passes the >= 1 check
		// when the timer is done.
		ratio 					= Mathf.Clamp01(ratio);
		
		AudioManager.Instance.PlaySFX(m_MeterFillSFX);
		
		if ( m_Particles != null )
		{
            m_Particles.transform.localPosition	= m_FillEffect.transform.localPosition;
			m_Particles.PlayParticleSystem(null);
		}

        if (m_MeterGlow != null)
        {
            m_MeterGlow.Play();
        }
            
        // The new animation starts from the last target ratio. If a fill is still animating, the
        // meter jumps to that target first.
        m_PreviousRatio         = m_CurrentRatio;
        m_FillTimer.Restart();
        
        m_CurrentRatio          = ratio;

        m_FillEffect.Play();

        // Position Update
        m_PreviousPositionX     = m_CurrentPositionX;
        // Example: a ratio of 0.5 gives -220 + 440 × 0.5 = 0, which is the middle of the meter.
        m_CurrentPositionX      = METER_BEGINNING_POSITION_X + (m_MeterLength * ratio);
    }

    protected void OnUpdateFillTimer()
    {
        // Ratio and position are interpolated by the same timer ratio, so the texture and the
        // effect marker move together.
        float currentRatio          = Mathf.Lerp(m_PreviousRatio, m_CurrentRatio, m_FillTimer.Ratio);
        float currentPositionX      = Mathf.Lerp(m_PreviousPositionX, m_CurrentPositionX, m_FillTimer.Ratio);

        SetNewXPosition(currentRatio, currentPositionX);
    }

    protected void OnMeterFillTimerDone()
    {
        if (m_MeterGlow != null)
        {
            m_MeterGlow.Stop();
        }

        m_FillEffect.Stop();

        // The callback is cleared after it fires, so it runs only once, even if later fills reach
        // full again.
        if (m_CurrentRatio >= 1.0f && m_OnMeterFilled != null)
        {
            m_OnMeterFilled();
            m_OnMeterFilled = null;
        }
    }

    private void SetNewXPosition(float ratio, float xPosition)
    {
        // An offset of 1 - ratio means an empty meter has offset 1 and a full one has 0, so the
        // texture slides in as the meter fills.
        Vector2 textureOffset                               = new Vector2(1.0f - ratio, 0.0f);
        m_MeterFillMaterial.material.SetTextureOffset("_MainTex", textureOffset);

        m_FillEffect.transform.localPosition                = new Vector3(xPosition, m_FillEffect.transform.localPosition.y, m_FillEffect.transform.localPosition.z);
    }
}
