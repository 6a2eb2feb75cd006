using UnityEngine;

/// <summary>
/// Scales the container between m_MinSize and m_MaxSize by the flashlight's distance from the
/// anchor, and turns and stretches the light cone toward it.
/// </summary>
public class FlashlightController : MonoBehaviour {
    private const float MIN_SIZE = 0.5f;
    private const float MAX_SIZE = 1.25f;
    private const float MIN_DISTANCE = 100f;
    private const float MAX_DISTANCE = 700f;
    private const float RENDER_TARGET_SIZE = 150f;

    /// <summary>
    /// The flashlight object.
    /// </summary>
    [SerializeField]
    protected Transform m_Flashlight;
    
    /// <summary>
    /// The container object for this flashlight.
    /// </summary>
    /// <remarks>
    /// This shouldn't have any sprite renderers on it.  It's the
    /// top-most object.
    /// </remarks>
    [SerializeField]
    protected Transform m_FlashlightContainer;

    /// <summary>
    /// The object that makes the light cone.
    /// </summary>
    /// <remarks>
    /// By default, it can post a sprite that can be rotated with
    /// rotating the flashlight.  This is important for seeing the
    /// light cone in the direction that the player is aiming.
    /// </remarks>
    [SerializeField]
    protected Transform m_LightCone;

    /// <summary>
    /// The anchor transform.
    /// </summary>
    /// <remarks>
    /// The anchor acts as the point of reference for the flashlight's
    /// movement.  The flashlight becomes bigger the farther away it
    /// moves from the anchor.
    /// </remarks>
    [SerializeField]
    protected Transform m_Anchor;

    [SerializeField]
    protected string m_ToolTabletSizeConfigKey;    

    [SerializeField]
    protected string m_ToolIPhoneSizeConfigKey;

    [SerializeField]
    protected float m_ToolSizeConfigValue;

    protected float m_MinSize;
    protected float m_MaxSize;

    private void Awake()
    {
        // The size comes from config: one key for tablets, another for all other devices. Both
        // fall back to m_ToolSizeConfigValue.
        float size = 0;

        if (HardwareManager.Instance.IsTablet())
        {
            size = ConfigurationManager.Instance.GetFloatValue(m_ToolTabletSizeConfigKey, m_ToolSizeConfigValue);
        }
        else
        {
            size = ConfigurationManager.Instance.GetFloatValue(m_ToolIPhoneSizeConfigKey, m_ToolSizeConfigValue);
        }
        
        //An upper limit to prevent crash
        size = Mathf.Clamp(size, 0.1f, 10f);

        //Setting the values
        m_FlashlightContainer.transform.localScale = new Vector3(size, size, 1.0f);
        // The bounds scale with the device size. For example, a size of 2 gives a range of 1.0 to
        // 2.5.
        m_MinSize = (MIN_SIZE * size);
        m_MaxSize = (MAX_SIZE * size);

        // This overwrites the scale just set above, so the container starts at its distance-based
        // size.
        UpdateSize();
    }

    private void Update()
    {
        UpdateSize();
    }

    private void UpdateSize()
    {
        // Only the cone is null-checked. m_Flashlight, m_Anchor and m_FlashlightContainer must be
        // assigned.
        if (m_LightCone != null)
        {
            // Get the direction and distance from the anchor
            Vector2 position = m_Flashlight.transform.position - m_Anchor.position;
            float distance = position.magnitude;

            // Compress the distance scalar down to 0 - 1
            float normalDistance = Mathf.Clamp01((distance - MIN_DISTANCE) / (MAX_DISTANCE - MIN_DISTANCE));

            // We're going to interpolate the scale between min and max
            // based on how far away it is from the distance scalar.
            float scale = Mathf.Lerp(m_MinSize, m_MaxSize, normalDistance);

            m_FlashlightContainer.transform.localScale = new Vector3(scale, scale, 1.0f);

            // calculate the angle and set the rotation.
            m_LightCone.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg);

            // calculate size to scale the light cone to
            float size = Mathf.Max(distance - (scale * RENDER_TARGET_SIZE), 0f);
            m_LightCone.localScale = new Vector3(size, size, 1.0f);
        }
    }
}
