using System;
using System.IO;

namespace QuareFen.Windows
{
    public static class MSEnvironment
    {
        /// <summary>
        /// The user's local application data folder plus the data folder of this deployment type,
        /// for example %LOCALAPPDATA%\QuareFen on the desktop.
        /// </summary>
        public static string GetLocalAppDataFolderPath()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                MsAppDataPathProvider.GetQuareFenFolderName(DeploymentTypeDetector.DeploymentType));
        }
    }
}
