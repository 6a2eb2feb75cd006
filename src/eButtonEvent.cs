/// <summary>
/// A UIButton's notification read as an event: the values are those of ButtonComponent.ButtonState.
/// </summary>
public enum eButtonEvent
{
    ON_UP = (int)ButtonComponent.ButtonState.ButtonUp
}
