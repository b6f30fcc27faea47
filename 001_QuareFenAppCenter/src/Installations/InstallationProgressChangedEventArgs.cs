/*
 * Carries one progress update to event handlers: the source snapshot, the package being reported,
 * the optional packages, an overall percentage and a progress state, all fixed at construction.
 */
namespace QuareFen.AppCenter.Installations
{
    using System.Collections.Generic;

    public class InstallationProgressChangedEventArgs
    {
        public InstallationProgressChangedEventArgs(
            InstallationSourceSnapshot installationSourceSnapshot,
            PackageInfo package,
            IReadOnlyList<PackageInfo> optionalPackages,
            uint percentage,
            InstallationProgressState installationProgressState)
        {
            this.InstallationSourceSnapshot = installationSourceSnapshot;
            this.Package = package;
            this.OptionalPackages = optionalPackages;
            this.Percentage = percentage;
            this.InstallationProgressState = installationProgressState;
        }

        public InstallationSourceSnapshot InstallationSourceSnapshot { get; }

        public PackageInfo Package { get; }

        public IReadOnlyList<PackageInfo> OptionalPackages { get; }

        /// <summary>
        /// Being uint, this is never negative; the constructor does not cap it at 100.
        /// </summary>
        public uint Percentage { get; }

        public InstallationProgressState InstallationProgressState { get; }
    }
}
