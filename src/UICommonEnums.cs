using UnityEngine;

/// <summary>
/// Delegate for UIButton responses.
/// </summary>
public delegate void UIButtonResponse();
