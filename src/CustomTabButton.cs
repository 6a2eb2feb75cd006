using UnityEngine;

/// <summary>
/// Custom tab button.
/// </summary>
public class CustomTabButton : TabButton
{
	// Serialized fields.
	[SerializeField]
	protected GameObject m_TabButtonObject;

	/// <summary>
	/// Sets the enabled.
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
	public override void SetEnabled(bool isEnabled)
	{
		base.SetEnabled(isEnabled);

		// The tab's visible object follows the enabled state.
		m_TabButtonObject.SetActive(isEnabled);
	}
}
