/*
 * Derives the application's data and log locations as a chain of lazily computed paths. The chain
 * runs from the data root to an AppCenter folder under it, then a Logs folder under that, and
 * finally the main log file inside. Each property caches its result in a field and recomputes only
 * while that field is null or whitespace. For example, with a data root R, MainLogFilePath becomes
 * R\AppCenter\Logs\AppCenter.log.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Platform;
    using QuareFen.Windows;
    using System.IO;
    using global::Windows.Storage;

    public sealed class GlobalSettings
    {
        private const string MainLogFileName = "AppCenter.log";

        private const string ApplicationDirectoryName = "AppCenter";
        private const string ApplicationLogsDirectoryName = "Logs";

        private string applicationLogsDirectory;
        private string mainLogFilePath;
        private string applicationDataDirectory;
        private string quarefenDataDirectory;

        public string ApplicationLogsDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.applicationLogsDirectory))
                {
                    this.applicationLogsDirectory = Path.Combine(this.ApplicationDataDirectory, ApplicationLogsDirectoryName);
                }

                return this.applicationLogsDirectory;
            }
        }

        public string MainLogFilePath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.mainLogFilePath))
                {
                    this.mainLogFilePath = Path.Combine(this.ApplicationLogsDirectory, MainLogFileName);
                }

                return this.mainLogFilePath;
            }
        }

        public string ApplicationDataDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.applicationDataDirectory))
                {
                    this.applicationDataDirectory = Path.Combine(this.QuarefenDataDirectory, ApplicationDirectoryName);
                }

                return this.applicationDataDirectory;
            }
        }

        public string QuarefenDataDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.quarefenDataDirectory))
                {
                    var deploymentType = DeploymentTypeDetector.DeploymentType;
                    var isPackage = deploymentType.IsPackage();

                    // Packaged deployments use a folder under the package's local cache. If
                    // reading it throws, the error is swallowed and the local app data folder is
                    // used instead, as for any unpackaged deployment.
                    try
                    {
                        if (isPackage)
                        {
                            // This returns early without reaching the assignment below; the helper
                            // stores the field itself, so the value is still cached.
                            return this.GetLocalCacheFolderPathForWin10(deploymentType);
                        }
                    }
                    catch
                    {
                    }

                    this.quarefenDataDirectory = MSEnvironment.GetLocalAppDataFolderPath();
                }

                return this.quarefenDataDirectory;
            }
        }

        /// <summary>
        /// Builds the path from the local cache folder, then Local, then a folder name chosen by
        /// deployment type, and stores it before returning.
        /// </summary>
        private string GetLocalCacheFolderPathForWin10(DeploymentType deploymentType)
        {
            var localFolderPath = Path.Combine(ApplicationData.Current.LocalCacheFolder.Path, "Local");
            var quareFenFolderName = MsAppDataPathProvider.GetQuareFenFolderName(deploymentType);
            this.quarefenDataDirectory = Path.Combine(localFolderPath, quareFenFolderName);
            return this.quarefenDataDirectory;
        }
    }
}
