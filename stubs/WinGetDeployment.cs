// Stand-in for the Windows Package Manager (WinGet) COM interop, namespace
// Microsoft.Management.Deployment, whose package is not served here. It holds only the members that
// 002 Packages/ExternalPackageInstaller.cs calls. There is no WinGet COM server on this machine:
// connecting a catalog fails (class not registered), so it installs nothing, and
// ExternalPackageInstaller then takes its WebView2 fallback or reports the install as failed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.Foundation;

namespace Microsoft.Management.Deployment
{
    public enum PredefinedPackageCatalog
    {
        OpenWindowsCatalog,
        MicrosoftStore,
        DesktopFrameworks,
    }

    public enum ConnectResultStatus
    {
        Ok,
        CatalogError,
    }

    public enum FindPackagesResultStatus
    {
        Ok,
    }

    public enum PackageMatchField
    {
        Id,
    }

    public enum PackageFieldMatchOption
    {
        EqualsCaseInsensitive,
    }

    public enum PackageInstallMode
    {
        Silent,
    }

    public enum InstallResultStatus
    {
        Ok,
    }

    public class PackageManager
    {
        public PackageCatalogReference GetPredefinedPackageCatalog(PredefinedPackageCatalog predefinedPackageCatalog)
        {
            return new PackageCatalogReference(predefinedPackageCatalog);
        }

        public IAsyncOperationWithProgress<InstallResult, InstallProgress> InstallPackageAsync(CatalogPackage package, InstallOptions options)
        {
            // Throws at once, where the WinGet API returns an async operation that reports
            // progress and ends in an InstallResult.
            throw new COMException($"No Windows Package Manager server to install {package.Id}.", ClassNotRegistered);
        }

        internal const int ClassNotRegistered = unchecked((int)0x80040154);
    }

    public class PackageCatalogReference
    {
        private readonly PredefinedPackageCatalog predefinedPackageCatalog;

        internal PackageCatalogReference(PredefinedPackageCatalog predefinedPackageCatalog)
        {
            this.predefinedPackageCatalog = predefinedPackageCatalog;
        }

        /// <summary>
        /// With no WinGet server the catalog cannot be opened: the result has no catalog.
        /// </summary>
        public ConnectResult Connect()
        {
            return new ConnectResult(
                ConnectResultStatus.CatalogError,
                null,
                new COMException($"No Windows Package Manager server to open the {predefinedPackageCatalog} catalog.", PackageManager.ClassNotRegistered));
        }
    }

    public class ConnectResult
    {
        internal ConnectResult(ConnectResultStatus status, PackageCatalog packageCatalog, Exception extendedErrorCode)
        {
            Status = status;
            PackageCatalog = packageCatalog;
            ExtendedErrorCode = extendedErrorCode;
        }

        public ConnectResultStatus Status { get; }

        public PackageCatalog PackageCatalog { get; }

        public Exception ExtendedErrorCode { get; }
    }

    public class PackageCatalog
    {
        private readonly IReadOnlyList<CatalogPackage> packages;

        internal PackageCatalog(IReadOnlyList<CatalogPackage> packages)
        {
            this.packages = packages;
        }

        /// <summary>
        /// Matches the catalog's packages whose id equals every filter's value, ignoring case.
        /// </summary>
        public FindPackagesResult FindPackages(FindPackagesOptions options)
        {
            // Each filter's Field and Option are ignored and only Id is compared, unlike WinGet,
            // which matches on the field and with the option that a filter names.
            var matches = packages
                .Where(p => options.Filters.All(f => string.Equals(p.Id, f.Value, StringComparison.OrdinalIgnoreCase)))
                .Select(p => new MatchResult(p))
                .ToList();
            return new FindPackagesResult(FindPackagesResultStatus.Ok, null, matches);
        }
    }

    public class FindPackagesOptions
    {
        public IList<PackageMatchFilter> Filters { get; } = new List<PackageMatchFilter>();
    }

    public class PackageMatchFilter
    {
        public PackageMatchField Field { get; set; }

        public string Value { get; set; }

        public PackageFieldMatchOption Option { get; set; }
    }

    public class FindPackagesResult
    {
        internal FindPackagesResult(FindPackagesResultStatus status, Exception extendedErrorCode, IReadOnlyList<MatchResult> matches)
        {
            Status = status;
            ExtendedErrorCode = extendedErrorCode;
            Matches = matches;
        }

        public FindPackagesResultStatus Status { get; }

        public Exception ExtendedErrorCode { get; }

        public IReadOnlyList<MatchResult> Matches { get; }
    }

    public class MatchResult
    {
        internal MatchResult(CatalogPackage catalogPackage)
        {
            CatalogPackage = catalogPackage;
        }

        public CatalogPackage CatalogPackage { get; }
    }

    public class CatalogPackage
    {
        internal CatalogPackage(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }

    public class InstallOptions
    {
        public bool AcceptPackageAgreements { get; set; }

        public string CorrelationData { get; set; }

        public bool Force { get; set; }

        public PackageInstallMode PackageInstallMode { get; set; }
    }

    public class InstallResult
    {
        /// <summary>
        /// With no constructor and no setters, Status, InstallerErrorCode and ExtendedErrorCode
        /// here always keep their defaults, unlike WinGet, which fills them from the install.
        /// </summary>
        public InstallResultStatus Status { get; }

        public uint InstallerErrorCode { get; }

        public Exception ExtendedErrorCode { get; }
    }

    public struct InstallProgress
    {
        public double DownloadProgress;

        public double InstallationProgress;
    }
}
