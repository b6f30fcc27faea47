/*
 * Supplies the same package identities under the test publisher id.
 */
namespace QuareFen.AppCenter.Installations
{
    internal class TestPackageInfoProvider : PackageInfoProvider
    {
        public TestPackageInfoProvider()
            : base("TEST_PUBLISHER_ID")
        {
        }
    }
}
