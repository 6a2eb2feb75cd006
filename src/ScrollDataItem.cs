using UnityEngine;

/// <summary>
/// One entry of a ScrollData: its id and the object the scrolling list shows for it.
/// </summary>
public class ScrollDataItem : MonoBehaviour
{
	/// <summary>The object shown for the entry: the list puts it in one of its ItemContainers.</summary>
	public GameObject m_ToBeDisplayed;
	public string m_ItemId;

	public string ItemId
	{
		get { return m_ItemId; }
	}
}
