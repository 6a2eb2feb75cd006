using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Override view for MultiplicationAgeGateMessageBoxPopup.
/// </summary>
public class CustomMultiplicationAgeGateView : MultiplicationAgeGateView
{
    //string key for passing data. This is used for setting the visibility of an indicator that we're leaving the app
    public const string IS_LEAVING_APP_KEY = "IS_LEAVING_APP";
    
    [SerializeField]
    GameObject m_IsLeavingAppIndicator;

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        //set the visibility of our indicator
        if (parameters.ContainsKey(IS_LEAVING_APP_KEY))
        {
            // The value must be a boxed bool, or the cast throws. If the key is missing, the
            // indicator keeps its current state.
            bool isLeavingApp = (bool)parameters[IS_LEAVING_APP_KEY];
            m_IsLeavingAppIndicator.SetActive(isLeavingApp);
        }
    }
}
