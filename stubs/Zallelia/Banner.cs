// Stand-in for the Zallelia banner client API: a banner, the static logging switch and the company/product names.
namespace Zallelia.Dbtool.Client {
    public class Banner {
        /// <summary>Page opened when the banner is clicked.</summary>
        public string BannerUrl { get; set; }
        /// <summary>Server path of the banner image.</summary>
        public string ImagePath { get; set; }
    }

    public static class BannerApi {
        public static bool Logging { get; set; }
    }

    public static class PlatformPath {
        public static string CompanyName { get; set; }
        public static string ProductName { get; set; }
    }
}
