using UnityEngine;

/// <summary>
/// Explorer search count item.
/// </summary>
public class ExplorerSearchCountItem : SearchCountItem
{

  /// <summary>
  /// The alpha value for the not found items.
  /// </summary>
  private const float ITEMS_NOT_FOUND_ALPHA = 0.5f;

  /// <summary>
  /// Called when the magnifying glass is moving its position.
  /// </summary>
  protected override void OnMagnifyingGlassTouchMoved()
  {
    // Only an active item inside the glass is fully opaque. A found item outside it keeps its
    // alpha; an unfound one fades to half.
    if (m_IsActive && IsInMagnifyingGlass)
    {
      Alpha = 1f;
    }
    else if (!m_IsFound)
    {
      Alpha = ITEMS_NOT_FOUND_ALPHA;
    }

    // call base method afterwards to make sure active items are processed accurately
    base.OnMagnifyingGlassTouchMoved();
  }
}
