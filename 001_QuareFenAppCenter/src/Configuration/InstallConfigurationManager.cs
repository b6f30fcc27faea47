/*
 * Chooses where install configuration data comes from based on deployment type. Packaged
 * deployments read the global store and, when that read fails, create and store fallback data.
 * Other deployments read the data embedded in the executable payload. They fill its missing
 * Permile and AnalyticsId from freshly generated data, or use the generated data entirely, then
 * write the result to the global store. Exists reports only whether the global store holds data.
 */
using QuareFen.Configuration.Installer;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using QuareFen.Windows;
using System;

namespace QuareFen.AppCenter.Configuration
{
    internal class InstallConfigurationManager : IInstallConfigurationManager
    {
        private readonly ILogger logger;
        private readonly IInstallConfigurationDataSource globalInstallConfigurationDataSource;
        private readonly IPayloadInstallConfigurationDataSource payloadInstallConfigurationDataSource;
        private readonly IFileInstallConfigurationDataStore globalInstallConfigurationDataStore;
        private readonly IInstallConfigurationDataGenerator installConfigurationDataGenerator;

        public InstallConfigurationManager(ILogger logger,
            IInstallConfigurationDataSource globalInstallConfigurationDataSource,
            IPayloadInstallConfigurationDataSource payloadInstallConfigurationDataSource,
            IFileInstallConfigurationDataStore globalInstallConfigurationDataStore,
            IInstallConfigurationDataGenerator installConfigurationDataGenerator)
        {
            this.logger = logger;
            this.globalInstallConfigurationDataSource = globalInstallConfigurationDataSource;
            this.payloadInstallConfigurationDataSource = payloadInstallConfigurationDataSource;
            this.globalInstallConfigurationDataStore = globalInstallConfigurationDataStore;
            this.installConfigurationDataGenerator = installConfigurationDataGenerator;
        }

        public InstallConfigurationData CreateConfigurationData()
        {
            logger.LogInfo($"{nameof(InstallConfigurationManager)}: Reading {nameof(InstallConfigurationData)}...");

            InstallConfigurationData installConfigurationData = null;
            // Packaged deployments never read the payload and never overwrite existing global
            // data.
            if (DeploymentTypeDetector.DeploymentType.IsPackage())
            {
                if (!globalInstallConfigurationDataSource.TryRead(out installConfigurationData)) // Read from Global Storage.
                {
                    // create a fallback data from constants and new installer id and save it for future use
                    logger.LogInfo($"{nameof(InstallConfigurationManager)}: Reading {nameof(InstallConfigurationData)} from global storage...");
                    installConfigurationData = globalInstallConfigurationDataStore.CreateAndStore();
                }
            }
            else
            {
                logger.LogInfo($"{nameof(InstallConfigurationManager)}: Reading {nameof(InstallConfigurationData)}...");

                // Read from payload or auto generated in the absence of payload
                logger.LogInfo($"{nameof(InstallConfigurationManager)}: Reading {nameof(InstallConfigurationData)} from payload...");

                // Data is generated on every non-package call, before the payload read, because it
                // supplies both the fill-in values and the fallback.
                var autoGenInstallData = installConfigurationDataGenerator.Generate();
                if (payloadInstallConfigurationDataSource.TryRead(out installConfigurationData))
                {
                    // Only null or empty fields are replaced; values present in the payload are
                    // kept. For example, a payload with Permile "" and AnalyticsId "abc" takes
                    // Permile from the generated data and keeps "abc".
                    if (string.IsNullOrEmpty(installConfigurationData.Permile))
                    {
                        installConfigurationData.Permile = autoGenInstallData.Permile;
                    }

                    if (string.IsNullOrEmpty(installConfigurationData.AnalyticsId))
                    {
                        installConfigurationData.AnalyticsId = autoGenInstallData.AnalyticsId;
                    }
                }
                else
                {
                    logger.LogWarn($"{nameof(InstallConfigurationManager)}: Payload was null! Using Auto Generated install configuration data.");
                    installConfigurationData = autoGenInstallData;
                    // A null result from the generator is a hard failure here, unlike a missing
                    // payload.
                    if (installConfigurationData == null)
                    {
                        throw new InvalidOperationException("Critical Error!: Default Install Data Generator returned null!");
                    }
                }

                // update the global json with the newly read information from payload (allows us to keep track of install during apptiled phase)
                logger.LogInfo($"{nameof(InstallConfigurationManager)}: Storing {nameof(InstallConfigurationData)} to global store...");
                // A failure to store is logged and swallowed, so the caller still gets the data
                // even when the global store was not updated.
                try
                {
                    globalInstallConfigurationDataStore.Store(installConfigurationData);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex);
                }
            }

            return installConfigurationData;
        }

        /// <summary>
        /// Checks only the global store, whatever the deployment type.
        /// </summary>
        public bool Exists()
        {
            return globalInstallConfigurationDataSource.Exists();
        }
    }
}
