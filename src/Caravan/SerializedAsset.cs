/*
 * Serializable wrapper around an asset id that is hidden in the inspector and read-only in code.
 */
using System;
using UnityEngine;

namespace Caravan
{
    [Serializable]
    public class SerializedAsset
    {
        [HideInInspector, SerializeField]
        private string assetId;
        
        public string AssetId { get { return this.assetId; } }
    }
}
