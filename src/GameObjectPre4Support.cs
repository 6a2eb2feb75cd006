using UnityEngine;

/// <summary>
/// The pre-Unity 4 SetActiveRecursively: sets the active state of an object and of every object below it.
/// </summary>
public static class GameObjectPre4Support
{
    public static void SetActiveRecursivelyPre4(this GameObject gameObject, bool state)
    {
        foreach (Transform child in gameObject.transform)
        {
            SetActiveRecursivelyPre4(child.gameObject, state);
        }

        gameObject.SetActive(state);
    }
}
