/*
 * Declares the installation services: listing sources and building them from snapshots, merging
 * progress, the auto-install, priority and side-loading checks, error typing, package installation
 * and the fixed package descriptors.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.AppCenter.Installations
{
    public interface IInstallationSourcesProvider
    {
        IReadOnlyList<InstallationSource> GetSources();
    }

    public interface IInstallationSourcesBuilder
    {
        /// <summary>
        /// Builds installation sources from snapshots of them.
        /// </summary>
        IReadOnlyList<InstallationSource> Build(IReadOnlyList<InstallationSourceSnapshot> installationSourceSnapshots);
    }

    /// <summary>
    /// Maps one package's progress and state to a combined (Progress, State) pair.
    /// </summary>
    public interface IInstallationProgressAccumulator
    {
        (uint Progress, InstallationProgressState State) GetProgressInfo(PackageInfo packageInfo, uint packageProgress, InstallationProgressState packageState);
    }

    public interface IAutoInstallationsProvider
    {
        /// <summary>
        /// True for a source that InstallMode.AutoInstall installs without asking.
        /// </summary>
        bool IsAutoInstall(IInstallationSourceInfo installationSourceInfo);
    }

    public interface IPrioritizedInstallationsProvider
    {
        bool IsPrioritized(IInstallationSourceInfo installationSourceInfo);
    }

    public interface IInstallationErrorTypeProvider
    {
        /// <summary>
        /// Maps a list of installation results to their error types.
        /// </summary>
        IReadOnlyList<InstallationErrorType> GetErrorTypes(IReadOnlyList<InstallationResult> installationResults);
    }

    public interface ISideLoadingPolicyChecker
    {
        /// <summary>
        /// Reports whether side-loading is enabled or disabled, or Unknown.
        /// </summary>
        SideLoadingCheckResult CheckSideLoading();
    }

    public interface IPackageInstaller
    {
        /// <summary>
        /// The callback gets the package, its optional packages, a progress number and the current
        /// state; the result carries the status, version and error.
        /// </summary>
        Task<PackageInstallationResult> Install(
            PackageInfo package,
            IReadOnlyList<PackageInfo> optionalPackages,
            Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, InstallationProgressState> progressCallback,
            CancellationToken cancellationToken);
    }

    /// <summary>
    /// The self-update of the installer package; nothing calls it yet.
    /// </summary>
    public interface IPackageUpdater
    {
    }

    public interface IPackageInfoProvider
    {
        PackageInfo ElranexOfficePackage { get; }

        PackageInfo ElranexDocsPackage { get; }

        PackageInfo ElranexSheetsPackage { get; }

        PackageInfo ElranexSlidesPackage { get; }

        PackageInfo ElranexMailPackage { get; }

        PackageInfo ElranexPdfPackage { get; }

        PackageInfo ElranexDrivePackage { get; }
    }
}
