/*
 * Produces a new set of install configuration data.
 */
namespace QuareFen.Data;

public interface IInstallConfigurationDataGenerator
{
    InstallConfigurationData Generate();
}
