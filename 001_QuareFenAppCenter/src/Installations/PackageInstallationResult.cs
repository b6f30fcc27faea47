using System;
using System.Collections.Generic;

namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// The outcome of installing one package with its optional packages. Version is the
    /// descriptor's version once a deployment started; Error is set for Error and Cancelled.
    /// </summary>
    public record PackageInstallationResult(
        PackageInfo PackageInfo,
        IReadOnlyList<PackageInfo> OptionalPackages,
        InstallationResultStatus InstallationStatus,
        Version Version,
        Exception Error);
}
