/*
 * Update host URLs for production, test and experimental environments, looked up by environment
 * type through EnvironmentData.EnvironmentUrlMap.
 */
namespace QuareFen.Constants
{
    public class HostUrls
    {
        public const string ProductionUrl = "https://config.vendor.example/update";
        public const string TestUrl = "https://storage.googleapis.com/example-bucket-test/update";
        public const string ExperimentalUrl = "https://storage.googleapis.com/example-bucket-exp/update";
    }
}
