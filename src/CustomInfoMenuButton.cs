using UnityEngine;

/// <summary>
/// Custom info menu button.
/// </summary>
public class CustomInfoMenuButton : InfoMenuButton
{
    [SerializeField]
    protected StarAnimationParticleSystem m_StarAnimation;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (null != m_SaleTag)
        {
            bool gameModesUnlocked = true;

            bool sale = false;

            // If at least 1 game mode is locked and one game mode is on sale show the sale icon
            foreach (InAppStoreProduct iap in InAppStore.Instance.StoreProducts.Values)
            {
                // Stays true only if every store product's pack is unlocked; with no products it
                // stays true, so the tag stays hidden.
                gameModesUnlocked &= LockableItem.IsPackUnlocked(iap.ProductName);

                // Once one product is on sale, the rest are no longer queried.
                if (!sale)
                {
                    sale = InAppStore.Instance.IsOnSale(iap.ProductName);
                }
            }

            // Only show the sale badge if there is a game mode that hasn't been unlocked and the game mode is on sale
            m_SaleTag.SetActive(InAppStore.Instance.ShowStoreSaleTag && !gameModesUnlocked && sale);
        }
    }

    /// <summary>
    /// Raises the new button down event.
    /// </summary>
    public override bool OnButtonDown()
    {
       // Particles play while held; both fire and cancel stop them, so every press ends with a
       // stop.
       m_StarAnimation.PlayParticleSystem();

       return base.OnButtonDown();
    }

    /// <summary>
    /// Raises the new button fired event.
    /// </summary>
    public override void OnButtonFire()
    {
       m_StarAnimation.StopParticleSystem();
    
       // The store intro voice-over plays only while at least one pack is still locked.
       if (!InAppStoreController.Instance.AreAllPacksUnlocked())
       {
           VOController.Instance.PlayVO(VOData.STORE_INTRO);
       }
    
       base.OnButtonFire();
    }

    /// <summary>
    /// Raises the new button cancel event.
    /// </summary>
    public override void OnButtonCancel()
    {
        m_StarAnimation.StopParticleSystem();
        
        base.OnButtonCancel();
    }
}
