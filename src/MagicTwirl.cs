/*
 * Sizes and places a twirl effect over a target object chosen by device type, then plays its child
 * animation and emitters and reports back once through a timer. Start measures the target's
 * renderer bounds to fit this object, and creates the timer that Update ticks each frame. Play
 * starts that timer with the animation clip's length, and when it runs out the stored callback
 * fires once and is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicTwirl : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Converts the target's world width and height into this object's local scale, so a target 200
    /// units wide gives an x scale of 2.
    /// </summary>
    public const float VFX_SCALE_FACTOR = .01f;
    public const float VFX_DEPTH = -100;
    #endregion
    
    #region Editor Data
    [SerializeField] protected GameObject m_IphoneMagicTwirledObject;
    [SerializeField] protected GameObject m_IpadMagicTwirledObject;
    
    [SerializeField] protected GameObject[] m_Emitters;
    #endregion

    #region Private Data    
    private Timer m_MagicTwirlTimer;
    private System.Action m_MagicTwirlCallBack;
    
    private GameObject m_MagicTwirledObject;
    #endregion
    
    void Start()
    {       
        if( HardwareManager.Instance.IsTablet() )
        {
            m_MagicTwirledObject = m_IpadMagicTwirledObject;
        }
        else
        {
            m_MagicTwirledObject = m_IphoneMagicTwirledObject;
        }
        
        if(m_MagicTwirledObject != null)
        {           	
            GameObject magicTrail = m_MagicTwirledObject;
            // Start min at the largest float and max at the smallest so the first renderer
            // replaces both.
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            Renderer rendererComp = magicTrail.GetComponent<Renderer>();
            // Inactive children count too, and the union of all their bounds in x and y becomes
            // the box this effect covers.
            List<Renderer> renderers = new List<Renderer>(magicTrail.GetComponentsInChildren<Renderer>(true));
            if(rendererComp != null)
            {
                renderers.Add(rendererComp);
            }		
            foreach(Renderer r in renderers)
            {
                if(r.bounds.min.x < min.x)
                    min.x = r.bounds.min.x;
                if(r.bounds.max.x > max.x)
                    max.x = r.bounds.max.x;
                if(r.bounds.min.y < min.y)
                    min.y = r.bounds.min.y;
                if(r.bounds.max.y > max.y)
                    max.y = r.bounds.max.y;
            }
            float width = Mathf.Abs(max.x - min.x);                
            float height = Mathf.Abs(max.y - min.y);
            gameObject.transform.localScale = new Vector3(width * VFX_SCALE_FACTOR, height * VFX_SCALE_FACTOR, 
                                                            gameObject.transform.localScale.z);
            // Centre the effect horizontally on the box and set it on the box's bottom edge; for x
            // from -50 to 150 that gives x 50.
            gameObject.transform.position = new Vector3((min.x + max.x)/2.0f, min.y, VFX_DEPTH);
        }                        

        // Zero length here; Play restarts the timer with the real clip length.
        m_MagicTwirlTimer = new Timer(0);
        m_MagicTwirlTimer.m_OnDone += OnMagicTwirlTimerDone;
    }

    void Update()
    {
        if(m_MagicTwirlTimer != null)
        {
            m_MagicTwirlTimer.Update();
        }
    }
    
    void OnDestroy()
    {
        if(m_MagicTwirlTimer != null)
        {
            m_MagicTwirlTimer.m_OnDone -= OnMagicTwirlTimerDone;
        }
    }

	public virtual void Play(AudioClip twirlSFX = null, System.Action callback = null)
	{
       	if(twirlSFX != null)
		{
            AudioManager.Instance.PlaySFX(twirlSFX);
		}
		
        foreach(GameObject emitter in m_Emitters)
        {
            emitter.SetActive(true);
        }
		
        GetComponentInChildren<Animation>().Play();
		
        m_MagicTwirlTimer.Start(GetComponentInChildren<Animation>().clip.length);
        
        // Calling Play again before the timer ends replaces this callback, so only the latest one
        // runs.
        m_MagicTwirlCallBack = callback;
	}
    
    void OnMagicTwirlTimerDone()
    {
        if(m_MagicTwirlCallBack != null)
        {
            m_MagicTwirlCallBack();
            m_MagicTwirlCallBack = null;
        }
    }
}
