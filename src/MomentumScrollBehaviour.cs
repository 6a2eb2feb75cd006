using UnityEngine;

/// <summary>
/// A ScrollBehaviour that lets a flicked list go on: when a scroll touch ends while moving, the list keeps the
/// finger's last speed and slows down (Deccelerate) until it stops, then snaps to the selected item.
/// </summary>
public class MomentumScrollBehaviour : ScrollBehaviour
{
	protected float m_RemainingDistanceToAutoScroll;
	/// <summary>The slow-down: units per second lost each second.</summary>
	protected float m_Decceleration = 2000f;
	protected bool m_IsScrolling360;
	protected bool m_IsScrollingMomentum;

	public MomentumScrollBehaviour( ScrollItemController scrollCtrl ) : base( scrollCtrl )
	{
	}

	public float Decceleration
	{
		get { return m_Decceleration; }
		set { m_Decceleration = value; }
	}

	public bool IsScrollingMomentum
	{
		get { return m_IsScrollingMomentum; }
	}

	//----------------------------------------------------------------------------------

	/// <summary>A scroll touch that ends while moving along the axis starts the momentum; any other end is the ScrollBehaviour's.</summary>
	public override void OnScrollTouchEnd(ScrollTouchController scrollTouchCtrl)
	{
		Vector3 distance = m_PreviousPosition - m_ScrollStartPosition;
		float axisDistance = m_ScrollItemController.IsVertical ? distance.y : distance.x;
		float time = m_PreviousTime - m_ScrollStartTime;

		if ( m_IsScrollControllerMoved && ScrollTouchController.TouchSubStates.TouchScroll == scrollTouchCtrl.TouchSubState && axisDistance != 0 && time > 0 )
		{
			m_ScrollItemController.NotifyObservers(scrollTouchCtrl);

			m_IsScrollingMomentum = true;
			m_IsScrolling = true;
			m_IsScrollLooping = true;
			m_CurrentVelocity = Mathf.Abs( axisDistance ) / time;
			m_ScrollDirectionModifier = Mathf.Sign( axisDistance );
		}
		else
		{
			base.OnScrollTouchEnd(scrollTouchCtrl);
		}
	}

	public override void Update()
	{
		if ( m_IsScrollingMomentum )
		{
			Scroll();

			if ( m_IsScrollingMomentum )
			{
				Deccelerate();
			}
		}
		else
		{
			base.Update();
		}
	}

	/// <summary>A scroll to an item ends the momentum.</summary>
	public override void ScrollTo( float velocity, int index, bool scrollToClosest = true, bool ignoreCurrentIndex = false )
	{
		m_IsScrollingMomentum = false;
		base.ScrollTo( velocity, index, scrollToClosest, ignoreCurrentIndex );
	}

	public override void ResetScrollState()
	{
		base.ResetScrollState();
		m_IsScrollingMomentum = false;
		m_IsScrolling360 = false;
	}

	//----------------------------------------------------------------------------------

	/// <summary>Slows the momentum down evenly; once it stops, the list snaps to the selected item (or finishes its scroll).</summary>
	protected virtual void Deccelerate()
	{
		m_ScrollItemController.FindSelectedComponent();

		m_CurrentVelocity -= m_Decceleration * Time.deltaTime;
		if ( m_CurrentVelocity <= 0 )
		{
			m_CurrentVelocity = 0;
			m_IsScrollingMomentum = false;
			m_IsScrolling = false;

			if ( SnapSpeed > 0 && m_ScrollItemController.SnapItems )
			{
				ScrollTo( SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] );
			}
			else
			{
				OnScrollFinished();
			}
		}
	}
}
