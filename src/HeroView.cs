using UnityEngine;

/// <summary>
/// Hero view.
/// </summary>
public class HeroView : JumpCollectionView
{
}
