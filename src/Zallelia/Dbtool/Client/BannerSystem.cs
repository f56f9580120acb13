/*
 * Sets up a BannerApiWrapper component and a set of BannerSlots, then each frame asks the wrapper
 * for new banners and hands changed images to the slots. Start picks the platform config, passes
 * the game id, the intervals and the slot count to the wrapper before Init, and reports the screen
 * resolution. Update reports the resolution again whenever it changes and lays the slots out side
 * by side in their parent panel. Fading is done by BannerSlot, and the timing of API requests is
 * left to the wrapper through UpdateInterval and RetryInterval.
 */
using System;
using UnityEngine;

namespace Zallelia.Dbtool.Client
{
    public class BannerSystem : MonoBehaviour
    {
        public enum Alignment
        {
            Left,
            Right
        }

        /// <summary>
        /// Pairs a platform with the game id sent for it. GetPlatformConfig takes the first entry
        /// that matches the current platform.
        /// </summary>
        [Serializable]
        public class PlatformConfig
        {
            /// <summary>
            /// Platform used for banner loading
            /// </summary>
            public BannerApiWrapper.Platforms platform;

            /// <summary>
            /// Game ID used for this platform
            /// </summary>
            public string gameId;
        }

        // Company and Product name
        public string CompanyName;
        public string ProductName;

        // Time interval how often the banners are updated.
        public float updateInterval;

        // Time interval how long to wait after a unsuccessful api request.
        public float retryInterval;

        // Determines the orientation of the banner sides.
        public Alignment alignment = Alignment.Left;

        // Time it takes to fade a image out or in.
        public float fadeTime;

        // Platform and Game ID configuration.
        public PlatformConfig[] platformConfigs;

        // References to the UI-Slots and their Image Components. There may be more than two Image References.
        // General Presentation is for two Slots.
        public BannerSlot[] bannerSlots;

        /// <summary>
        /// True if debug output should be logged.
        /// </summary>
        public bool logging = true;

        // The currently used wrapper for api calls.
        private BannerApiWrapper wrapper;

        // Current resolution of the device
        private Resolution screenResolution;

        public void Start()
        {
            // The wrapper is added to this GameObject at runtime, and each slot is given this one
            // instance below.
            this.wrapper = base.gameObject.AddComponent<BannerApiWrapper>();

            BannerApi.Logging = logging;

            if (logging)
            {
                Debug.Log(string.Format("Configuration: Retry: {0}, FadeTime: {1}, Update: {2}", retryInterval, fadeTime, updateInterval));
            }

            // Each slot needs FadeTime and Wrapper before its fades or clicks are used.
            foreach (BannerSlot bannerSlot in this.bannerSlots)
            {
                bannerSlot.FadeTime = fadeTime;
                bannerSlot.Wrapper = wrapper;
            }

            BannerApiWrapper.Platforms currentPlatform = GetCurrentPlatform();
            if (currentPlatform == BannerApiWrapper.Platforms.None)
            {
                Debug.Log("Configuration is Unknown! Destroying Object");
                // Destroy(this) removes only this component; the wrapper component added above
                // stays on the GameObject.
                Destroy(this);
                return;
            }

            var platformConfig = GetPlatformConfig(currentPlatform);
            if (platformConfig == null)
			{
                Debug.Log("Configuration is null! Destroying Object");
                Destroy(this);
                return;
			}

            // The PlatformPath names, the game id and the intervals are all assigned before
            // wrapper.Init is called.
            PlatformPath.CompanyName = this.CompanyName;
            PlatformPath.ProductName = this.ProductName;

            this.wrapper.GameID = platformConfig.gameId;
            this.wrapper.UpdateInterval = this.updateInterval;
            this.wrapper.RetryInterval = this.retryInterval;

            this.wrapper.Init(currentPlatform, bannerSlots.Length);

            screenResolution = GetCurrentResolution();
            // The wrapper gets the resolution before the first layout, because UpdateBannerLayout
            // reads wrapper.BannerResolution.
            wrapper.ResolutionChanged(screenResolution);

            UpdateBannerLayout();
        }

