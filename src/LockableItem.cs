/// <summary>
/// The store's locks. A pack is unlocked when the store account holds it as bought, or holds UnlockAll
/// (GameConstants.ALL_PACKS, the pack of every item); an item (the asset name of a character or a minigame)
/// is unlocked when its pack is free or unlocked.
/// </summary>
public static class LockableItem
{
    public static bool IsItemUnlocked(string itemAssetName)
    {
        PackDefinitionData pack = PackDefinition.Instance.GetPackForItem(itemAssetName);
        return pack != null && (pack.IsFree || IsPackUnlocked(pack.ToString()));
    }

    public static bool IsPackUnlocked(string packName)
    {
        return InAppStore.Instance.IsProductPaid(packName) || InAppStore.Instance.IsProductPaid(GameConstants.ALL_PACKS);
    }
}
