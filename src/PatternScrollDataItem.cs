using UnityEngine;

/// <summary>
/// ScrollData Items for pattern wheel to change the object's pattern.
/// </summary>
public class PatternScrollDataItem : ColorScrollDataItem
{
    #region Data Members

    /// <summary>
    /// This is applied as _PatternTex on top of the inherited ramp.
    /// </summary>
    [SerializeField] protected Texture2D m_PatternTexture;

    #endregion Data Members

    public Texture2D Pattern
    {
        get{ return m_PatternTexture; }
    }

    /// <summary>
    /// Sets the the shader property values needed for the item to be seen properly.
    /// </summary>
    public override void SetScrollDataItemShaderValues()
    {
        // The ramp is set first by base. A null pattern leaves the material's previous _PatternTex
        // in place.
        base.SetScrollDataItemShaderValues();
        if (m_PatternTexture != null)
            m_SpriteToTint.GetComponent<MeshRenderer>().material.SetTexture("_PatternTex", m_PatternTexture);
    }
}
