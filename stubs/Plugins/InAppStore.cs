// Stand-in for the maker's billing layer over the app store (InAppStore, InAppStoreProduct). Its products
// are the game's non-free packs (Resources/XML/Packs). There is no store to pay here: every product is
// unpaid, a purchase never succeeds and a restore returns nothing, unless a test's own call
// (SetProductPaidForTesting) sets a product paid.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class InAppStoreProduct
{
    public string ProductName { get; private set; }

    //-----------------------------------------------------
    public InAppStoreProduct(string productName)
    {
        ProductName = productName;
    }
}

public class InAppStore : StandInSingleton<InAppStore>
{
    private const string PACKS_PATH = "XML/Packs";

    private readonly Dictionary<string, InAppStoreProduct> m_StoreProducts = new Dictionary<string, InAppStoreProduct>();
    private readonly HashSet<string> m_PaidProducts = new HashSet<string>();

    public Action<string> m_PurchaseSucceeded;
    public Action<List<string>> m_RestoreSucceeded;

    //-----------------------------------------------------
    /// <summary>
    /// The products on sale in the store, by product name.
    /// </summary>
    public Dictionary<string, InAppStoreProduct> StoreProducts
    {
        get { return m_StoreProducts; }
    }

    //-----------------------------------------------------
    /// <summary>
    /// Whether the store asks for sale tags: no store runs a sale here.
    /// </summary>
    public bool ShowStoreSaleTag
    {
        get { return false; }
    }

    //-----------------------------------------------------
    /// <summary>
    /// Reads the products: every pack of the packs file that is not free.
    /// </summary>
    public void InitStore(string publicKey)
    {
        m_StoreProducts.Clear();

        TextAsset packs = Resources.Load<TextAsset>(PACKS_PATH);
        if (packs == null)
        {
            Debug.LogError("InAppStore: no packs file at " + PACKS_PATH);
            return;
        }

        foreach (XElement pack in XDocument.Parse(packs.text).Root.Elements("Pack"))
        {
            string name = (string)pack.Attribute("name");
            if (!string.Equals((string)pack.Attribute("free"), "true", StringComparison.OrdinalIgnoreCase))
            {
                m_StoreProducts[name] = new InAppStoreProduct(name);
            }
        }
        Debug.Log("InAppStore: " + m_StoreProducts.Count + " products");
    }

    //-----------------------------------------------------
    /// <summary>
    /// No store runs a sale here.
    /// </summary>
    public bool IsOnSale(string productName)
    {
        return false;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Whether the store account holds the product as paid.
    /// </summary>
    public bool IsProductPaid(string productName)
    {
        return m_PaidProducts.Contains(productName);
    }

    //-----------------------------------------------------
    /// <summary>
    /// Asks the store to buy a product: nobody pays here, so only a product already paid is bought.
    /// </summary>
    public void PurchaseProduct(string productName)
    {
        if (!IsProductPaid(productName))
        {
            Debug.Log("InAppStore: purchase of " + productName + " not completed: no store to pay");
            return;
        }
        if (m_PurchaseSucceeded != null)
        {
            m_PurchaseSucceeded(productName);
        }
    }

    //-----------------------------------------------------
    /// <summary>
    /// Asks the store for the products the account has paid for.
    /// </summary>
    public void RestorePurchases()
    {
        if (m_RestoreSucceeded != null)
        {
            m_RestoreSucceeded(new List<string>(m_PaidProducts));
        }
    }

    //-----------------------------------------------------
    /// <summary>
    /// Test only: the store completes a paid purchase of the product, as when the user pays.
    /// </summary>
    public void SetProductPaidForTesting(string productName)
    {
        m_PaidProducts.Add(productName);
        PurchaseProduct(productName);
    }
}
