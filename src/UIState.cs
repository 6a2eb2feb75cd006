/// <summary>
/// A UIButton's notification read as a UI state: the values are those of ButtonComponent.ButtonState.
/// </summary>
public enum UIState
{
    eButtonDown = (int)ButtonComponent.ButtonState.ButtonDown,
    eButtonUp = (int)ButtonComponent.ButtonState.ButtonUp
}
