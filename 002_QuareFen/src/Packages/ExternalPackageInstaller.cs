/*
 * Installs an external package by id through the Windows package manager COM API, reporting
 * progress through an event and timing the attempt in a telemetry transaction.
 * TryInstallExternalPackage starts the transaction, has InstallInternal connect to the desktop
 * frameworks catalog, find the exact id and start a silent install, then awaits that operation.
 * When the COM path fails for the WebView2 id, it falls back to IWebView2Installer inside a second
 * child span. Any other failure is logged, sent to telemetry and reported as false, and
 * cancellation finishes the transaction as Cancelled and also returns false instead of throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Management.Deployment;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using Windows.Foundation;

namespace QuareFen.Packages;

public class ExternalPackageInstaller : IExternalPackageInstaller
{
    /// <summary>
    /// Passed as the CorrelationData of every install started by InstallInternal.
    /// </summary>
    private const string DefaultCorrelationData = "CorrelationData";
    private readonly IComInstanceProvider comInstanceProvider;
    private readonly IWebView2Installer webView2Installer;
    private readonly ITelemetry telemetry;
    private readonly ILogger logger;

    public ExternalPackageInstaller(
        IComInstanceProvider comInstanceProvider,
        IWebView2Installer webView2Installer,
        ITelemetry telemetry,
        ILogger logger)
    {
        this.comInstanceProvider = comInstanceProvider;
        this.webView2Installer = webView2Installer;
        this.telemetry = telemetry;
        this.logger = logger;
    }

    /// <summary>
    /// Raised from the COM operation's progress callback with the package id and the download and
    /// install progress values as reported.
    /// </summary>
    public event EventHandler<ExternalPackageInstallationProgressEventArgs> InstallationProgress;

    public async Task<bool> TryInstallExternalPackage(
        string packageId, CancellationToken cancellationToken)
    {
        // Stays false unless the COM path or the WebView2 fallback succeeds; it is the only result
        // returned.
        var isInstalled = false;
        // Starts as null so the outer handlers, which use ?., still run if StartTransaction itself
        // throws.
        ITransaction transaction = null;

        try
        {
            transaction = telemetry.StartTransaction("ExternalPackageInstall", packageId);

            ISpan comSpan = transaction.StartChild("install.externalPackage.com");
            comSpan.SetTag("methodUsed", "com");
            try
            {
                logger.LogInfo("ExternalPackageInstaller: Installation begin");

                IAsyncOperationWithProgress<InstallResult, InstallProgress> installOperation
                    = InstallInternal(packageId);


                // The handler is set before the await, so reports made while awaiting reach both
                // the log and InstallationProgress subscribers.
                installOperation.Progress = (result, progress) =>
                {
                    logger.LogInfo($"ExternalPackageInstaller: Installation progress {packageId}; Download: {progress.DownloadProgress}; Install: {progress.InstallationProgress}");
                    InstallationProgress?.Invoke(this, new ExternalPackageInstallationProgressEventArgs(packageId, progress.DownloadProgress, progress.InstallationProgress));
                };

                // AsTask with the token lets cancellation stop the COM operation and surface as
                // OperationCanceledException, which the inner handler catches first.
                InstallResult installationResult
                    = await installOperation.AsTask(cancellationToken).ConfigureAwait(false);

                logger.LogInfo($"ExternalPackageInstaller: Installation completed with status {installationResult.Status}");

                // Only Ok counts as success; any other status becomes an exception so it follows
                // the same fallback path as thrown errors.
                if (installationResult.Status == InstallResultStatus.Ok)
                {
                    comSpan.SetTag("methodUsed", "com");
                    comSpan.Finish(SpanStatus.Ok);

                    transaction.Finish(SpanStatus.Ok);
                    isInstalled = true;
                }
                else
                {
                    // Caught by the catch (Exception) below, so a non-Ok status for WebView2 still
                    // leads to the MSI fallback.
                    throw new InvalidOperationException(
                        $"ExternalPackageInstaller: Package {packageId} installation failed unexpectedly. " +
                        $"Status: {installationResult.Status}; InstallerErrorCode: {installationResult.InstallerErrorCode}; ExtendedErrorCode: {installationResult.ExtendedErrorCode}");
                }
            }
            catch (OperationCanceledException)
            {
                // The COM span is finished as Cancelled, and cancellation is rethrown at once so it
                // skips the fallback and is recorded as Cancelled by the outer handler.
                comSpan.Finish(SpanStatus.Cancelled);
                throw;
            }
            catch (Exception e)
            {
                // The COM span records its failure here, before any fallback, so it stays failed
                // even when the fallback then succeeds.
                comSpan.Finish(e);

                logger.LogInfo("COM installation failed with error.", e);

                // Only WebView2 has a second method; == is an ordinal, case-sensitive comparison,
                // so the id must match the constant exactly.
                if (packageId == ExternalPackageNames.WebView2)
                {
                    logger.LogInfo("Falling back to old fashioned MSI installation method");
                    ISpan webView2Span = transaction.StartChild("install.webView2.msi");
                    webView2Span.SetTag("methodUsed", "webview2msi");

                    try
                    {
                        // No cancellation token is passed, so once started the fallback runs until
                        // it finishes or throws.
                        await webView2Installer.InstallWebView2();

                        webView2Span.Finish(SpanStatus.Ok);

                        transaction.Finish(SpanStatus.Ok);
                        logger.LogInfo("Package installed successfully");

                        isInstalled = true;
                    }
                    catch (Exception exception)
                    {
                        logger.LogError("Old fashioned MSI installation method failed.", exception);

                        webView2Span.Finish(exception);

                        // Reaches the outer catch (Exception), so the fallback's exception, not
                        // the COM one, is logged, sent to telemetry and ends the transaction as
                        // InternalError.
                        throw;
                    }
                }
                else
                {
                    // Failures for any package other than WebView2 go unchanged to the outer
                    // handler, which logs them and returns false.
                    throw;
                }
            }
        }
        catch (OperationCanceledException)
        {
            logger.LogInfo("ExternalPackageInstaller: Installation of " + packageId + " was canceled.");
            transaction?.Finish(SpanStatus.Cancelled);
        }
        catch (Exception exception)
        {
            logger.LogError("ExternalPackageInstaller: Failed installing Package " + packageId, exception);

            // Attaching the transaction to the scope ties the reported exception to this install
            // attempt; it may be null if StartTransaction failed.
            telemetry.WithScope((scope) =>
            {
                scope.Transaction = transaction;
                SendExceptionToTelemetry(exception);
            });

            transaction?.Finish(exception, SpanStatus.InternalError);
        }

        return isInstalled;
    }

    /// <summary>
    /// Creates the package manager through the COM provider, connects to the predefined desktop
    /// frameworks catalog, searches for exactly packageId and starts installing the first match.
    /// Each step that yields null or a failed status throws InvalidOperationException, which the
    /// caller treats like any other COM failure and so can fall back for WebView2.
    /// </summary>
    private IAsyncOperationWithProgress<InstallResult, InstallProgress> InstallInternal(string packageId)
    {
        // An empty id names no package, so it is rejected here up front.
        if (string.IsNullOrEmpty(packageId))
        {
            throw new ArgumentNullException(nameof(packageId));
        }

        PackageManager packageManager = comInstanceProvider.CreateInstance<PackageManager>()
            ?? throw new InvalidOperationException($"Failed to Create instance of {nameof(PackageManager)}");

        PackageCatalogReference microsoftStoreCatalog = 
            packageManager.GetPredefinedPackageCatalog(PredefinedPackageCatalog.DesktopFrameworks)
            ?? throw new InvalidOperationException($"{nameof(packageManager.GetPredefinedPackageCatalog)} returned null");

        ConnectResult connectResult = microsoftStoreCatalog.Connect()
            ?? throw new InvalidOperationException("catalog.Connect returned null");
        
        logger.LogInfo($"{nameof(connectResult)}.{nameof(connectResult.Status)}: {connectResult.Status}");
        logger.LogInfo($"{nameof(connectResult)}.{nameof(connectResult.ExtendedErrorCode)}: {connectResult.ExtendedErrorCode}");

        // Connect can return a result without a catalog; the status and error code logged above
        // are repeated in the message.
        if (connectResult.PackageCatalog is null)
        {
            throw new InvalidOperationException(
                $"PackageCatalog.Connect() failed to establish an internet connection and returned null PackageCatalog. " +
                $"Status: {connectResult.Status}; ExtendedErrorCode: {connectResult.ExtendedErrorCode}; StackTrace: {connectResult.ExtendedErrorCode.StackTrace}");
        }

        FindPackagesOptions options = comInstanceProvider.CreateInstance<FindPackagesOptions>() 
            ?? throw new InvalidOperationException($"Failed to Create instance of {nameof(FindPackagesOptions)}");
        PackageMatchFilter filter = comInstanceProvider.CreateInstance<PackageMatchFilter>()
            ?? throw new InvalidOperationException($"Failed to Create instance of {nameof(PackageMatchFilter)}");
        
        filter.Field = PackageMatchField.Id;
        filter.Value = packageId;
        // Only a package with exactly this id, ignoring case, matches, so no other package whose
        // id merely starts with it can be installed in its place.
        filter.Option = PackageFieldMatchOption.EqualsCaseInsensitive;
        options.Filters.Add(filter);

        FindPackagesResult findPackagesResult = connectResult.PackageCatalog.FindPackages(options)
            ?? throw new InvalidOperationException($"{nameof(connectResult)}.{nameof(connectResult.PackageCatalog)} returned null");

        // A search that fails is reported separately from one that succeeds with no matches, which
        // is checked next.
        if (findPackagesResult.Status != FindPackagesResultStatus.Ok)
        {
            throw new InvalidOperationException(
                $"Failed to find package catalog. Status: {findPackagesResult.Status}; Error code: {findPackagesResult.ExtendedErrorCode}");
        }

        // With the exact-id filter the first match is taken; zero matches throw.
        MatchResult matchResult = findPackagesResult.Matches.FirstOrDefault()
            ?? throw new InvalidOperationException($"{nameof(ExternalPackageInstaller)}: Failed to find package with Id: {packageId}");

        logger.LogInfo($"{nameof(ExternalPackageInstaller)}: Found package Id: " +
            $"{matchResult.CatalogPackage.Id}; Name: {matchResult.CatalogPackage.Name}");

        InstallOptions installOptions = comInstanceProvider.CreateInstance<InstallOptions>();

        // Agreements are accepted up front and the mode is Silent, so the install does not wait
        // for user input; Force is also set.
        installOptions.AcceptPackageAgreements = true;
        installOptions.CorrelationData = DefaultCorrelationData;
        installOptions.Force = true;
        installOptions.PackageInstallMode = PackageInstallMode.Silent;

        // Returned without awaiting so the caller can attach its progress handler and await with
        // its own cancellation token.
        IAsyncOperationWithProgress<InstallResult, InstallProgress> installOperation =
            packageManager.InstallPackageAsync(matchResult.CatalogPackage, installOptions);

        return installOperation;
    }

    /// <summary>
    /// COM exceptions go to their own telemetry method; any other exception is sent with false as
    /// the second argument.
    /// </summary>
    private void SendExceptionToTelemetry(Exception exception)
    {
        if (exception is COMException comException)
        {
            telemetry.SendComException(comException);
        }
        else
        {
            telemetry.SendException(exception, false);
        }
    }
}
