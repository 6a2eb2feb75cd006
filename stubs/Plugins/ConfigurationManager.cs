// Stand-in for the remote-configuration service (ConfigurationManager): there is no server to fetch values
// from, so a key gives the value a host or test set for it, and a key nobody set gives the caller's default.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ConfigurationManager : StandInSingleton<ConfigurationManager>
{
    private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

    //-----------------------------------------------------
    public void Initialize()
    {
        Debug.Log("ConfigurationManager: Initialize (" + m_Values.Count + " remote values)");
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the value the remote configuration holds for a key.
    /// </summary>
    public void SetValue(string key, object value)
    {
        m_Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    //-----------------------------------------------------
    public int GetIntValue(string key, int defaultValue)
    {
        string text;
        int value;
        if (m_Values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    //-----------------------------------------------------
    public float GetFloatValue(string key, float defaultValue)
    {
        string text;
        float value;
        if (m_Values.TryGetValue(key, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }
}
