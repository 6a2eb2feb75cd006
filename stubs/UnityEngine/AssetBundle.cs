// Stand-in for Unity's AssetBundle: no bundles exist here, so a bundle holds no assets.

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        protected AssetBundle()
        {
        }

        /// <summary>The named asset of the bundle: always null, as the bundle is empty.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }
    }
}
