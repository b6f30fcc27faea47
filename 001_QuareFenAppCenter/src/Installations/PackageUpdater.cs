/*
 * Checks for and applies updates to the package of the running process. PackageHasUpdate compares
 * the latest descriptor version with Package.Current. UpdatePackage downloads the latest
 * descriptor, installs external dependencies, runs UpdatePackageAsync, and counts success only
 * when the package is registered, no ErrorText is returned, and the running version differs from
 * the descriptor version. Every failure, including cancellation, becomes an Error result rather
 * than an exception, and the caller's progress callback gets raw percentages plus 100 on
 * completion.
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
using QuareFen.Packages;
using QuareFen.PackageUpdater.Service;
using QuareFen.Windows;

namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// Makes a new PackageManager for each update or lookup and holds no state between calls.
    /// </summary>
    internal class PackageUpdater : IPackageUpdater
    {
        private readonly IApplicationRecoveryAndRestart applicationRecoveryAndRestart;
        private readonly IPackageDependenciesProvider packageDependenciesProvider;
        private readonly IUpdateUriProvider updateUriProvider;
        private readonly IAppInstallerDownloader appInstallerDownloader;
        private readonly QuareFen.Telemetry.ITelemetry telemetry;
        private readonly IExternalPackageInstallationManager externalPackageInstallationManager;
        private readonly ILogger logger;

        public PackageUpdater(IApplicationRecoveryAndRestart applicationRecoveryAndRestart,
                              IPackageDependenciesProvider packageDependenciesProvider, 
                              IUpdateUriProvider updateUriProvider, 
                              IAppInstallerDownloader appInstallerDownloader,
                              QuareFen.Telemetry.ITelemetry telemetry,
                              IExternalPackageInstallationManager externalPackageInstallationManager,
                              ILogger logger)
        {
            this.applicationRecoveryAndRestart = applicationRecoveryAndRestart;
            this.packageDependenciesProvider = packageDependenciesProvider;
            this.updateUriProvider = updateUriProvider;
            this.appInstallerDownloader = appInstallerDownloader;
            this.telemetry = telemetry;
            this.externalPackageInstallationManager = externalPackageInstallationManager;
            this.logger = logger;
        }

        public async Task<bool> PackageHasUpdate(PackageInfo packageInfo)
        {
            bool hasUpdate = false;
            try
            {
                AppInstaller appInstaller = await GetAppInstallerAsync(packageInfo.AppName, packageInfo.FamilyName, null).ConfigureAwait(false);

                if (appInstaller.Version > Package.Current.Id.Version.ToSystemVersion())
                {
                    hasUpdate= true;
                }
            }
            catch (Exception ex)
            {
                logger.LogError($"PackageUpdater: Installation failed for package \"{packageInfo.FamilyName}\" with the following exception:", ex);
                telemetry.SendException(ex);
            }

            return hasUpdate;
        }

        /// <summary>
        /// optionalPackages is not passed to the deployment; it only names packages in the failure
        /// message and fills the result. Cancellation has no separate catch, so it ends as Error.
        /// </summary>
        public async Task<PackageInstallationResult> UpdatePackage(PackageInfo packageInfo, IReadOnlyList<PackageInfo> optionalPackages, Action<PackageInfo, uint> progress, CancellationToken cancellationToken)
        {
            QuareFen.Telemetry.ITransaction transaction = null;
            Version installedVersion = null;
            Exception error = null;
            InstallationResultStatus installationStatus = InstallationResultStatus.None;

            try
            {
                var packageManager = new PackageManager();

                var appInstaller = await GetAppInstallerAsync(packageInfo.AppName, packageInfo.FamilyName, null).ConfigureAwait(false);

                // Prefers the descriptor's bundle URI and falls back to its main package URI.
                Uri mainPackageUri = appInstaller.MainBundle?.Uri ?? appInstaller.MainPackage.Uri;

                var packageDependencies = await packageDependenciesProvider.GetPackageDependencies(appInstaller, cancellationToken).ConfigureAwait(false);
                var packageDependencyUris = packageDependencies.AppInstallerDependencies.Select(x => x.Uri);

                logger.LogInfo($"PackageUpdater: Updating {packageInfo.AppName} from {packageInfo.FamilyName}  - Uri: {mainPackageUri} .");
                // An external dependency already present at its minimum version is skipped. An
                // install that fails is only logged, and the update goes ahead.
                foreach(var externalDependency in packageDependencies.OtherDependencies)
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

                // Requires a shutdown of the target application, and only the main package and the
                // descriptor's dependencies are given.
                IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress> task = packageManager.UpdatePackageAsync(
                    mainPackageUri,
                    packageDependencyUris,
                    DeploymentOptions.ForceTargetApplicationShutdown);

                // Cancelling the caller's token cancels the platform operation. The resulting
                // exception lands in the general catch and gives an Error result.
                using (cancellationToken.Register(() => task.Cancel()))
                {
                    // Percentages are forwarded as reported, with no progress-state mapping.
                    task.Progress = (_, x) => progress.Invoke(packageInfo, x.percentage);

                    transaction = telemetry.StartTransaction("PackageUpdate", packageInfo.FamilyName);
                    // This source is never cancelled, so the await ends only through completion,
                    // failure or the registration above.
                    using (var cts = new CancellationTokenSource())
                    {
                        var result = await task.AsTask(cts.Token).ConfigureAwait(false);

                        var isInstalledVersionUpdated = result.IsRegistered && Package.Current.Id.Version.ToSystemVersion() != appInstaller.Version;

                        // ErrorText is empty in case of SUCCESS
                        // EErrorText is either
                        // "Generic/unknown error. Check event log using the ActivityId returned in ExtendedErrorCode" (this is caught by throwing the exception)
                        // or "SYSTEM_NEEDED_TO_RESOLVE_DEPENDENCY_REQUEST_ARTIFACTS_TO_MEET_DEVICE_CONSTRAINT"
                        if (string.IsNullOrEmpty(result?.ErrorText) && isInstalledVersionUpdated)
                        {
                            installationStatus = InstallationResultStatus.Completed;
                        }
                        else
                        {
                            if (result != null)
                            {
                                logger.LogError("PackageUpdater: Error occurred updating the packages:\n" +
                                                $"Error text: {result.ErrorText}" +
                                                $"Activity id: {result.ActivityId}" +
                                                $"Installed version: {appInstaller.Version}" +
                                                $"Updated version: {Package.Current.Id.Version.ToSystemVersion()}");
                            }

                            // Joins the main and optional family names, for example "Main.Family,
                            // Opt.Family", to name every affected package in the error.
                            string packageFamilyNames = string.Join(", ", (new[] { packageInfo.FamilyName }.Concat(optionalPackages.Select(x => x.FamilyName))));
                            var updateException = new Exception($"Updating of {packageFamilyNames} was unsuccessful");
                            transaction?.Finish(updateException);
                            error = updateException;

                            installationStatus = InstallationResultStatus.Error;
                        }

                        // A non-null ExtendedErrorCode overrides any earlier status and error and
                        // becomes the returned exception.
                        if (result?.ExtendedErrorCode != null)
                        {
                            logger.LogError($"PackageUpdater: Installation failed for package \"{packageInfo.FamilyName}\" with the following exception:", result.ExtendedErrorCode);
                            SendExceptionToTelemetry(result.ExtendedErrorCode);

                            transaction?.Finish(new InvalidOperationException($"ErrorText: {result?.ErrorText ?? string.Empty}, ErrorCode: {result.ExtendedErrorCode.Message}", result.ExtendedErrorCode), QuareFen.Telemetry.SpanStatus.InternalError);
                            error = result.ExtendedErrorCode;
                            installationStatus = InstallationResultStatus.Error;
                        }
                        else if (installationStatus == InstallationResultStatus.Completed)
                        {
                            transaction?.Finish(QuareFen.Telemetry.SpanStatus.Ok);
                        }

                        logger.LogInfo($"PackageUpdater: Update of {packageInfo.FamilyName} finished.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including download errors and cancellation, is logged and
                // attached to the transaction's scope when one exists.
                logger.LogError($"PackageUpdater: Installation failed for package \"{packageInfo.FamilyName}\" with the following exception:", ex);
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
            }

            // The final 100 is sent only for Completed, after the status is settled.
            if (installationStatus == InstallationResultStatus.Completed)
            {
                progress.Invoke(packageInfo, 100);
            }

            // The result's version is null in every path, because installedVersion is not assigned
            // in this method.
            return new PackageInstallationResult(packageInfo, optionalPackages, installationStatus, installedVersion, error);
        }        

        /// <summary>
        /// A null version requests the latest descriptor. The download ignores the caller's token,
        /// because it uses CancellationToken.None.
        /// </summary>
        private async Task<AppInstaller> GetAppInstallerAsync(string applicationName, string packageFamilyName, Version version)
        {
            logger.LogInfo($"PackageUpdater: Getting update URI for app name '{applicationName}', version: latest...");
            Uri updateUri = updateUriProvider.GetUpdateUri(applicationName, version);

            logger.LogInfo($"PackageUpdater: Getting AppInstaller for package '{packageFamilyName}' from {updateUri} ...");
            var appInstaller = await appInstallerDownloader.DownloadAsync(updateUri, CancellationToken.None).ConfigureAwait(false);
            logger.LogInfo($"PackageUpdater: Downloaded AppInstaller version {appInstaller.Version} for package '{packageFamilyName}'.");

            return appInstaller;
        }

        /// <summary>
        /// Throws for an empty family name. It searches the current user's Main and Optional
        /// packages and returns the first match or null.
        /// </summary>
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
        /// COM exceptions are sent through their own telemetry call, and all others through the
        /// generic one.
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
    }
}
