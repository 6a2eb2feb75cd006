using UnityEngine;

/// <summary>
/// Main menu GUI buttons.
/// </summary>
public class MainMenuGUIButtons : MonoBehaviour
{
}
