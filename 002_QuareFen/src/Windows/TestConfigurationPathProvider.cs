using QuareFen.Constants;
using QuareFen.Platform;
using System.IO;

namespace QuareFen.Windows
{
    public static class TestConfigurationPathProvider
    {
        /// <summary>
        /// The desktop build reads TestConfigurationConstants.TestConfigurationFilePath; a packaged
        /// one reads the file beside it named after its deployment type, for example
        /// c:\_MS_\MSOS_test_config_SideLoading.xml.
        /// </summary>
        public static string GetConfigurationPath(DeploymentType deploymentType)
        {
            var path = TestConfigurationConstants.TestConfigurationFilePath;
            if (!deploymentType.IsPackage())
            {
                return path;
            }

            return Path.ChangeExtension(path, null) + "_" + deploymentType.GetDeploymentTypeName() + Path.GetExtension(path);
        }
    }
}
