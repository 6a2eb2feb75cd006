using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Custom store tab view.
/// </summary>
public class CustomStoreTabView : StoreTabView
{
    private bool m_IsTriggeringAgeGate;
    /// <summary>
    /// Set on any purchase success and never cleared here, so every later focus gain, except on
    /// return from the age gate, closes the store.
    /// </summary>
    private bool m_PurchaseWasSuccessful;

    [SerializeField]
    private AudioClip m_PurchaseSuccessSFX;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Subscribes only if the store singleton exists; OnDestroy makes the same check before
        // unsubscribing.
        if (!InAppStore.IsInstanceNull)
        {
            InAppStore.Instance.m_PurchaseSucceeded += OnPurchaseSuccess;
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (!InAppStore.IsInstanceNull)
        {
            InAppStore.Instance.m_PurchaseSucceeded -= OnPurchaseSuccess;
        }
    }

    /// <summary>
    /// Raises the focus gain event.
    /// </summary>
    public override void OnFocusGain()
    {
        base.OnFocusGain();

        // Close the store after a successful purchase, unless returning from the age gate
        if (!m_IsTriggeringAgeGate && m_PurchaseWasSuccessful) 
        {
            FlowManager.Instance.TriggerAction("CLOSE");
        }
    }

    /// <summary>
    /// Gains the focus.
    /// </summary>
    /// <param name="parameters">Parameters.</param>
    public override void GainFocus(Dictionary<string, object> parameters)
    {
        base.GainFocus(parameters);

        // Reset on every call so the flag reflects only this call's parameters.
        m_IsTriggeringAgeGate = false;

        // Flag that we're coming back from a successful age gate
        if (parameters.ContainsKey("PARAMETER") && parameters["PARAMETER"] != null 
            && parameters.ContainsKey("ACTION") && parameters["ACTION"].ToString() == "SUCCESS")
        {
            m_IsTriggeringAgeGate = true;
        }
    }

    /// <summary>
    /// Raises the purchase success event.
    /// </summary>
    /// <param name="productName"> The product name.</param>
    private void OnPurchaseSuccess(string productName)
    {
        AudioManager.Instance.PlaySFX(m_PurchaseSuccessSFX);

        m_PurchaseWasSuccessful = true;
    }
}
