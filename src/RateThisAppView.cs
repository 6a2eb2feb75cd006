/// <summary>
/// The rate-this-app popup (flow GO_TO_RATE_THIS_APP). Its buttons are in the prefab: a subclass hooks up
/// the rate button; a close button closes it through the flow.
/// </summary>
public class RateThisAppView : View
{
}
