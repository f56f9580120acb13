/*
 * Asset entry whose Type is AssetType.Resource, which AssetManager loads from Path through
 * Resources.
 */
using System;

namespace Caravan
{
    [Serializable]
    public class ResourceAssetObject : BaseAssetObject
    {
        public override AssetType Type
        {
            get { return AssetType.Resource; }
        }
    }
}
