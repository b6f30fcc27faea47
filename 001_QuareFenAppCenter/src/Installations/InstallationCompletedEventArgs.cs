/*
 * Carries the outcome of one finished installation to event handlers: a snapshot of the
 * installation source paired with its package installation result, both fixed at construction.
 */
namespace QuareFen.AppCenter.Installations
{
    public class InstallationCompletedEventArgs
    {
        public InstallationCompletedEventArgs(
            InstallationSourceSnapshot installationSourceSnapshot,
            PackageInstallationResult packageInstallationResult)
        {
            this.InstallationSourceSnapshot = installationSourceSnapshot;
            this.PackageInstallationResult = packageInstallationResult;
        }

        public InstallationSourceSnapshot InstallationSourceSnapshot { get; }

        public PackageInstallationResult PackageInstallationResult { get; }
    }
}
