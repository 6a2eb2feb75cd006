/**
  *
  * Used to mask out a set of pixels which live on a mesh with the shape of a plane.
  * When this script is added to a mesh which is actually a plane, it needs to obtain a reference to
  * an 'anchor' and a mask. In this case, the mask is a simple 2 color texture.
  *
  * The dimensions of the mask are shown on the textures inspector. The scale of the 'anchor' (mask anchor) will affect the mask.
  */

using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class WorldSpaceMask : MonoBehaviour {
	protected const string DEFAULT_MASK_SHADER_NAME = 	"TelraTia/World Space Mask";
	
	[SerializeField]
	protected string m_MaskShaderName = DEFAULT_MASK_SHADER_NAME;
	
	[SerializeField]
	protected Transform m_MaskAnchor;
	
	[SerializeField]
	protected Texture2D m_MaskTexture;
	
	/// <summary>
	/// This can be used to specify if we should use the local scale of this object, or the scale of the mask anchor when
	/// performing calculations on it
	/// </summary>
	[SerializeField]
	protected bool m_UseAnchorScale;
	
	public Transform MaskAnchor {
		get { return m_MaskAnchor; }
		set { m_MaskAnchor = value; }
	}
	
	public Texture2D MaskTexture {
		get { return m_MaskTexture; }
		set {
			// The texture is stored only when a material exists, which keeps the field and the
			// shader's _MaskTex in step.
			if( m_Renderer.material != null )
			{
				m_MaskTexture = value;
				m_Renderer.material.SetTexture( "_MaskTex", m_MaskTexture );
			}
		}
	}
	
	protected Renderer m_Renderer;
	
	protected virtual void Awake() {
		m_Renderer = GetComponent<Renderer>();
		// If the user has supplied a mask shader, then try to set it up.
		// If we don't find the shader, leave the original one in place
		// Note if the shader doesnt exist, then its important that the material itself has a shader attached to it
		if( !string.IsNullOrEmpty(m_MaskShaderName) )
		{
			// Shader.Find returns null for an unknown shader or one left out of the build; the
			// original shader then stays.
			Shader maskShader = Shader.Find(m_MaskShaderName);
			if( maskShader != null )
				m_Renderer.material.shader = maskShader;
		}
		// This runs after the shader swap so the mask properties land on the final material.
		SetMask( m_MaskAnchor, m_MaskTexture );
	}
	
	protected virtual void LateUpdate() {
		// LateUpdate runs after every Update, so anchor moves made this frame are picked up.
		SetMaskSize();
	}
	
	protected virtual void OnDestroy() {
		// Reading .material makes a per-renderer copy that Unity does not free with the object, so
		// destroy it here.
		Destroy(m_Renderer.material);
		m_MaskAnchor = null;
		m_MaskTexture = null;
	}
	
	public virtual void SetMask( Transform maskAnchor, Texture2D maskTexture )
	{
		MaskAnchor = maskAnchor;
		MaskTexture = maskTexture;
		SetMaskSize();
	}
	
	/// <summary>
	/// Multiplies local scales up the parent chain and ignores rotation; for example, a scale of 2
	/// under a parent at 0.5 gives 1. Null yields zero.
	/// </summary>
	private Vector3 GetWorldScale( Transform xform )
	{
		if( xform != null)
		{
			Vector3 vWorldScale = xform.localScale;
			while( xform.parent != null )
			{
				xform = xform.parent;
				vWorldScale.x *= xform.localScale.x;
				vWorldScale.y *= xform.localScale.y;
				vWorldScale.z *= xform.localScale.z;
			}
			
			return vWorldScale;
		}
		
		return Vector3.zero;
	}
	
	private void SetMaskSize()
	{
		// If any input is missing, the shader keeps the last values it was given.
		if( m_Renderer.material != null && m_MaskAnchor != null && m_MaskTexture != null )
		{
			// The object's own scale is the default; the anchor's scale is used when
			// m_UseAnchorScale is set.
			Vector3 vWorldScale = GetWorldScale( transform );
			if( m_UseAnchorScale )
				vWorldScale = GetWorldScale( m_MaskAnchor );
			
			// mask required params
			m_Renderer.material.SetVector("_MaskCenter", m_MaskAnchor.position);
			
			// HACK: Only correcting for negative Z scale because it's all that I currently need
			//		to handle. Full Scale would have to consider all possible single, as well as 2 and 3 axis
			//		negative scales, along with zero rotation.
			
			Quaternion maskRotation = new Quaternion( m_MaskAnchor.rotation.x, m_MaskAnchor.rotation.y, m_MaskAnchor.rotation.z * ((vWorldScale.x >= 0) ? 1f : -1f) * ((vWorldScale.y >= 0) ? 1f : -1f), m_MaskAnchor.rotation.w );
			
			// maskRotation flips the sign of z when exactly one of the x and y scales is negative;
			// two negatives cancel.
			Matrix4x4 rotationMatrix = Matrix4x4.TRS( Vector3.zero, maskRotation, Vector3.one);
			m_Renderer.material.SetMatrix( "_MaskRotationMatrix", rotationMatrix);
			
			Vector4 vSize = Vector4.zero;
			// Texture pixels times world scale: a 256x128 mask at scale 0.01 gives 2.56 by 1.28. z
			// and w stay zero.
			vSize.x = m_MaskTexture.width * vWorldScale.x;
			vSize.y = m_MaskTexture.height * vWorldScale.y;
			
			m_Renderer.material.SetVector("_MaskSize", vSize);
		}
	}
}
