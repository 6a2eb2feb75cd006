// Part of the plugin stand-ins (not a plugin itself): the one instance that a plugin's Instance hands out,
// made on first use and dropped when the engine stand-in resets the world.
using UnityEngine;

public abstract class StandInSingleton<T> where T : StandInSingleton<T>, new()
{
    private static T m_Instance;

    //-----------------------------------------------------
    static StandInSingleton()
    {
        EngineHost.Resetting += () => m_Instance = null;
    }

    //-----------------------------------------------------
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new T();
            }
            return m_Instance;
        }
    }

    //-----------------------------------------------------
    public static bool IsInstanceNull
    {
        get { return m_Instance == null; }
    }
}
