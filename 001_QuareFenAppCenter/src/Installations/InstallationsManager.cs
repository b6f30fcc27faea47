/*
 * Installs product snapshots through a shared action queue. Install enqueues InstallInternal,
 * which announces the queued state and records the prior version. It then has MultiInstallInternal
 * split the snapshot with the builder, drop pieces already present, and run the package installer
 * on the rest in order, stopping after the first result that is not Completed. Installer progress
 * goes through an accumulator made for the chosen pieces and is raised against the snapshot. At
 * the end, analytics are sent if any piece completed, and InstallationCompleted is raised.
 * Installed state and versions come from PackageManager queries. For ElranexOffice modules, the
 * version falls back to the bundle family.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.AppCenter.Analytics;
using QuareFen.Packages;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace QuareFen.AppCenter.Installations
{
    internal class InstallationsManager : IInstallationsManager
    {
        private readonly QuareFen.Core.Contracts.Interfaces.ILogger logger;
        private readonly IInstallationSourcesProvider installationSourcesProvider;
        private readonly IActionQueue actionQueue;
        private readonly IAnalyticsService analyticsService;
        private readonly IPackageInstaller packageInstaller;
        /// <summary>
        /// The factory receives the exact list of pieces about to be installed, so the accumulator
        /// can combine progress across them.
        /// </summary>
        private readonly Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator> installationProgressAccumulatorFactory;
        private readonly IInstallationSourcesBuilder installationSourcesBuilder;

        public InstallationsManager(
            QuareFen.Core.Contracts.Interfaces.ILogger logger,
            IInstallationSourcesProvider installationSourcesProvider,
            IActionQueue actionQueue,
            IAnalyticsService analyticsService,
            IPackageInstaller packageInstaller,
            Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator> installationProgressAccumulatorFactory,
            IInstallationSourcesBuilder installationSourcesBuilder)
        {
            this.logger = logger;
            this.installationSourcesProvider = installationSourcesProvider;
            this.actionQueue = actionQueue;
            this.analyticsService = analyticsService;
            this.packageInstaller = packageInstaller;
            this.installationProgressAccumulatorFactory = installationProgressAccumulatorFactory;
            this.installationSourcesBuilder = installationSourcesBuilder;
        }

        /// <summary>
        /// Raised once with Queued state when the snapshot has children, then on every installer
        /// progress callback. The args always carry the snapshot's own PackageInfo rather than the
        /// piece being installed.
        /// </summary>
        public event EventHandler<InstallationProgressChangedEventArgs> InstallationSourceProgressChanged;

        /// <summary>
        /// Raised once per InstallInternal run that reaches its end, with the aggregated result,
        /// whether that result succeeded or not.
        /// </summary>
        public event EventHandler<InstallationCompletedEventArgs> InstallationCompleted;

        private Package GetInstalledPackage(PackageInfo packageInfo)
        {
            // A new PackageManager is made on every lookup and nothing is cached, so each call
            // reflects the current install state.
            var packageManager = new PackageManager();
                
            if (String.IsNullOrEmpty(packageInfo.FamilyName))
            {
                throw new InvalidOperationException("Package family name is null or empty string. Please ensure it is properly initialized.");
            }

            // Main | Optional lets one query find both standalone packages and ElranexOffice
            // optional modules.
            IEnumerable<Package> packages = packageManager.FindPackagesForUserWithPackageTypes(String.Empty, packageInfo.FamilyName, PackageTypes.Main | PackageTypes.Optional);
           
            if (packages != null && packages.Any())
            {
                // When several packages match, the first one enumerated is used. No ordering is
                // applied.
                var package = packages.First();

                return package;
            }

            return null;
        }
        
        /// <summary>
        /// Gets the installed version for the specified product. Virtual, as
        /// IsInstallationSourceInstalled is, so tests can answer where PackageManager does not load.
        /// </summary>
        /// <param name="packageInfo">The product for which to get the installed version.</param>
        public virtual Version GetInstalledPackageVersion(PackageInfo packageInfo)
        {
            Package package = this.GetInstalledPackage(packageInfo);

            if (package != null)
            {
                return package.Id.Version.ToSystemVersion();
            }

            // There are no packages installed for the searched family name so we may be searching for an
            // unused alternative family name. Let's check for that.
            string alternativePackageFamilyName = this.GetAlternativePackageId(packageInfo);

            if (!String.IsNullOrEmpty(alternativePackageFamilyName))
            {
                // Only the family name changes, while app name, publisher and type are copied. For
                // example, a Docs lookup that finds nothing retries QuareFen.ElranexOffice and
                // returns the bundle's version.
                var alternativePackageInfo = new PackageInfo(alternativePackageFamilyName, packageInfo.AppName, packageInfo.PublisherId, packageInfo.PackageType);

                Package alternativePackage = this.GetInstalledPackage(alternativePackageInfo);

                if (alternativePackage != null)
                {
                    return alternativePackage.Id.Version.ToSystemVersion();
                }
            }

            // Null means neither family was found. InstallInternal treats a null prior version as
            // a first install.
            return null;
        }
        
        /// <summary>
        /// Maps each ElranexOffice module id to the ElranexOffice bundle family. Any other id gives an
        /// empty result, which the caller treats as having no alternative.
        /// </summary>
        [Obsolete("This method will be removed in monolith package branch.")]
        private string GetAlternativePackageId(PackageInfo packageInfo)
        {
            switch (packageInfo.Id)
            {
                case "QuareFen.ElranexOffice.ElranexDocs":
                case "QuareFen.ElranexOffice.ElranexSheets":
                case "QuareFen.ElranexOffice.ElranexSlides":
                case "QuareFen.ElranexOffice.ElranexMail":
                    return "QuareFen.ElranexOffice";
                default:
                    return string.Empty;
            }
        }

        protected virtual bool IsInstallationSourceInstalled(InstallationSource installationSource)
        {
            // A standalone package counts as installed as soon as its family is found.
            if (installationSource.PackageInfo.PackageType == PackageType.Package)
            {
                Package package = this.GetInstalledPackage(installationSource.PackageInfo);

                return package != null;
            }

            if (installationSource.PackageInfo.PackageType == PackageType.Bundle)
            {
                Package package = this.GetInstalledPackage(installationSource.PackageInfo);

                // A bundle counts as installed only if the bundle and every child are found. With
                // one module missing, the whole bundle source, with all its children, is installed
                // again.
                return package != null && installationSource.Children.All(p => this.GetInstalledPackage(p.PackageInfo) != null);
            }

            // Builder output reaches this method only as Bundle or Package sources, so
            // OptionalPackage is checked only as a bundle child above.
            throw new NotSupportedException($"PackageType '{installationSource.PackageInfo.PackageType}' is not supported.");
        }

        public IEnumerable<InstallationSource> GetSourcesForInstall()
        {
            // Returns the provider's cached product list, not the builder's flattened form.
            return this.installationSourcesProvider.GetSources();
        }

        public Task<InstallationResult> Install(InstallationSourceSnapshot installationSourceSnapshot, CancellationToken cancellationToken)
        {
            // InstallInternal runs through the action queue rather than directly. The lambda
            // passes on whichever token the queue supplies.
            var task = this.actionQueue.EnqueueAsync(
                (token) => this.InstallInternal(installationSourceSnapshot, token),
                cancellationToken);

            this.logger.LogInfo("InstallationsManager.Install: Action queued for execution for package '" + installationSourceSnapshot.PackageInfo.FamilyName + "'.");
            
            return task;
        }

        private async Task<(PackageInstallationResult installationResult, IReadOnlyList<PackageInstallationResult> results)> MultiInstallInternal(
            InstallationSourceSnapshot installationSourceSnapshot,
            CancellationToken cancellationToken)
        {
            PackageInstallationResult installationResult = null;
            List<PackageInstallationResult> installationResults = new List<PackageInstallationResult>();

            // Example: ElranexOffice with Docs and Sheets builds into one bundle source carrying
            // both. If the bundle and both modules are present, that source is dropped.
            IReadOnlyList<InstallationSource> sources = this.installationSourcesBuilder
                .Build(new[] { installationSourceSnapshot })
                .Where(x => !this.IsInstallationSourceInstalled(x))
                .ToList();

            // The accumulator is created even when nothing is left to install.
            IInstallationProgressAccumulator progressAccumulator = this.installationProgressAccumulatorFactory.Invoke(sources);

            Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, InstallationProgressState>
                progressCallback =
                (package, optionalPackages, progress, state) =>
                {
                    var (accumulatedProgress, accumulatedProgressState) = progressAccumulator.GetProgressInfo(package, progress, state);
                    // Progress is reported under the snapshot's PackageInfo rather than the
                    // piece's, so listeners follow one product. The optional package list comes
                    // from the installer call.
                    this.OnInstallationProgress(installationSourceSnapshot, installationSourceSnapshot.PackageInfo, optionalPackages, accumulatedProgress, accumulatedProgressState);
                };

            foreach (InstallationSource source in sources)
            {
                // Once a result is anything but Completed, the remaining pieces are skipped and
                // not recorded. For example, with pieces [A, B, C] and B failing, results are [A
                // ok, B failed], C is never attempted, and B's status becomes the final one.
                if (installationResult is null || installationResult.InstallationStatus == InstallationResultStatus.Completed)
                {
                    installationResult = await this.RunPackageInstaller(
                        source.PackageInfo,
                        source.Children.Select(x => x.PackageInfo).ToList(),
                        progressCallback,
                        cancellationToken);

                    installationResults.Add(installationResult);
                }
            }

            // Because the status comes from the last attempted source, a failure there hides
            // earlier successes. Those successes remain in the results list. With every source
            // already installed nothing was attempted, and the snapshot counts as Completed.
            PackageInstallationResult aggregatedInstallationResult = new PackageInstallationResult(
                installationSourceSnapshot.PackageInfo,
                installationSourceSnapshot.Children.Select(x => x.PackageInfo).ToList(),
                installationResult?.InstallationStatus ?? InstallationResultStatus.Completed,
                installationResult?.Version,
                installationResult?.Error);

            return (aggregatedInstallationResult, installationResults);
        }

        private async Task<InstallationResult> InstallInternal(InstallationSourceSnapshot installationSourceSnapshot, CancellationToken cancellationToken)
        {
            InstallationResultStatus installationStatus = InstallationResultStatus.None;

            // Lists the snapshot's own children, including any the builder later splits into
            // separate pieces.
            List<PackageInfo> optionalPackages = installationSourceSnapshot.Children.Select(x => x.PackageInfo).ToList();

            // A childless snapshot raises no Queued event. Its first event comes from installer
            // progress.
            if (optionalPackages.Count > 0)
            {
                var e = new InstallationProgressChangedEventArgs(installationSourceSnapshot, installationSourceSnapshot.PackageInfo, optionalPackages, 0, InstallationProgressState.Queued);

                EventHandler<InstallationProgressChangedEventArgs> handler = Volatile.Read(ref this.InstallationSourceProgressChanged);
                handler?.Invoke(this, e);
            }

            var analyticsStopwatch = Stopwatch.StartNew();
            // Read before installing so that a version change can be detected afterwards. For a
            // module family, this falls back to the bundle's version.
            var installedVersion = this.GetInstalledPackageVersion(installationSourceSnapshot.PackageInfo);
            var (packageInstallationResult, results) = await this.MultiInstallInternal(installationSourceSnapshot, cancellationToken);
            Exception error = packageInstallationResult.Error;
            installationStatus = packageInstallationResult.InstallationStatus;

            // When every piece was already installed, results are empty. The status is then
            // Completed, but no analytics are sent.
            if (results.Any(x => x.InstallationStatus == InstallationResultStatus.Completed))
            {
                // No version when only a package child completed and the snapshot's own package is
                // still missing: there is no product install to report then.
                var newVersion = this.GetInstalledPackageVersion(installationSourceSnapshot.PackageInfo);
                // Examples: 1.0 before and 1.1 after sends the event; 1.1 both times sends
                // nothing; null before and any version after sends it.
                if (newVersion != null && (installedVersion is null || installedVersion < newVersion))
                {
                    this.analyticsService.SendProductInstallSuccessAnalytic(installationSourceSnapshot, analyticsStopwatch.ElapsedMilliseconds, newVersion.ToString());
                }

                foreach (InstallationSource childSource in installationSourceSnapshot.Children)
                {
                    // An optional child gets the snapshot's new version whenever that is known,
                    // whether or not it was among the installed pieces. A package child gets the
                    // version from its own completed result, if any.
                    var childVersion = this.GetInstalledChildSourceVersion(childSource, newVersion, results);
                    if (childVersion != null)
                    {
                        this.analyticsService.SendModuleInstallSuccessAnalytic(childSource, analyticsStopwatch.ElapsedMilliseconds, childVersion.ToString());
                    }
                }

                this.analyticsService.SendInstallSuccessElranexOfficeAnalyticIfNeeded(installationSourceSnapshot);
                this.analyticsService.SendInstallSuccessAnalyticIfNeeded(installationSourceSnapshot);
            }

            // Built from the aggregated result, so listeners see the same status and error that
            // the returned InstallationResult carries.
            var e2 = new InstallationCompletedEventArgs(installationSourceSnapshot, packageInstallationResult);

            EventHandler<InstallationCompletedEventArgs> handler2 = Volatile.Read(ref this.InstallationCompleted);
            handler2?.Invoke(this, e2);

            return new InstallationResult(installationSourceSnapshot, InstallationOperation.Install, installationStatus, error);
        }

        private async Task<PackageInstallationResult> RunPackageInstaller(
            PackageInfo packageInfo,
            IReadOnlyList<PackageInfo> optionalPackages,
            Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, InstallationProgressState> progressCallback,
            CancellationToken cancellationToken)
        {
            // Awaits the installer's task and returns its result unchanged. Progress reaches
            // OnInstallationProgress through the callback during that await.
            return await this.packageInstaller.Install(packageInfo, optionalPackages, progressCallback, cancellationToken);
        }

        private void OnInstallationProgress(
            InstallationSourceSnapshot installationSourceSnapshot,
            PackageInfo package,
            IReadOnlyList<PackageInfo> optionalPackages,
            uint progress,
            InstallationProgressState progressState)
        {
            // Logs every callback with the accumulated figure, not the single piece's own
            // percentage.
            this.logger.LogInfo($"InstallationsManager.ProgressChanged: Product: {package.FamilyName}, Progress: {progress}%");
            var e = new InstallationProgressChangedEventArgs(installationSourceSnapshot, package, optionalPackages, progress, progressState);

            EventHandler<InstallationProgressChangedEventArgs> handler = Volatile.Read(ref this.InstallationSourceProgressChanged);
            handler?.Invoke(this, e);
        }

        private Version GetInstalledChildSourceVersion(InstallationSource childSource, Version mainPackageVersion, IReadOnlyList<PackageInstallationResult> results)
        {
            Version childVersion;
            if (childSource.PackageInfo.PackageType == PackageType.OptionalPackage)
            {
                childVersion = mainPackageVersion;
            }
            else
            {
                // Takes the first completed result recorded for this child's package. A child that
                // failed or was never attempted yields null, so no module analytic is sent for it.
                childVersion = results.FirstOrDefault(x => x.PackageInfo == childSource.PackageInfo && x.InstallationStatus == InstallationResultStatus.Completed)?.Version;
            }

            return childVersion;
        }
    }
}
