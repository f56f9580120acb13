/*
 * Asset entry whose Type is AssetType.Default; it adds no data of its own.
 */
using System;

namespace Caravan
{
    [Serializable]
    public class DefaultAssetObject : BaseAssetObject
    {
        public override AssetType Type
        {
            get { return AssetType.Default; }
        }
    }
}
