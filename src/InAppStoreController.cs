using UnityEngine;

/// <summary>
/// The game's side of the store (InAppStore, whose products are the packs that are not free): whether every
/// pack is unlocked, and asking the store to restore the purchases (InAppStore.m_RestoreSucceeded answers).
/// </summary>
public class InAppStoreController : Singleton<InAppStoreController>
{
    //----------------------------------------------------------------------------------

    public static void Init()
    {
        Debug.Log("InAppStoreController: " + (Instance.AreAllPacksUnlocked() ? "every pack is unlocked" : "some packs are locked"));
    }

    public bool AreAllPacksUnlocked()
    {
        foreach (string product in InAppStore.Instance.StoreProducts.Keys)
        {
            if (!LockableItem.IsPackUnlocked(product))
            {
                return false;
            }
        }
        return true;
    }

    public void RestorePurchases()
    {
        InAppStore.Instance.RestorePurchases();
    }
}
