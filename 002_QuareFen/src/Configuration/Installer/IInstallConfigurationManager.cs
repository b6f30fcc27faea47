/*
 * Checks whether install configuration exists and creates install configuration data.
 */
using QuareFen.Data;

namespace QuareFen.Configuration.Installer;

public interface IInstallConfigurationManager
{
    bool Exists();
    InstallConfigurationData CreateConfigurationData();
}
