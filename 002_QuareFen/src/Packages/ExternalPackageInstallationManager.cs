/*
 * Lets a caller check and install a dependency that is handled outside the package manager.
 * IsInstalled passes straight to the detector. TryInstallPackage logs the request, calls the
 * installer with the package id only, and sends a warning event to telemetry when the installer
 * reports false.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;

namespace QuareFen.Packages;

public interface IExternalPackageInstallationManager
{
    bool IsInstalled(string packageId, Version minVersion);

    /// <summary>
    /// minVersion is used only in the log line and the telemetry event. The installer is not told
    /// which version is needed.
    /// </summary>
    Task<bool> TryInstallPackage(string packageId, Version minVersion, CancellationToken cancellationToken);
}

/// <summary>
/// Installs the dependencies that a descriptor has no package for. An install that fails is
/// reported as false and sent to telemetry; it is never thrown.
/// </summary>
public class ExternalPackageInstallationManager : IExternalPackageInstallationManager
{
    private readonly IExternalPackageInstallationDetector detector;
    private readonly IExternalPackageInstaller installer;
    private readonly ITelemetry telemetry;
    private readonly ILogger logger;

    public ExternalPackageInstallationManager(
        IExternalPackageInstallationDetector detector,
        IExternalPackageInstaller installer,
        ITelemetry telemetry,
        ILogger logger)
    {
        this.detector = detector;
        this.installer = installer;
        this.telemetry = telemetry;
        this.logger = logger;
    }

    public bool IsInstalled(string packageId, Version minVersion)
    {
        return detector.IsInstalled(packageId, minVersion);
    }

    public async Task<bool> TryInstallPackage(string packageId, Version minVersion, CancellationToken cancellationToken)
    {
        logger.LogInfo($"ExternalPackageInstallationManager: Installing {packageId} (at least version {minVersion}).");
        var installed = await installer.TryInstallExternalPackage(packageId, cancellationToken).ConfigureAwait(false);

        if (!installed)
        {
            // A null minVersion is allowed and is sent as a null property value.
            var properties = new Dictionary<string, object>
            {
                { "Name", packageId },
                { "MinVersion", minVersion?.ToString() }
            };
            telemetry.SendEvent("ExternalPackageInstallationFailed", properties, null, SeverityLevel.Warning, false);
        }

        // A true result comes from the installer alone. The detector is not asked again to confirm
        // the version now present.
        return installed;
    }
}
