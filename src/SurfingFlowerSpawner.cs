/*
 * On the first configuration pass, reads the minimum and maximum spawn intervals from
 * configuration, keeping the inspector values as defaults.
 */
using UnityEngine;

public class SurfingFlowerSpawner : PrefabSpawner {

    private const string MIN_TIME_BETWEEN_SPAWN_KEY = "Surfing_MinTimeBetweenSpawn";
    private const string MAX_TIME_BETWEEN_SPAWN_KEY = "Surfing_MaxTimeBetweenSpawn";

    protected override void SetConfigurationValues()
    {
        if (!IsConfigurationSet)
        {
            m_MinTimeBetweenSpawns = ConfigurationManager.Instance.GetFloatValue(MIN_TIME_BETWEEN_SPAWN_KEY, m_MinTimeBetweenSpawns);
            m_MaxTimeBetweenSpawns = ConfigurationManager.Instance.GetFloatValue(MAX_TIME_BETWEEN_SPAWN_KEY, m_MaxTimeBetweenSpawns);
        }
        // Called in both cases, so the base configuration step still runs when values were already
        // set.
        base.SetConfigurationValues();
    }
}
