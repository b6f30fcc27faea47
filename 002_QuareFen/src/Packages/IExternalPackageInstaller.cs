/*
 * Declares the contract for installing a package by id, with cancellation and a bool outcome, and
 * the event data that reports its download and installation progress as two separate fractions,
 * which the constructor stores without checking their range.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.Packages;

public interface IExternalPackageInstaller
{
    Task<bool> TryInstallExternalPackage(string packageId, CancellationToken cancellationToken);
}

/// <summary>
/// Download and installation progress of one package, each from 0 to 1.
/// </summary>
public class ExternalPackageInstallationProgressEventArgs : EventArgs
{
    public ExternalPackageInstallationProgressEventArgs(string packageId, double downloadProgress, double installationProgress)
    {
        PackageId = packageId;
        DownloadProgress = downloadProgress;
        InstallationProgress = installationProgress;
    }

    public string PackageId { get; }

    public double DownloadProgress { get; }

    public double InstallationProgress { get; }
}
