/*
 * For each call, creates a new DependencyPackages object that works out which dependency packages
 * an app installer still needs, and reports its side events to telemetry. A package missing from
 * the installer becomes an error-level event with its name and publisher, and an error during the
 * lookup is sent as an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Packages;
using QuareFen.Telemetry;

namespace QuareFen.PackageUpdater.Service;

public class PackageDependenciesProvider : IPackageDependenciesProvider
{
    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public PackageDependenciesProvider(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public async Task<PackageDependencies> GetPackageDependencies(AppInstaller appInstaller, CancellationToken cancellationToken)
    {
        var dependencyPackages = new DependencyPackages(logger);
        // Handlers are attached before the lookup starts, so events raised during it are reported.
        dependencyPackages.OnDependencyPackageMissingFromAppInstaller += DependencyPackages_OnDependencyPackageMissingFromAppInstaller;
        dependencyPackages.OnGetDependencyPackagesError += DependencyPackages_OnGetDependencyPackagesError;

        try
        {
            return await dependencyPackages.GetDependencyPackagesNeedToInstallAsync(appInstaller, cancellationToken);
        }
        finally
        {
            // Detached in finally, so the handlers are removed whether the lookup returns, throws
            // or is cancelled.
            dependencyPackages.OnDependencyPackageMissingFromAppInstaller -= DependencyPackages_OnDependencyPackageMissingFromAppInstaller;
            dependencyPackages.OnGetDependencyPackagesError -= DependencyPackages_OnGetDependencyPackagesError;
        }
    }

    private void DependencyPackages_OnDependencyPackageMissingFromAppInstaller(object sender, DependencyPackageMissingFromAppInstallerEventArgs e)
    {
        // Only the name and publisher are sent with the event.
        var properties = new Dictionary<string, object>
        {
            { "Name", e.Name },
            { "Publisher", e.Publisher }
        };

        telemetry.SendEvent("DependencyPackageMissingFromAppInstaller", properties, null, SeverityLevel.Error, false);
    }

    /// <summary>
    /// Errors reported through this event go to telemetry and are not rethrown, so how the call ends
    /// depends on DependencyPackages alone.
    /// </summary>
    private void DependencyPackages_OnGetDependencyPackagesError(object sender, Exception e)
    {
        telemetry.SendException(e, false);
    }
}
