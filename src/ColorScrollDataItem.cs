using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ScrollData Item for the wheel to change to different ramps.
/// </summary>
public class ColorScrollDataItem : ScrollDataItem
{
    #region Data Members

    [SerializeField] protected     AlriLix               m_SpriteToTint;
    [SerializeField] protected     Texture2D                 m_RampTexture;
    [SerializeField] protected     Shader                    m_Shader;


    #endregion Data Members

    public Texture2D ColorRamp
    {
        get{ return m_RampTexture; }
        set{ m_RampTexture = value; }
    }

    private void Awake()
    {               
        // Renderer.material creates a per-renderer instance, so the shader change affects only
        // this item.
        m_SpriteToTint.GetComponent<MeshRenderer>().material.shader = m_Shader;
        // The shader is assigned first so the texture properties are set on the material that uses
        // it.
        SetScrollDataItemShaderValues();
    }

    /// <summary>
    /// Sets the the shader property values needed for the item to be seen properly.
    /// </summary>
    public virtual void SetScrollDataItemShaderValues()
    {
        // With no ramp, the material keeps whatever _RampTex it already had.
        if (m_RampTexture != null)
        {
            m_SpriteToTint.GetComponent<MeshRenderer>().material.SetTexture("_RampTex", m_RampTexture);
        }
    }
}
