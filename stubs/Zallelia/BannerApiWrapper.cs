// Stand-in for the Zallelia banner client API: BannerApiWrapper, the component that fetches banners from the Zallelia
// server. This stand-in reaches no server: there are never any banners.
using UnityEngine;

namespace Zallelia.Dbtool.Client {
    public class BannerApiWrapper : MonoBehaviour {
        public enum Platforms {
            None,
            DesktopWeb
        }

        public string GameID;
        /// <summary>Seconds between banner updates.</summary>
        public float UpdateInterval;
        /// <summary>Seconds to wait after a failed request.</summary>
        public float RetryInterval;

        public Platforms Platform { get; private set; }

        /// <summary>Number of banners currently available: always 0.</summary>
        public int BannerCount {
            get { return 0; }
        }

        /// <summary>Size of a banner image in pixels for the current screen resolution.</summary>
        public Resolution BannerResolution { get; private set; }

        public void Init(Platforms platform, int slotCount) {
            Platform = platform;
        }

        public void ResolutionChanged(Resolution screenResolution) {
        }

        /// <summary>False: no new banners (banners is empty).</summary>
        public bool TryUpdateBanners(out Banner[] banners) {
            banners = new Banner[0];
            return false;
        }

        public Sprite GetImage(string imagePath) {
            return null;
        }

        public void SetStatisticView(Banner banner) {
        }

        public void BannerClicked(Banner banner) {
        }
    }
}
