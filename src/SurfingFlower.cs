/*
 * Surfing projectile whose speed is set so it covers its deletion distance in a configured time.
 */
using UnityEngine;

public class SurfingFlower : SpawnedObject {

    public const string TIME_KEY = "Surfing_ProjectileTime";
    private const float DEFAULT_TIME = 3f;

    protected override void SetConfigurationValues()
    {
        if (!IsConfigurationSet)
        {
            float time = ConfigurationManager.Instance.GetFloatValue(TIME_KEY, DEFAULT_TIME);
            // Speed is distance over time: a squared deletion distance of 3600 gives 60 units, so
            // the default 3 s yields 20 units per second.
            m_MovementSpeed = Mathf.Sqrt(m_SquaredDistanceUntilDeletion) / time;
        }
        base.SetConfigurationValues();
    }
}
