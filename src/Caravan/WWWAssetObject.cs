using System;

namespace Caravan
{
    [Serializable]
    public class WWWAssetObject : BaseAssetObject
    {
        public override AssetType Type
        {
            get { return AssetType.WWW; }
        }

        /// <summary>
        /// Same value as Path. For this entry type, the path field holds the URL.
        /// </summary>
        public string URL
        {
            get { return Path; }
        }
    }
}
