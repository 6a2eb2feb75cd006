using UnityEngine;

/// <summary>
/// Anchor for search items in the scene. Holds the SearchCountItem that has been assigned to it.
/// </summary>
public class ItemAnchor : MonoBehaviour 
{
    /// <summary>
    /// Null means the anchor is free; the spawner only picks anchors whose item is still null.
    /// </summary>
    public SearchCountItem AssignedItem { get; set; }
}
