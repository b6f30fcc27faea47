/*
 * Builds registry key paths by joining, with backslashes, a base path, a folder name chosen by
 * deployment type and an optional subkey; with the default base "Software" and subkey "X",
 * GetSubKeyPath yields Software, the folder name, then X.
 */
using QuareFen.Platform;
using QuareFen.Utils;

namespace QuareFen.Windows.Appx
{
    public class DefaultMsRegistryKeyNameProvider : IMsRegistryKeyNameProvider
    {
        public DefaultMsRegistryKeyNameProvider(DeploymentType deploymentType) 
            : this("Software", deploymentType)
        {
        }

        public DefaultMsRegistryKeyNameProvider(string basePath, DeploymentType deploymentType)
        {
            this.basePath = basePath;
            this.deploymentType = deploymentType;
        }

        public string GetBaseKeyPath()
        {
            var deploymentKeyName = GetDeploymentTypeKeyName();
            // No trailing backslash is added, so GetSubKeyPath inserts exactly one separator
            // before the subkey.
            var key = basePath + @"\" + deploymentKeyName;
            return key;
        }

        public string GetSubKeyPath(string subKeyName)
        {
            return GetBaseKeyPath() + @"\" + subKeyName;
        }

        private readonly string basePath;
        private readonly DeploymentType deploymentType;

        private string GetDeploymentTypeKeyName()
        {
            return MsAppDataPathProvider.GetQuareFenFolderName(this.deploymentType);
        }
    }
}
