using QuareFen.Platform;
using System;
using System.Runtime.CompilerServices;
using global::Windows.ApplicationModel;

namespace QuareFen.Windows
{
    /// <summary>
    /// Detects once per process whether it runs with a package identity, and how the package was
    /// signed.
    /// </summary>
    public static class DeploymentTypeDetector
    {
        private static readonly Lazy<DeploymentType> deploymentType = new Lazy<DeploymentType>(Detect);

        public static DeploymentType DeploymentType => deploymentType.Value;

        private static DeploymentType Detect()
        {
            try
            {
                return GetPackageDeploymentType();
            }
            catch
            {
                // Package.Current throws without a package identity (an unpackaged exe), and the
                // WinRT runtime is missing outside Windows: both run as Desktop.
                return DeploymentType.Desktop;
            }
        }

        // Kept apart so that loading the WinRT projection fails inside the catch above.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DeploymentType GetPackageDeploymentType()
        {
            return Package.Current.SignatureKind == PackageSignatureKind.Store
                ? DeploymentType.MicrosoftStore
                : DeploymentType.SideLoading;
        }
    }
}