        public void Update()
        {
            // Returns early when the wrapper has no platform, and logs this every frame while
            // logging is on.
            if (wrapper.Platform == BannerApiWrapper.Platforms.None)
            {
                if (logging)
                {
                    Debug.Log("Unknown configuration. Cannot update Banners.");
                }
                return;
            }

            Resolution newResolution = GetCurrentResolution();
            // Only width and height are compared. On a change the wrapper is told first, then the
            // slots are laid out again from its BannerResolution.
            if(screenResolution.width != newResolution.width || screenResolution.height != newResolution.height)
            {
                screenResolution = GetCurrentResolution();
                wrapper.ResolutionChanged(screenResolution);

                UpdateBannerLayout();
            }

            Banner[] newBanners;
            // When the wrapper reports no new banner set, the rest of Update is skipped, including
            // the layout pass.
            if (!wrapper.TryUpdateBanners(out newBanners))
            {
                return;
            }

            if (logging)
            {
                Debug.Log(string.Format("Configuring new Banners. Count: {0}; New Banners: {1}", wrapper.BannerCount, newBanners.Length));
            }

            // Slots beyond BannerCount keep their old banners. newBanners must hold at least as
            // many entries as the smaller of BannerCount and the slot count.
            for (int i = 0; i < wrapper.BannerCount && i < bannerSlots.Length; i++)
            {
                Banner banner = newBanners[i];
                BannerSlot bannerSlot = bannerSlots[i];

                // A slot is refreshed only when its image path differs, so an unchanged banner
                // does not restart the fade or record another statistic view.
                if (bannerSlot.banner == null || bannerSlot.banner.ImagePath != banner.ImagePath)
                {
                    bannerSlot.banner = banner;

                    if (logging)
                    {
                        Debug.Log(string.Format("Setting Image for Banner Slot Index: {0}; Path: {1}", i, banner.ImagePath));
                    }

                    // SetImage fades an image that is already visible out before showing the new
                    // one.
                    bannerSlot.SetImage(wrapper.GetImage(banner.ImagePath));
                    wrapper.SetStatisticView(banner);
                }
                else 
                {
                    if (logging)
                    {
                        Debug.Log(string.Format("Banner with Index: {0} was already filled with Image: {1}", i, banner.ImagePath));
                    }
                }
            }

            // Layout runs again after each received banner set, so slot sizes and positions follow
            // the wrapper's current BannerCount and resolution.
            UpdateBannerLayout();
        }

        public void Disable(bool fadeOut)
        {
            for (int i = 0; i < this.bannerSlots.Length; i++)
            {
                // With fadeOut each slot fades and then deactivates itself; without it the slots
                // are deactivated at once. Disabling this component afterwards stops the banner
                // refresh in Update.
                if (fadeOut)
                {
                    bannerSlots[i].Hide();
                }
                else
                {
                    bannerSlots[i].Disable();
                }
            }

            this.enabled = false;
        }

        private void UpdateBannerLayout()
        {
            float width = wrapper.BannerResolution.width;
            float height = wrapper.BannerResolution.height;

            // Banners are spaced 10 units apart: a width of 300 with 2 banners gives 300 * 2 + 10
            // = 610.
            float totalWidth = width * wrapper.BannerCount;
            totalWidth += (wrapper.BannerCount > 0 ? (wrapper.BannerCount - 1) * 10 : 0);

            // The first slot's parent is used as the panel holding all slots, so bannerSlots must
            // not be empty. If that parent has no RectTransform, no layout is done.
            var panelValues = this.bannerSlots[0].transform.parent.GetComponent<RectTransform>();
            if (panelValues == null)
                return;

            panelValues.sizeDelta = new Vector2(totalWidth, height);

            float halfWidth = width / 2f;
            float halfHeight = height / 2f;

            // x_min is the anchored center of the next slot. Left alignment starts half a width in
            // and steps right; Right alignment starts half a width from the far end and steps
            // left. With width 300 and 2 banners, Left gives 150 then 460, and Right gives 460
            // then 150.
            float x_min = alignment == Alignment.Right ? (totalWidth - halfWidth) : halfWidth;

            // bannerSlots is indexed up to BannerCount, so BannerCount must not exceed the number
            // of slots.
            for (int i = 0; i < wrapper.BannerCount; i++)
            {
                var bannerSlot = bannerSlots[i];
                var slotValues = bannerSlot.gameObject.GetComponent<RectTransform>();

                slotValues.anchoredPosition = new Vector2(x_min, halfHeight);
                slotValues.sizeDelta = new Vector2(width, height);

                if (alignment == Alignment.Right)
                {
                    x_min -= 10 + width;
                }
                else
                {
                    x_min += 10 + width;
                }
            }
        }

        /// <summary>
        /// Returns null when no config matches, and Start then destroys this component.
        /// </summary>
        private PlatformConfig GetPlatformConfig(BannerApiWrapper.Platforms platform)
        {
            foreach(var config in platformConfigs)
            {
                if (config.platform == platform)
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Only width and height are set; the other Resolution fields keep their default values.
        /// </summary>
        public Resolution GetCurrentResolution()
        {
            return new Resolution()
            {
                height = Screen.height,
                width = Screen.width
            };
        }

        private static BannerApiWrapper.Platforms GetCurrentPlatform()
        {
            // The platform is set to DesktopWeb here, whatever the device.
            BannerApiWrapper.Platforms platform = BannerApiWrapper.Platforms.DesktopWeb;

            return platform;
        }
    }
}
