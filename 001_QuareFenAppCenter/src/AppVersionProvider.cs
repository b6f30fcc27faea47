/*
 * Reports the running application's version, computed on first access and cached. Sideloaded
 * deployments read it from the package identity; every other deployment type asks
 * ApplicationVersion.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Packages;
    using QuareFen.Utils;
    using QuareFen.Windows;
    using System;
    using global::Windows.ApplicationModel;

    internal class AppVersionProvider : IAppVersionProvider
    {
        private Version appVersion;

        public Version AppVersion
        {
            get
            {
                // A null field means the version is not yet computed; once set, it is returned
                // unchanged on later calls.
                if (appVersion == null)
                {
                    var deploymentType = DeploymentTypeDetector.DeploymentType;

                    if (deploymentType == Platform.DeploymentType.SideLoading)
                    {
                        appVersion = Package.Current.Id.Version.ToSystemVersion();
                    }
                    else
                    {
                        appVersion = ApplicationVersion.GetCurrentApplicationVersion();
                    }
                }

                return appVersion;
            }
        }
    }
}
