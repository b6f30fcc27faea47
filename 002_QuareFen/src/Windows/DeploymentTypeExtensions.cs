/*
 * Extension methods on DeploymentType: whether it runs packaged, and its name from the
 * DeploymentTypes constants.
 */
using QuareFen.Constants;
using QuareFen.Platform;
using System;

namespace QuareFen.Windows
{
    public static class DeploymentTypeExtensions
    {
        /// <summary>
        /// Side-loaded and Store deployments run with a package identity; Desktop does not.
        /// </summary>
        public static bool IsPackage(this DeploymentType deploymentType)
        {
            // True for every value but Desktop, including undefined ones, which
            // GetDeploymentTypeName instead rejects.
            return deploymentType != DeploymentType.Desktop;
        }

        public static string GetDeploymentTypeName(this DeploymentType deploymentType)
        {
            // Desktop takes the Unpackaged name; a value outside the three members throws
            // ArgumentOutOfRangeException.
            return deploymentType switch
            {
                DeploymentType.Desktop => DeploymentTypes.Unpackaged,
                DeploymentType.SideLoading => DeploymentTypes.SideLoading,
                DeploymentType.MicrosoftStore => DeploymentTypes.MicrosoftStore,
                _ => throw new ArgumentOutOfRangeException(nameof(deploymentType), deploymentType, null)
            };
        }
    }
}
