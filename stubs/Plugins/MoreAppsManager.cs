// Stand-in for the cross-promotion SDK's manager (MoreAppsManager): it holds the "more apps" button made
// from the prefab the game names (a host-registered Resources prefab), shows and hides it by location, and
// tells the game when the button is tapped. There is no catalogue of other apps to open here.
using System;
using UnityEngine;

public class MoreAppsManager : MonoBehaviour
{
    private static MoreAppsManager m_Instance;

    public Action moreAppsTappedCallback;

    private string m_ShownLocation;

    //-----------------------------------------------------
    public static MoreAppsManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject(typeof(MoreAppsManager).Name);
                m_Instance = go.AddComponent<MoreAppsManager>();
                DontDestroyOnLoad(go);
            }
            return m_Instance;
        }
    }

    //-----------------------------------------------------
    public static bool IsInstanceNull
    {
        get { return m_Instance == null; }
    }

    //-----------------------------------------------------
    /// <summary>
    /// The location the button is shown at, or null while it is hidden.
    /// </summary>
    public string ShownLocation
    {
        get { return m_ShownLocation; }
    }

    //-----------------------------------------------------
    public void Initialize(string buttonPrefabPath)
    {
        GameObject prefab = Resources.Load<GameObject>(buttonPrefabPath);
        if (prefab == null)
        {
            Debug.LogWarning("MoreAppsManager: no button prefab at " + buttonPrefabPath);
            return;
        }

        GameObject button = Instantiate(prefab);
        button.transform.SetParent(transform, false);
    }

    //-----------------------------------------------------
    public void ShowMoreAppsButton(string location)
    {
        m_ShownLocation = location;
        Debug.Log("MoreApps: button shown at " + location);
    }

    //-----------------------------------------------------
    public void HideMoreAppsButton()
    {
        m_ShownLocation = null;
        Debug.Log("MoreApps: button hidden");
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the user taps the "more apps" button while it is shown.
    /// </summary>
    public void TapMoreAppsButton()
    {
        if (m_ShownLocation != null && moreAppsTappedCallback != null)
        {
            moreAppsTappedCallback();
        }
    }
}
