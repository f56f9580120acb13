/*
 * Inspector-serialized description of an asset inside a named bundle, with a default entry and
 * per-platform entries for iPhone, iPad and Android. The properties expose these fields read-only.
 */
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

        public string AssetBundle { get { return this.assetBundle; } }

        public SerializedAsset DefaultAsset { get { return this.defaultAsset; } }

        public SerializedAsset IPhone { get { return this.iPhone; } }

        public SerializedAsset IPad { get { return this.iPad; } }

        public SerializedAsset Android { get { return this.android; } }
    }
}
