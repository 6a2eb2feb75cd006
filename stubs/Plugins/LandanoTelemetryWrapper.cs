// Stand-in for the maker's analytics wrapper (LandanoTelemetryWrapper) over the analytics SDKs: each event
// is written to the log with its parameters, and nothing is sent or kept.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LandanoTelemetryWrapper
{
    //-----------------------------------------------------
    public static void Initialize()
    {
        Debug.Log("Telemetry: Initialize");
    }

    //-----------------------------------------------------
    public static void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        Debug.Log("Telemetry: " + eventName + Format(parameters));
    }

    //-----------------------------------------------------
    public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        Debug.Log("Telemetry: end of timed event " + eventName + Format(parameters));
    }

    //-----------------------------------------------------
    private static string Format(Dictionary<string, string> parameters)
    {
        if (parameters == null || parameters.Count == 0)
        {
            return string.Empty;
        }
        return " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
