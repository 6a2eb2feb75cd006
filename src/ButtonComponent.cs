/// <summary>
/// Holds the state a UIButton sends to its observers (boxed) on each event.
/// </summary>
/// <remarks>
/// Observers read that argument through other enums of the same values: UIState, eButtonEvent and
/// TransformableController.TouchStates (a pose toggle button's fire is read as DRAG), or as the int 4.
/// </remarks>
public class ButtonComponent
{
    public enum ButtonState
    {
        ButtonDown = 1,
        ButtonUp = 2,
        ButtonCancel = 3,
        ButtonFire = 4
    }
}
