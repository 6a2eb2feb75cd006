using UnityEngine;

/// <summary>
/// While active, blocks every touch: the TouchManager hands none on and the touches in progress are
/// cancelled. When it goes inactive, touches are handled as they were before.
/// </summary>
public class TouchBlocker : MonoBehaviour
{
    private bool m_WasHandlingTouches = true;

    //----------------------------------------------------------------------------------

    private void OnEnable()
    {
        m_WasHandlingTouches = TouchManager.Instance.IsHandlingTouches;
        TouchManager.Instance.IsHandlingTouches = false;
    }

    private void OnDisable()
    {
        if (!TouchManager.IsInstanceNull)
        {
            TouchManager.Instance.IsHandlingTouches = m_WasHandlingTouches;
        }
    }
}
