// Stand-in for the maker's native reachability helper (LandanoInternetReachability): it reads the engine's
// Application.internetReachability, which the host sets.
using UnityEngine;

public class LandanoInternetReachability
{
    public static LandanoInternetReachability Instance { get; } = new LandanoInternetReachability();

    //-----------------------------------------------------
    public void Initialize()
    {
        Debug.Log("LandanoInternetReachability: Initialize");
    }

    //-----------------------------------------------------
    public bool IsInternetReachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
