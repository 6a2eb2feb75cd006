using UnityEngine;

/// <summary>
/// The maker's manager of the game's active items. The game only starts it (AppLauncher, with the remote
/// configuration): nothing reads it.
/// </summary>
public class ActiveItemManager : Singleton<ActiveItemManager>
{
    //----------------------------------------------------------------------------------

    public new void Initialize()
    {
        Debug.Log("ActiveItemManager: initialised");
    }
}
