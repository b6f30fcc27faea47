/*
 * Supplies every package identity under the production publisher id.
 */
namespace QuareFen.AppCenter.Installations
{
    internal class ProductionPackageInfoProvider : PackageInfoProvider
    {
        public ProductionPackageInfoProvider()
            : base("PRODUCTION_PUBLISHER_ID")
        {
        }
    }
}
