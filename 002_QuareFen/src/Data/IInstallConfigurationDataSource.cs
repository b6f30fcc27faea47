/*
 * Checks for and tries to read stored install configuration data.
 */
namespace QuareFen.Data;

public interface IInstallConfigurationDataSource
{
    bool Exists();

    bool TryRead(out InstallConfigurationData installConfigurationData);
}
