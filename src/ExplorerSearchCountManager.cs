using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Explorer search count manager.
/// </summary>
public class ExplorerSearchCountManager : SearchCountManager
{
  /// <summary>
  /// The alpha value for the not found items.
  /// </summary>
  private const float ITEMS_NOT_FOUND_ALPHA = 0.5f;

  /// <summary>
  /// Inits the item list with the spawned items.
  /// </summary>
  /// <param name="spawnedItems">Spawned items.</param>
  protected override void InitItemList(List<SearchCountItem> spawnedItems)
  {
    // The base call fills m_Items, so the alpha can only be set after it.
    base.InitItemList(spawnedItems);

    // set all items to half alpha at start, since we want to have them all present but not be eligible for collision state
    m_Items.ForEach((item) => item.Alpha = ITEMS_NOT_FOUND_ALPHA);
  }

  /// <summary>
  /// Raises the item found event. To be implemented in child classes
  /// </summary>
  /// <param name="item">Item.</param>
  protected override void OnItemFound(SearchCountItem item = null)
  {
    base.OnItemFound(item);

    // since the item is found, raise its alpha so it can be used as regular search count item
    if (item != null)
    {
      // The base handles the find first. A null item is skipped and no alpha changes.
      item.Alpha = 1f;
    }
  }
}
