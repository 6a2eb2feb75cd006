using UnityEngine;

/// <summary>
/// The settings tab's promotions panel (its controls are in the prefab). The tab shows it once a restore
/// brings back a purchase.
/// </summary>
public class PromoToggleSettings : MonoBehaviour
{
}
