/*
 * After the base Awake, gives each listed hair mesh the color ramp shader and a ramp texture named
 * after the current character, loaded from Resources.
 */
using UnityEngine;
using TelraTia.Extensions;

public class HairRackItem : RackItem 
{
	// hair meshes
	[SerializeField]
	protected MeshRenderer[] m_HairToColorRamp;

	// Color ramp shader
	[SerializeField]
	protected Shader m_ColorRampShader;

	const string HAIR_COLOR_RAMP_PATH = "Textures/ColorRamps/Hair/";
	const string HAIR_SUFFIX = "Ramp";

	protected override void Awake ()
	{
		base.Awake ();

		// Apply hair color ramp shader and texture
		if ( m_HairToColorRamp != null )
		{
			foreach ( MeshRenderer mesh in m_HairToColorRamp )
			{
				mesh.material.shader = m_ColorRampShader;
				// CharacterType must already be set on DressUpFlowManager when this item wakes.
				Texture2D colorRamp = Resources.Load( HAIR_COLOR_RAMP_PATH + SingletonComponent< DressUpFlowManager >.Instance.CharacterType.ToString().EnumToAssetName()
													  + HAIR_SUFFIX ) as Texture2D;

				mesh.material.SetTexture( "_RampTex", colorRamp );
			}
		}
	}
}
