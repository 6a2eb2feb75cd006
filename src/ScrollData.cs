using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The entries of a scrolling list, in their order in the list.
/// </summary>
public class ScrollData : MonoBehaviour
{
	public List<ScrollDataItem> m_ComponentList = new List<ScrollDataItem>();

	public List<ScrollDataItem> ComponentList
	{
		get { return m_ComponentList; }
	}

	/// <summary>The index of the entry with that id; -1 if there is none.</summary>
	public int GetIndex(string itemId)
	{
		return m_ComponentList.FindIndex(item => item.ItemId == itemId);
	}

	/// <summary>The entry with that id; null if there is none.</summary>
	public ScrollDataItem GetScrollDataItemItemByItemId(string itemId)
	{
		return m_ComponentList.Find(item => item.ItemId == itemId);
	}
}
