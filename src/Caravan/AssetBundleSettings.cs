/*
 * Inspector-serialized settings for one asset bundle: its name, whether it is compressed, whether
 * it uses explicit asset names or encryption, the encryption secret, and two dependency flags. All
 * values are exposed through read-only properties. AssetManagerSettings.GetAssetBundle looks these
 * up by Name.
 */
using System;
using UnityEngine;

namespace Caravan
{
    [Serializable]
    public class AssetBundleSettings
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private bool compress;

        [SerializeField]
        private bool explicitAssetNames;

        [SerializeField]
        private bool encrypt;

        [SerializeField]
        private string encryptionSecret;

        [SerializeField]
        private bool pushDependencies;

        [SerializeField]
        private bool popDependencies;

        public string Name { get { return this.name; } }
        public bool Compressed { get { return this.compress; } }
        public bool ExplicitAssetName { get { return this.explicitAssetNames; } }
        public bool Encrypted { get { return this.encrypt; } }
        public string EncryptionSecret { get { return this.encryptionSecret; } }

        public bool PushDependencies { get { return pushDependencies; } }

        public bool PopDependencies { get { return popDependencies; } }
    }
}
