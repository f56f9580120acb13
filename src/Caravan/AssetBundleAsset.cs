using System;
using UnityEngine;

namespace Caravan
{
    [Serializable]
    public class AssetBundleAsset
    {
        [SerializeField]
        private string assetBundle;

        [SerializeField]
        private SerializedAsset defaultAsset;

        [SerializeField]
        private SerializedAsset iPhone;

        [SerializeField]
        private SerializedAsset iPad;

        [SerializeField]
        private SerializedAsset android;

        [SerializeField]
        public string AssetBundle { get { return this.assetBundle; } }

        [SerializeField]
        public SerializedAsset DefaultAsset { get { return this.defaultAsset; } }

        [SerializeField]
        public SerializedAsset IPhone { get { return this.iPhone; } }

        [SerializeField]
        public SerializedAsset IPad { get { return this.iPad; } }

        [SerializeField]
        public SerializedAsset Android { get { return this.android; } }
    }
}
