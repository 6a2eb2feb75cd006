using UnityEngine;

/// <summary>
/// The base of the item controllers (the scrolling lists): a subject whose observers, the ItemManagers, hear how
/// its items scroll.
/// </summary>
public class BaseItemController : Subject
{
	/// <summary>The notices a controller sends about its scroll.</summary>
	public enum eNotifyState
	{
		SCROLL_STARTED,
		SCROLL_FINISHED,
		ITEM_SNAPPED
	}
}
