using QuareFen.Data;

namespace QuareFen.AppCenter.Configuration
{
    /// <summary>
    /// The install configuration embedded in the running executable.
    /// </summary>
    public interface IPayloadInstallConfigurationDataSource : IInstallConfigurationDataSource
    {
    }
}
