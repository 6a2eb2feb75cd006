public interface INativePopupListener{
	/// <summary>
	/// The button index arrives as a string, so parse it before using it as a number.
	/// </summary>
	void OnNativePopupCancel(string buttonIndex);	
	// this is called when user taps one of the buttons in native popup
	// buttonIndex is zero based
	void OnNativePopupOtherButton(string buttonIndex);
}
