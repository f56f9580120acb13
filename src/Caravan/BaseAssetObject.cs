/*
 * Base ScriptableObject for a loadable asset entry: an id, a path, optional bundle info and a
 * cached Unity object that the loader sets. Subclasses only choose the AssetType, which
 * AssetManager switches on to pick how the asset is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Caravan
{
    [Serializable]
    public abstract class BaseAssetObject : ScriptableObject
    {
        [SerializeField]
        private string id;

        [SerializeField]
        private string path;

        [SerializeField]
        private Object instance;

        [SerializeField]
        private List<BaseAssetObject> assetDependencies;

        public abstract AssetType Type { get; }
        public string Id { get { return id; } }
        /// <summary>
        /// Unity's overloaded null check treats a destroyed object as null, so a destroyed instance
        /// reads as not loaded.
        /// </summary>
        public bool IsLoaded { get { return instance != null; } }
        public string Path { get { return path; } }

        [SerializeField]
        private AssetBundleAsset assetBundleAsset;
        public string AssetBundle { get { return assetBundleAsset.AssetBundle; } }

        public T GetInstance<T>() where T : Object
        {
            if (instance)
            {
                // The as cast yields null when the cached object is of a different type than T.
                return instance as T;
            }

            return default(T);
        }

        public void SetInstance(Object obj)
        {
            instance = obj;
        }
    }
}
