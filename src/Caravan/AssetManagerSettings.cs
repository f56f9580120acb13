/*
 * ScriptableObject holding the inspector-configured asset entries and bundle settings, with linear
 * lookups by id and by bundle name. AssetManager reads Assets to build its own dictionary.
 * FindAsset and GetAssetBundle return the first match or null.
 */
using Caravan;
using Caravan.Utilities;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Caravan
{
    public class AssetManagerSettings : ScriptableObject
    {
        [SerializeField]
        private Object[] assetPaths;

        [SerializeField]
        private AssetBundleSettings[] assetBundles;

        [SerializeField]
        private BaseAssetObject[] assets;

        public BaseAssetObject[] Assets { get { return assets; } }

        public BaseAssetObject FindAsset(string assetId)
        {
            int length = assets.Length;
            for (int i = 0; i < length; i++)
            {
                BaseAssetObject asset = assets[i];
                // string.Equals here is ordinal and case-sensitive, so ids must match exactly.
                if (asset.Id.Equals(assetId))
                {
                    return asset;
                }
            }
            return null;
        }

        public AssetBundleSettings GetAssetBundle(string assetBundleName)
        {
            int length = assetBundles.Length;
            for (int i = 0; i < length; i++)
            {
                AssetBundleSettings settings = assetBundles[i];
                // Bundle slots left empty in the inspector are skipped.
                if (settings == null) continue;
                if (settings.Name.Equals(assetBundleName))
                {
                    return settings;
                }
            }
            return null;
        }
    }
}
