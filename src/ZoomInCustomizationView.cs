/*
 * Before the customization view opens, the camera zooms to a serialized position and orthographic
 * size.
 */
using UnityEngine;

/// <summary>
/// Zoom in customization view.
/// </summary>
public class ZoomInCustomizationView : DressUpCustomizationView
{
    [SerializeField]
    protected Vector3 m_ZoomCameraPosition = new Vector3(-132f, 71f, -500f);

    [SerializeField]
    protected float m_ZoomOrthographicSize = 256f;

    /// <summary>
    /// Starts the opening sequence.
    /// </summary>
    protected override void StartOpeningSequence()
    {
        // Tablets skip the zoom, but the base opening sequence runs on every device after this
        // check.
        if (!HardwareManager.Instance.IsTablet())
        {
            SingletonComponent<ZoomManager>.Instance.ZoomIn(m_ZoomCameraPosition, m_ZoomOrthographicSize, ZoomManager.ZOOM_TIME);
        }

        base.StartOpeningSequence();
    }
}
