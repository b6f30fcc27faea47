/*
 * Account service base URLs for three environments, given without a trailing slash, unlike
 * BannerHostUrls.
 */
namespace QuareFen.Constants
{
    public class MsConnectConstants
    {
        public const string ProductionBaseUrl = "https://account.vendor.example";
        public const string TestBaseUrl = "https://test.account.vendor.example";
        public const string ExperimentalBaseUrl = "https://exp.account.vendor.example";
    }
}
