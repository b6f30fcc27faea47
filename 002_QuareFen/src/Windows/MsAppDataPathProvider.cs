using QuareFen.Constants;
using QuareFen.Platform;
using System;

namespace QuareFen.Windows
{
    /// <summary>
    /// Names the per-user data folder of each deployment type, so that packaged and desktop
    /// installs keep apart; the names are the root names the registry keys use.
    /// </summary>
    public static class MsAppDataPathProvider
    {
        public static string GetQuareFenFolderName(DeploymentType deploymentType)
        {
            return deploymentType switch
            {
                DeploymentType.Desktop => WindowsRegistryConstants.QuareFenRegistryKeyNameUnpackaged,
                DeploymentType.SideLoading => WindowsRegistryConstants.QuareFenRegistryKeyNameSideLoaded,
                DeploymentType.MicrosoftStore => WindowsRegistryConstants.QuareFenRegistryKeyNameMicrosoftStore,
                _ => throw new ArgumentOutOfRangeException(nameof(deploymentType), deploymentType, null)
            };
        }
    }
}
