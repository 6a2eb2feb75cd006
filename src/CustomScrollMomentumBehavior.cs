using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// The custom Momentum scroll behaviour class for CircularScrollItemController. This will provide an exponential scroll behaviour until it slows down enough to snap to the next item.
/// To ensure the ratio remains the same, we need to use the exponential equation to get the time to stop, ut = u0(b)^-x + f. 
/// This would make finding the distance formula 
///     => v /= (b)^x + f  
///     => dv = -v(b)^-x 
///     => dv = -v(C+1) // e^-x = C+1
///     => dv = -v(v(e^-x)) // C = ve^-x
///     => dv = -v(v - U(v))
///     => dv = -v(v-1)U(v)
/// We will still need to divide the exponential to the distance to compensate for left over decceleration before snapping (because its a negative Exp function so the speed slows down slower and slower as it nears the end)
/// </summary>
public class CustomScrollMomentumBehavior : MomentumScrollBehaviour
{
    #region Data members

    private bool m_ShouldSnapToNextItem;

    private float m_SnapToItemVelocityThreshold = 100f;
    #endregion Data members

    #region Public methods
    /// <summary>
    /// Constructor of the custom scroll behaviour.
    /// </summary>
    public CustomScrollMomentumBehavior(ScrollItemController scrollItemController)  : base(scrollItemController) {}

    /// <summary>
    /// Called to determined if we are allowed to scroll or move the item in the tray.
    /// </summary>
    public override bool IsScrollable
    {
        get
        {
            // The getter always reports scrollable. Assigned values still reach the base property.
            return true;
        }

        set
        {
            base.IsScrollable = value;
        }
    }

    /// <summary>
    /// Determines of the scroll behaviour will move to the next item after the decceleration coefficient is reached.
    /// </summary>
    public bool ShouldSnapToNextItem
    {
        get
        {
            return m_ShouldSnapToNextItem;
        }
        set
        {
            m_ShouldSnapToNextItem = value;
        }
    }


    /// <summary>
    /// Velocity at or below which the scroll stops and snaps to an item.
    /// </summary>
    public float SnapToItemVelocityThreshold
    {
        get
        {
            return m_SnapToItemVelocityThreshold;
        }
        set
        {
            m_SnapToItemVelocityThreshold = value;
        }
    }
    #endregion

    #region Protected and Private Methods

    /// <summary>
    /// Our custom deceration method to provide exponential deceration in order to simulate the "scroll tray".
    /// </summary>
    protected override void Deccelerate()
    {
         // Keeps count of the seleced object for gameplay reasons.
        m_ScrollItemController.FindSelectedComponent();

        // Remaining distance is clamped at zero so the square root below never gets a negative
        // input.
        m_RemainingDistanceToAutoScroll -= m_CurrentVelocity * Time.deltaTime;
        if (m_RemainingDistanceToAutoScroll < 0.0f)
        {
            m_RemainingDistanceToAutoScroll = 0.0f;
        }

        // Recalculate based on the distance needed to be scrolled.
        if (m_IsScrolling360)
        {
            // v = sqrt(2·a·d) is the speed that stops within the remaining distance at constant
            // deceleration a. With d 200 and a 1, v is 20.
            m_CurrentVelocity = Mathf.Sqrt(m_RemainingDistanceToAutoScroll * 2 * m_Decceleration);
        }

        // Recalculate the velocity based on exponential deceration.
        m_CurrentVelocity /= Mathf.Exp(m_Decceleration*Time.deltaTime);

        // Each frame divides velocity by e^(a·dt). With a 1 at 60 fps it drops about 1.65% per
        // frame, so going from 1000 to a threshold of 100 takes ln(10) ≈ 2.3 s.
        if (m_CurrentVelocity <= m_SnapToItemVelocityThreshold)
        {
            // Set the current momentum to 0 and reset other parameters.
            m_CurrentVelocity = 0.0f;
            // All scrolling flags are cleared before the snap so ScrollTo starts from a stopped
            // state.
            m_IsScrollingMomentum = false;
            m_IsScrolling = false;
            m_IsScrolling360 = false;

            
            if (m_ScrollItemController.SnapItems)
            {
                // The snap target is the selection found by FindSelectedComponent at the top of
                // this frame.
                ScrollTo(SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex], m_ShouldSnapToNextItem);
            }
            else
            {
                OnScrollFinished();
            }
        }
    }
    #endregion Protected and Private Methods
}
