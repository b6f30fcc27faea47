/*
 * Stores install configuration data, or creates and stores it, or regenerates it and overwrites
 * what is already stored.
 */
using QuareFen.Data;

namespace QuareFen.Configuration.Installer;

public interface IFileInstallConfigurationDataStore
{
    void Store(InstallConfigurationData installConfigurationData);
    InstallConfigurationData CreateAndStore();
    InstallConfigurationData GenerateAndOverwriteExisting();
}
