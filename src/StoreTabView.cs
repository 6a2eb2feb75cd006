using System.Collections.Generic;

/// <summary>
/// The store tab of the info menu. Its buy buttons (StoreBuyButton) open the age gate with their product as
/// PARAMETER; when the gate returns SUCCESS the product is bought from the store (InAppStore), which tells
/// its m_PurchaseSucceeded listeners once the purchase is paid.
/// </summary>
public class StoreTabView : TabView
{
    public override void GainFocus(Dictionary<string, object> parameters)
    {
        base.GainFocus(parameters);

        if (parameters.ContainsKey("ACTION") && parameters["ACTION"].ToString() == "SUCCESS" &&
            parameters.ContainsKey(MultiplicationAgeGateView.PARAMETER_KEY) && parameters[MultiplicationAgeGateView.PARAMETER_KEY] is string)
        {
            InAppStore.Instance.PurchaseProduct((string)parameters[MultiplicationAgeGateView.PARAMETER_KEY]);
        }
    }
}
