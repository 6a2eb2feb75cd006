/*
 * A piano key button that shows a coloured, masked highlight while it belongs to the current set.
 * The manager activates it, drains the highlight through UpdateActiveRatio and deactivates it. The
 * highlight is a clip mask whose bottom edge is a shader property moved between two fixed heights.
 * A key accepts one button-down between deactivations, and firing the button deactivates it.
 */
using UnityEngine;

public class PopStarPianoKey : UIButton
{
    private const string BUTTON_DOWN_SPRITE_KEY = "KeyPress";
    private const string BUTTON_UP_SPRITE_KEY   = "Key";
    /// <summary>
    /// Mask bottom positions for a full highlight (top) and an empty one (bottom).
    /// </summary>
    private const float  CLIPPING_MASK_TOP_POSITION = -75f;
    private const float  CLIPPING_MASK_BOTTOM_POSITION = -350f;

    protected bool m_IsActivated;

    [SerializeField] protected Transform    m_ActiveObject;
    [SerializeField] protected Renderer     m_Mask;
    [SerializeField] protected PopStarManager.eKeyColours m_KeyColour;
    [SerializeField] protected AudioClip    m_RightKeySFX;

    protected float         m_Height;
    protected Vector3       m_StartPos;
    protected bool          m_HasBeenTapped;

    private float           m_MaskHeight;
    private float           m_CurrentFill;
    private AlriLix     m_ActiveButtonSprite;
    private bool            m_FadingIsPlaying;
    private Renderer        m_Renderer;
    [SerializeField] protected Material m_WhiteMaterial;
    [SerializeField] protected Material m_ColorMaterial;

    public bool IsActivated
    {
        get { return m_IsActivated; }
    }

    public string KeyColour
    {
        get { return TelraTia.Extensions.EnumExtensions.EnumToAssetName(m_KeyColour.ToString()); }
    }

    /// <summary>
    /// SetVariables runs first because Deactivate needs the renderer and mask. m_MaskHeight is
    /// |-350 - (-75)| = 275.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetVariables();
        m_Height = transform.localScale.y;
        m_StartPos = m_ActiveObject.position;
        Deactivate(false);
        m_ButtonDownSFX = null;
        m_MaskHeight = Mathf.Abs(CLIPPING_MASK_BOTTOM_POSITION - CLIPPING_MASK_TOP_POSITION);
        m_CurrentFill = CLIPPING_MASK_TOP_POSITION;
    }

    /// <summary>
    /// Makes the key part of the set: the right-key sound replaces the cleared press sound, and the
    /// mask starts full at ratio 0.
    /// </summary>
    public void ActivateSelected()
    {
		m_FadingIsPlaying = true;
		if ( m_RightKeySFX != null ) 
		{
			m_ButtonDownSFX = m_RightKeySFX;
		}

        //activate
        m_IsActivated = true;

        m_Mask.gameObject.SetActive(true);
        m_ActiveObject.gameObject.SetActive(true);
        m_Sprite.SwitchSprite(m_ButtonUpSpriteName);
        m_Renderer.material = m_ColorMaterial;

        UpdateActiveRatio(0);
    }

    /// <summary>
    /// Clears tap and activation state, empties the highlight at ratio 1 and removes the press
    /// sound, so presses on an inactive key are silent.
    /// </summary>
    public void Deactivate(bool activateNotSelected = true)
    {
        m_HasBeenTapped = false;

        if (activateNotSelected)
        {
            m_FadingIsPlaying = true;
        }
        else
        {
            m_FadingIsPlaying = false;
        }

        m_IsActivated   = false;

        UpdateActiveRatio(1);
        m_ActiveObject.gameObject.SetActive(false);
        m_Mask.gameObject.SetActive(false);
        m_ButtonDownSFX = null;
        m_Renderer.material = m_WhiteMaterial;
    }

    /// <summary>
    /// Maps a ratio to the mask bottom: 0 gives -75, 1 gives -350, 0.5 gives -212.5.
    /// </summary>
    public void UpdateActiveRatio(float ratio)
    {
        float value = ratio * m_MaskHeight;
        m_CurrentFill = CLIPPING_MASK_TOP_POSITION - value;
        m_Mask.material.SetFloat("_PositionBottom", m_CurrentFill);
    }

    public override void OnButtonFire()
    {
        base.OnButtonFire();
        Deactivate(m_FadingIsPlaying);
    }

    /// <summary>
    /// Only the first press since the last Deactivate reaches the base button; later presses return
    /// false.
    /// </summary>
    public override bool OnButtonDown()
    {
        if ( !m_HasBeenTapped )
        {
            m_HasBeenTapped = true;
            bool result = base.OnButtonDown();
            m_Renderer.material = (m_IsActivated) ? m_ColorMaterial : m_WhiteMaterial;
            return result;
        }
        else
            return false;
    }

    public override void OnButtonCancel()
    {
        base.OnButtonCancel();
        Deactivate();
        m_Renderer.material = (m_IsActivated) ? m_ColorMaterial : m_WhiteMaterial;
    }

    public override void OnButtonUp()
    {
        base.OnButtonUp();
        m_Renderer.material = (m_IsActivated) ? m_ColorMaterial : m_WhiteMaterial;
    }

    /// <summary>
    /// Relies on child order: child 0 is the active object and child 1 holds the mask renderer.
    /// </summary>
    [ContextMenu("Set Variables")]
    private void SetVariables()
    {
        m_ActiveObject  = transform.GetChild(0);       
        m_Mask          = transform.GetChild(1).GetComponent<Renderer>();
        m_Renderer      = GetComponent<Renderer>();
        m_Renderer.material = m_WhiteMaterial;
    }
}
