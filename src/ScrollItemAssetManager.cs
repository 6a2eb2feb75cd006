using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

/// <summary>
/// The scroll trays' items as the scene sets them up: the prefab (a Resources path) that each item id drops
/// as, and whether an item may be taken out of its tray. An item that a store pack holds (PackDefinition)
/// is taken out only once its pack is unlocked; any other item always is.
/// </summary>
public class ScrollItemAssetManager : MonoBehaviour
{
	[SerializeField] protected List<ResourceAssetLoader.sAssetKeyValuePair> m_DropItems = new List<ResourceAssetLoader.sAssetKeyValuePair>();

	private Dictionary<string, string> m_DropItemPaths;

	private static ScrollItemAssetManager m_Instance;

	/// <summary>The manager of the loaded scene; null when it has none.</summary>
	public static ScrollItemAssetManager Instance
	{
		get { return m_Instance; }
	}

	//----------------------------------------------------------------------------------

	protected virtual void Awake()
	{
		m_Instance = this;
		m_DropItemPaths = m_DropItems.ConvertLoaderAssetKeyValuePairToDictionary();
	}

	protected virtual void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//----------------------------------------------------------------------------------

	public bool IsUnlocked(string itemId)
	{
		PackDefinitionData pack = PackDefinition.Instance.GetPackForItem(itemId);
		return pack == null || pack.IsFree || LockableItem.IsPackUnlocked(pack.ToString());
	}

	/// <summary>A new instance of the item's drop prefab; null when the item has none.</summary>
	public GameObject LoadDropItem(string itemId)
	{
		string path;
		if (itemId == null || !m_DropItemPaths.TryGetValue(itemId, out path))
		{
			return null;
		}

		GameObject prefab = Resources.Load(path) as GameObject;
		return prefab != null ? Instantiate(prefab) : null;
	}
}
