/*
 * Installs a main package and chosen optional packages through the Windows PackageManager, using
 * an AppInstaller descriptor downloaded from an update URI. Install first looks up the installed
 * package of the family and, if one exists, tries the descriptor for that exact version. It falls
 * back to the latest descriptor when nothing is installed, that download fails, or the descriptor
 * lacks a requested optional package. InstallPackageInternal resolves the URIs, installs external
 * dependencies, runs AddPackageAsync with progress and cancellation wired in, and turns the
 * outcome into a PackageInstallationResult. Failures become Error or Cancelled results, and the
 * caller's callback gets 0/None on cancellation and 100/None on completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Management.Deployment;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.AppCenter.Link;
using QuareFen.Packages;
using QuareFen.PackageUpdater.Service;
using QuareFen.Windows;

namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// Keeps no state between calls beyond the injected services, and makes a new PackageManager
    /// for each system query or deployment.
    /// </summary>
    internal class PackageInstaller : IPackageInstaller
    {
        private readonly IPackageDependenciesProvider packageDependenciesProvider;
        private readonly IAppInstallerDownloader appInstallerDownloader;
        private readonly IUpdateUriProvider updateUriProvider;
        private readonly IExternalPackageInstallationManager externalPackageInstallationManager;
        private readonly QuareFen.Telemetry.ITelemetry telemetry;
        private readonly ILogger logger;

        public PackageInstaller(IPackageDependenciesProvider packageDependenciesProvider, 
                                IAppInstallerDownloader appInstallerDownloader, 
                                IUpdateUriProvider updateUriProvider, 
                                IExternalPackageInstallationManager externalPackageInstallationManager,
                                QuareFen.Telemetry.ITelemetry telemetry, 
                                ILogger logger)
        {
            this.packageDependenciesProvider = packageDependenciesProvider;
            this.appInstallerDownloader = appInstallerDownloader;
            this.updateUriProvider = updateUriProvider;
            this.externalPackageInstallationManager = externalPackageInstallationManager;
            this.telemetry = telemetry;
            this.logger = logger;
        }

        /// <summary>
        /// Failures inside the try are returned, not thrown: OperationCanceledException becomes a
        /// Cancelled result and any other exception becomes an Error result.
        /// </summary>
        public async Task<PackageInstallationResult> Install(PackageInfo package, IReadOnlyList<PackageInfo> optionalPackages, Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, InstallationProgressState> progressCallback, CancellationToken cancellationToken)
        {
            // Stays null until one install path produces a result, so the null check below decides
            // whether to fall back to the latest descriptor.
            PackageInstallationResult result = default;
            try
            {
                // A null package means the family is not installed for the current user, so the
                // version-pinned path is skipped.
                Package currentPackage = GetInstalledPackage(package);

                AppInstaller appInstaller = null;

                if (currentPackage != null)
                {
                    try
                    {                        
                        appInstaller = await GetAppInstallerAsync(package.AppName, package.FamilyName, currentPackage.Id.Version.ToSystemVersion()).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        // This failure is only logged; appInstaller stays null, so the code below
                        // falls through to the latest descriptor.
                        logger.LogWarn($"Could not find app installer version {currentPackage.Id.Version.ToSystemVersion()} for package {package.FamilyName}");
                    }

                // The versioned descriptor is used only if it lists every requested optional
                // package by name; an empty request passes, because All on an empty list is true.
                if (appInstaller != null && AppInstallContainsPackages(appInstaller, optionalPackages))
                {
                    result = await InstallPackageInternal(appInstaller, package, optionalPackages, progressCallback, cancellationToken)
                    .ConfigureAwait(false);
                }
                }

                // Reached when nothing is installed, the versioned descriptor could not be
                // fetched, or it did not list a requested optional package.
                if (result == null)
                {
                    // A null version asks for the latest descriptor. A download failure here is
                    // not caught locally, so it reaches the outer catch and gives an Error result.
                    appInstaller = await GetAppInstallerAsync(package.AppName, package.FamilyName, null).ConfigureAwait(false);

                // A descriptor with no optional packages takes the else branch, which installs the
                // main package alone and drops any requested optional packages.
                if (AppInstallerHasOptionalPackages(appInstaller))
                {
                    if (AppInstallContainsPackages(appInstaller, optionalPackages))
                    {
                        // add optional packages that are not present in install parameters but are installed on current version
                            if (currentPackage != null)
                        {
                            // The optional packages already installed with the current version are
                            // merged with the request so the reinstall keeps them. For example, A
                            // installed plus B requested gives the set {A, B}.
                            var currentOptionalPackages = currentPackage.Dependencies.Where(x => x.IsOptional).ToList();

                            var optionalPackagesToInstall = new HashSet<PackageInfo>();
                                // Only the caller's list was checked against the descriptor. An
                                // installed extra that the descriptor does not list is later
                                // skipped with a warning in GetOptionalPackageUris.
                                var currentPackageInfos = currentOptionalPackages.Select(x => new PackageInfo(x.Id.Name, package.AppName, x.Id.PublisherId, PackageType.OptionalPackage));
                                
                                foreach (PackageInfo pkg in currentPackageInfos)
                            {
                                optionalPackagesToInstall.Add(pkg);
                            }

                                foreach(PackageInfo pkg in optionalPackages)
                                {
                                    optionalPackagesToInstall.Add(pkg);
                                }

                            // Replacing the parameter means the result, the progress callbacks and
                            // the outer catch blocks all report the merged list.
                            optionalPackages = optionalPackagesToInstall.ToList();
                        }

                        result = await InstallPackageInternal(appInstaller, package, optionalPackages, progressCallback, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        logger.LogError("Silently marking installation as error because the app installer is missing one or more required optional packages");
                        // An Error result with no exception. It carries the latest descriptor's
                        // version, and no install is attempted.
                        result = new PackageInstallationResult(package, optionalPackages, InstallationResultStatus.Error, appInstaller.Version, null);
                    }
                }
                else
                {
                    // Because an empty list is passed, the result reports no optional packages
                    // even when some were requested.
                    result = await InstallPackageInternal(appInstaller, package, Array.Empty<PackageInfo>(), progressCallback, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // The progressCallback is invoked to ensure that in the event the cancellation token provided in the constructor
                // of the OperationCancelledException is different from the cancellationToken used in the method call,
                // that the progressCallback is called with a (0, InstallationProgressState.None) value

                progressCallback?.Invoke(package, optionalPackages, 0, InstallationProgressState.None);

                // A cancelled result carries no version, because the descriptor version is known
                // only inside InstallPackageInternal.
                result = new PackageInstallationResult(package, optionalPackages, InstallationResultStatus.Cancelled, null, ex);
            }
            catch (Exception ex)
            {
                logger.LogError($"PackageInstaller: Installation failed for package \"{package.FamilyName}\" with the following exception:", ex);
                // Logs and sends to telemetry each failure that escapes the install paths,
                // including a download failure or an empty family name.
                SendExceptionToTelemetry(ex);

                result = new PackageInstallationResult(package, optionalPackages, InstallationResultStatus.Error, null, ex);
            }

            return result;
        }

        /// <summary>
        /// Runs one deployment and maps its outcome to a status. installedVersion is the
        /// descriptor's version and is set before any deployment work, so the cancellation catch
        /// can compare it with what the system reports.
        /// </summary>
        private async Task<PackageInstallationResult> InstallPackageInternal(AppInstaller appInstaller, PackageInfo packageInfo, IReadOnlyList<PackageInfo> optionalPackages, Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, InstallationProgressState> progressCallback, CancellationToken cancellationToken)
        {
            QuareFen.Telemetry.ITransaction transaction = null;
            InstallationResultStatus installationStatus = InstallationResultStatus.None;
            Exception error = null;
            Version installedVersion = null;

            try
            {
                // A token that is already cancelled skips all work and sends no progress callback.
                if (!cancellationToken.IsCancellationRequested)
                {
                    progressCallback?.Invoke(packageInfo, optionalPackages, 0, InstallationProgressState.Preparing);

                    // Set before any await, so the cancellation catch below can compare the
                    // system's installed version with it.
                    installedVersion = appInstaller.Version;

                    var packageManager = new PackageManager();

                    // Throws InvalidOperationException when no main URI resolves; the general
                    // catch turns this into an Error result.
                    var mainPackageUri = GetMainPackageUri(appInstaller);
                    // Any requested optional package that the descriptor does not list is left
                    // out, so this list can be shorter than optionalPackages.
                    var optionalUris = GetOptionalPackageUris(packageInfo.Id, appInstaller, optionalPackages);

                    // The dependencies come in two groups. Those from the descriptor are passed to
                    // the deployment as URIs, and the others are installed separately by the loop
                    // below.
                    var packageDependencies = await packageDependenciesProvider.GetPackageDependencies(appInstaller, cancellationToken).ConfigureAwait(false);
                    var packageDependencyUris = packageDependencies.AppInstallerDependencies.Select(x => x.Uri);

                    logger.LogInfo($"PackageInstaller: Package is NOT Optional. Uri: {mainPackageUri}.");

                    // Each external dependency is skipped if it is already present at its minimum
                    // version. Otherwise an install is tried, and a failure is only logged, so the
                    // main deployment still runs.
                    foreach(AppxManifestDependency externalDependency in packageDependencies.OtherDependencies)
                    {
                        if (externalPackageInstallationManager.IsInstalled(externalDependency.Name, externalDependency.MinVersion))
                        {
                            logger.LogInfo($"External Package {externalDependency.Name} with version {externalDependency.MinVersion} is already installed. Skipping installation");
                        }
                        else
                        {
                            var installed = await externalPackageInstallationManager.TryInstallPackage(externalDependency.Name,
                                                             externalDependency.MinVersion,
                                                             cancellationToken).ConfigureAwait(false);
                            if (installed)
                            {
                                logger.LogInfo($"Successfully installed External Package {externalDependency.Name} with version {externalDependency.MinVersion}");
                            }
                            else
                            {
                                logger.LogWarn($"Failed to install External package {externalDependency.Name}");
                            }
                        }
                    }

                    // This is the last check before deployment. The exception it throws goes to
                    // the cancellation catch, which then checks the installed state.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Optional packages are given only as URIs, with no family names and no
                    // related packages, and the package goes to the default volume.
                    var task = packageManager.AddPackageAsync(mainPackageUri, packageDependencyUris, DeploymentOptions.ForceApplicationShutdown,
                                                              packageManager.GetDefaultPackageVolume(), null, optionalUris, null);

                    // The registration cancels the platform operation when the caller's token
                    // fires. Disposing it after the await stops a later cancellation from reaching
                    // the finished operation.
                    using (cancellationToken.Register(() => task.Cancel()))
                    {
                        // A report of 0% maps to Preparing and any higher value to Downloading;
                        // for example, 37 is reported as (37, Downloading).
                        task.Progress = (_, x) => progressCallback?.Invoke(packageInfo, optionalPackages, x.percentage, x.percentage == 0 ? InstallationProgressState.Preparing : InstallationProgressState.Downloading);

                        logger.LogInfo($"PackageInstaller: Installing {packageInfo.FamilyName}...");
                        transaction = telemetry.StartTransaction("PackageInstall", packageInfo.FamilyName);

                        // This source is never cancelled, so the await ends only when the
                        // deployment completes, fails, or is cancelled through the registration
                        // above.
                        using (var cts = new CancellationTokenSource())
                        {
                            var result = await task.AsTask(cts.Token).ConfigureAwait(false);

                            // ErrorText is empty in case of SUCCESS
                            // EErrorText is either
                            // "Generic/unknown error. Check event log using the ActivityId returned in ExtendedErrorCode" (this is caught by throwing the exception)
                            // or "SYSTEM_NEEDED_TO_RESOLVE_DEPENDENCY_REQUEST_ARTIFACTS_TO_MEET_DEVICE_CONSTRAINT"
                            if (string.IsNullOrEmpty(result?.ErrorText))
                            {
                                // A null result also counts as Completed here, because the
                                // null-conditional turns it into an empty ErrorText.
                                installationStatus = InstallationResultStatus.Completed;
                            }

                            // A non-null ExtendedErrorCode overrides the Completed status above.
                            // It becomes the returned error, and the transaction finishes as
                            // InternalError.
                            if (result?.ExtendedErrorCode != null)
                            {
                                logger.LogError($"PackageInstaller: Installation failed for package \"{packageInfo.FamilyName}\" with the following exception:", result.ExtendedErrorCode);
                                SendExceptionToTelemetry(result.ExtendedErrorCode);

                                transaction?.Finish(new InvalidOperationException($"ErrorText: {result?.ErrorText ?? string.Empty}, ErrorCode: {result.ExtendedErrorCode.Message}", result.ExtendedErrorCode), QuareFen.Telemetry.SpanStatus.InternalError);
                                error = result.ExtendedErrorCode;
                                installationStatus = InstallationResultStatus.Error;
                            }
                            else
                            {
                                transaction?.Finish(QuareFen.Telemetry.SpanStatus.Ok);
                            }

                            logger.LogInfo($"PackageInstaller: Installation of {packageInfo.FamilyName} finished.");
                        }
                    }
                }
                else
                {
                    // Cancelled before any work started: there is no transaction, no progress
                    // callback and no version.
                    installationStatus = InstallationResultStatus.Cancelled;
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation can arrive after the platform has already registered the package,
                // so the installed state decides between Completed and Cancelled. The family must
                // be installed at the descriptor's version or later, so an older version left by a
                // cancelled update does not count. IsInstallationSourceInstalled throws
                // NotSupportedException for types other than Package and Bundle; thrown here, it
                // leaves this method and Install reports Error.
                var isSourceInstalled = IsInstallationSourceInstalled(packageInfo, optionalPackages) && GetInstalledPackageVersion(packageInfo) >= installedVersion;
                if (isSourceInstalled)
                {
                    // installation may have been cancelled, but final package has been installed
                    installationStatus = InstallationResultStatus.Completed;

                    // Finishes as a success, so the finally block below also reports 100/None.
                    transaction?.Finish(QuareFen.Telemetry.SpanStatus.Ok);
                }
                else
                {
                    // The cancellation exception is kept as the result's error.
                    error = ex;
                    installationStatus = InstallationResultStatus.Cancelled;
                    transaction?.Finish(QuareFen.Telemetry.SpanStatus.Cancelled);

                    // The progressCallback is invoked to ensure that when installation is cancelled either by the PackageDeploymentTask.Cancel() method
                    // or by the CancellationToken passed to the AddPackageAndDependenciesAsync method is canceled,
                    // that the progressCallback is called with a (0, InstallationProgressState.None) value

                    progressCallback?.Invoke(packageInfo, optionalPackages, 0, InstallationProgressState.None);
                }
            }
            catch (Exception ex)
            {
                logger.LogError($"PackageInstaller: Installation failed for package \"{packageInfo.FamilyName}\" with the following exception:", ex);
                // Attaching the transaction to the scope ties the exception report to this
                // install's transaction when one exists.
                telemetry.WithScope(scope =>
                {
                    if (transaction != null)
                    {
                        scope.Transaction = transaction;
                    }

                    SendExceptionToTelemetry(ex);
                    
                });
                error = ex;
                installationStatus = InstallationResultStatus.Error;
                transaction?.Finish(ex, QuareFen.Telemetry.SpanStatus.InternalError);
            }
            finally
            {
                // Runs on every exit, so a cancellation that is found to have installed still
                // reports 100/None; the other statuses get no final progress from here.
                if (installationStatus == InstallationResultStatus.Completed)
                {
                    progressCallback?.Invoke(packageInfo, optionalPackages, 100, InstallationProgressState.None);
                }
            }

            // The version comes from the descriptor, not from the system, and is null when the
            // method stopped before reading it.
            return new PackageInstallationResult(packageInfo, optionalPackages, installationStatus, installedVersion, error);
        }

        /// <summary>
        /// An empty user string searches the current user's packages. Main and Optional types are
        /// searched, and the first match is returned, or null when none is found.
        /// </summary>
        private Package GetInstalledPackage(PackageInfo packageInfo)
        {
            var packageManager = new PackageManager();
            if (string.IsNullOrEmpty(packageInfo.FamilyName))
            {
                throw new InvalidOperationException("Package family name is null or empty string. Please ensure it is properly initialized.");
            }
            var packages = packageManager.FindPackagesForUserWithPackageTypes(string.Empty, packageInfo.FamilyName, PackageTypes.Main | PackageTypes.Optional);

            if (packages != null && packages.Any())
            {
                return packages.First();
            }

            return null;
        }

        /// <summary>
        /// Returns the version of the first matching installed package, or null when the family is
        /// not installed.
        /// </summary>
        public Version GetInstalledPackageVersion(PackageInfo packageInfo)
        {
            var package = GetInstalledPackage(packageInfo);
            return package?.Id.Version.ToSystemVersion();
        }

        /// <summary>
        /// A null version requests the latest descriptor. The download uses CancellationToken.None,
        /// so the caller's token cannot stop it.
        /// </summary>
        private async Task<AppInstaller> GetAppInstallerAsync(string applicationName, string packageFamilyName, Version version)
        {
            logger.LogInfo($"PackageInstaller: Getting update URI for app name '{applicationName}', version: latest...");
            Uri updateUri = updateUriProvider.GetUpdateUri(applicationName, version);

            logger.LogInfo($"PackageInstaller: Getting AppInstaller for package '{packageFamilyName}' from {updateUri} ...");
            var appInstaller = await appInstallerDownloader.DownloadAsync(updateUri, CancellationToken.None).ConfigureAwait(false);
            logger.LogInfo($"PackageInstaller: Downloaded AppInstaller version {appInstaller.Version} for package '{packageFamilyName}'.");

            return appInstaller;
        }

        private Package GetInstalledPackage(string packageFamilyName)
        {
            var packageManager = new PackageManager();
            if (string.IsNullOrEmpty(packageFamilyName))
            {
                throw new InvalidOperationException("Package family name is null or empty string. Please ensure it is properly initialized.");
            }
            var packages = packageManager.FindPackagesForUserWithPackageTypes(string.Empty, packageFamilyName, PackageTypes.Main | PackageTypes.Optional);

            if (packages != null && packages.Any())
            {
                return packages.First();
            }

            return null;
        }

        /// <summary>
        /// A Package counts as installed when its main family is present. A Bundle also needs every
        /// optional family, and an empty optional list passes. Any other type throws
        /// NotSupportedException.
        /// </summary>
        private bool IsInstallationSourceInstalled(PackageInfo packageInfo, IReadOnlyList<PackageInfo> optionalPackages)
        {
            if (packageInfo.PackageType == PackageType.Package)
            {
                return GetInstalledPackage(packageInfo.FamilyName) != null;
            }
            else if (packageInfo.PackageType == PackageType.Bundle)
            {
                return GetInstalledPackage(packageInfo.FamilyName) != null && optionalPackages.All(p => GetInstalledPackage(p.FamilyName) != null);
            }
            else
            {
                throw new NotSupportedException($"PackageType '{packageInfo.PackageType}' is not supported.");
            }
        }
        
        /// <summary>
        /// Each requested Id must equal some descriptor optional package Name, compared as exact
        /// strings.
        /// </summary>
        private bool AppInstallContainsPackages(AppInstaller appInstaller, IReadOnlyList<PackageInfo> packages)
        {
            return packages.All(x => appInstaller.OptionalPackages.Any(y => x.Id == y.Name));
        }

        /// <summary>
        /// True when the descriptor lists at least one optional package.
        /// </summary>
        private bool AppInstallerHasOptionalPackages(AppInstaller appInstaller) => appInstaller.OptionalPackages.Any();

        /// <summary>
        /// COM exceptions go to their own telemetry call, and all others go to the generic one.
        /// </summary>
        private void SendExceptionToTelemetry(Exception exception)
        {
            if (exception is COMException comException)
            {
                telemetry.SendComException(comException);
            }
            else
            {
                telemetry.SendException(exception);
            }
        }

        /// <summary>
        /// When the descriptor lists optional packages, only the bundle URI is used. Otherwise the
        /// bundle is preferred and the main package is the fallback. A null result throws.
        /// </summary>
        private Uri GetMainPackageUri(AppInstaller appInstaller)
        {
            Uri mainPackageUri;
            if (appInstaller.OptionalPackages.Any())
            {
                mainPackageUri = appInstaller.MainBundle.Uri;
            }
            else
            {
                mainPackageUri = appInstaller.MainBundle?.Uri ?? appInstaller.MainPackage.Uri;
            }

            if (mainPackageUri == null)
            {
                throw new InvalidOperationException("Main package URI is null. Please ensure all URIs are properly initialized.");
            }

            return mainPackageUri;
        }

        /// <summary>
        /// Takes, for each requested package, the first descriptor entry whose Name equals its Id.
        /// For example, requesting [A, C] from a descriptor listing A and B gives [uri(A)] plus one
        /// warning.
        /// </summary>
        private List<Uri> GetOptionalPackageUris(string packageId, AppInstaller appInstaller, IReadOnlyList<PackageInfo> optionalPackages)
        {
            var optionalPackageUris = new List<Uri>();

            foreach (var optionalPackage in optionalPackages)
            {
                var optionalPackageUri = appInstaller.OptionalPackages
                    .FirstOrDefault(x => x.Name == optionalPackage.Id)?.Uri;

                if (optionalPackageUri != null)
                {
                    optionalPackageUris.Add(optionalPackageUri);
                }
                else
                {
                    logger.LogWarn($"No optional Package Uri was found matching id {optionalPackage.Id} in the app installer of package {packageId}");
                }
            }

            return optionalPackageUris;
        }
    }
}
