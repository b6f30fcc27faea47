/*
 * Base URLs for banner data in three environments. Each ends with "/_data/banners/", so a relative
 * name appended to it lands inside that folder.
 */
namespace QuareFen.Constants.Environment {
    public class BannerHostUrls {
        public const string ProductionUrl = "https://config.vendor.example/_data/banners/";
        public const string TestUrl = "https://storage.googleapis.com/example-bucket-test/_data/banners/";
        public const string ExperimentalUrl = "https://storage.googleapis.com/example-bucket-exp/_data/banners/";
    }
}
