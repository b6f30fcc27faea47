/*
 * Installs source snapshots and reports their progress and completion through two events. It also
 * lists the sources to install and reads the versions of installed packages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.AppCenter.Installations
{
    public interface IInstallationsManager
    {
        event EventHandler<InstallationProgressChangedEventArgs> InstallationSourceProgressChanged;

        event EventHandler<InstallationCompletedEventArgs> InstallationCompleted;

        IEnumerable<InstallationSource> GetSourcesForInstall();

        Version GetInstalledPackageVersion(PackageInfo packageInfo);

        Task<InstallationResult> Install(InstallationSourceSnapshot installationSourceSnapshot, CancellationToken cancellationToken);
    }
}
