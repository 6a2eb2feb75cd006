using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buy button of one store product: when its button (m_Button) fires, it opens the age gate with the
/// product as PARAMETER, and the store tab buys it once the gate returns SUCCESS. Its sale tag shows while
/// the store shows sale tags and the product is on sale.
/// </summary>
public class StoreBuyButton : Observer
{
    [SerializeField]
    protected UIButton m_Button;
    [SerializeField]
    protected string m_ProductName;
    [SerializeField]
    protected GameObject m_SaleTag;

    //----------------------------------------------------------------------------------

    protected override void Start()
    {
        base.Start();

        m_Button.RegisterObserver(this);

        ToggleSaleTagVisibility(InAppStore.Instance.ShowStoreSaleTag && InAppStore.Instance.IsOnSale(m_ProductName));
    }

    protected override void OnDestroy()
    {
        if (m_Button != null)
        {
            m_Button.UnregisterObserver(this);
        }

        base.OnDestroy();
    }

    public override void OnNotify(ISubject aSubject, object aArgs)
    {
        base.OnNotify(aSubject, aArgs);

        if (m_Button.IsFired(aSubject, aArgs))
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[MultiplicationAgeGateView.PARAMETER_KEY] = m_ProductName;
            FlowManager.Instance.TriggerAction(GameConstants.AGE_GATE_POPUP_KEY, parameters);
        }
    }

    protected virtual void ToggleSaleTagVisibility(bool isOnSale)
    {
        if (m_SaleTag != null)
        {
            m_SaleTag.SetActive(isOnSale);
        }
    }
}
