/// <summary>
/// Assets named by key: a list of key/path pairs, as the inspector sets it, is turned into a
/// key-to-path dictionary by ListExtensions.ConvertLoaderAssetKeyValuePairToDictionary.
/// </summary>
public static class ResourceAssetLoader
{
    /// <summary>
    /// An asset's key and its path under Resources.
    /// </summary>
    [System.Serializable]
    public struct sAssetKeyValuePair
    {
        public string key;
        public string AssetPath;
    }
}
