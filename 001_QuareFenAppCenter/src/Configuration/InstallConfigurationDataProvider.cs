/*
 * Caches install configuration data. The first call creates a manager through the factory and asks
 * it for the data; later calls return the same object without creating another manager.
 */
using QuareFen.Configuration.Installer;
using QuareFen.Data;
using System;

namespace QuareFen.AppCenter.Configuration
{
    internal class InstallConfigurationDataProvider : IInstallConfigurationDataProvider
    {
        private readonly Func<IInstallConfigurationManager> installConfigurationManagerFactory;
        private InstallConfigurationData? installConfigurationData;

        public InstallConfigurationDataProvider(Func<IInstallConfigurationManager> installConfigurationManagerFactory)
        {
            this.installConfigurationManagerFactory = installConfigurationManagerFactory;
        }

        public InstallConfigurationData GetInstallConfigurationData()
        {
            // If CreateConfigurationData returns null, nothing is cached and the next call builds
            // the data again.
            if (installConfigurationData == null)
            {
                installConfigurationData = installConfigurationManagerFactory().CreateConfigurationData();
            }
            return installConfigurationData;
        }
    }
}
