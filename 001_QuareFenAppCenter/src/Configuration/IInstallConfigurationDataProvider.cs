using QuareFen.Data;

namespace QuareFen.AppCenter.Configuration
{
    /// <summary>
    /// The install configuration of this run, read once.
    /// </summary>
    public interface IInstallConfigurationDataProvider
    {
        InstallConfigurationData GetInstallConfigurationData();
    }
}
