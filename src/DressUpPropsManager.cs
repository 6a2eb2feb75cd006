/*
 * Gathers the DressUpProp children once at Start and shows them either one per call in child order
 * or all at once. One index counts how many are showing: ShowNextProp advances it by one,
 * ShowAllProps sets it to the count, and HideAllProps plays each hide and sets it back to zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DressUpPropsManager : MonoBehaviour 
{
	// Properties
	#region Properties
	public bool AreAllPropsShowing
	{
		// Example: with three props, an index of 3 reports all showing, and ShowNextProp then only
		// runs its callback.
		get { return m_NextPropIndex >= m_Props.Count; }
	}
	public int PropsShowingCount
	{
		get { return m_NextPropIndex; }
	}
	#endregion
	// ================================================================
	// SFX
	[SerializeField]
	protected AudioClip m_ShowPropsSFX;

	// List of props
	private List< DressUpProp > m_Props;

	// current index
	private int m_NextPropIndex;

	// ==============================================================================================
	#region UNITY FUNCTIONS

	private void Start()
	{
		m_Props = new List<DressUpProp>( GetComponentsInChildren<DressUpProp>() );
	}

	#endregion // END UNITY FUNCTIONS
	// ==============================================================================================

	// show next available prop
	public void ShowNextProp( Action callback )
	{
		AudioManager.Instance.PlaySFX ( m_ShowPropsSFX );
		if ( !AreAllPropsShowing )
		{
			// The prop runs the callback itself when its animation timer ends, or at once if it
			// has no animations.
			m_Props[ m_NextPropIndex ].Show( callback );
			++m_NextPropIndex;
		}
		else if ( callback != null )
		{
			callback();
		}
	}

	// Show all props together
	public void ShowAllProps()
	{
		AudioManager.Instance.PlaySFX( m_ShowPropsSFX );
		if ( m_Props != null )
		{
			for ( int i = 0; i < m_Props.Count; ++i )
			{
				m_Props[ i ].Show( null );
			}
			m_NextPropIndex = m_Props.Count;
		}
	}

	// Hide all props together
	public void HideAllProps()
	{
		if ( m_Props != null )
		{
			for ( int i = 0; i < m_Props.Count; ++i )
			{
				m_Props[ i ].Hide( null );
			}
		}		
		m_NextPropIndex = 0;
	}
}
