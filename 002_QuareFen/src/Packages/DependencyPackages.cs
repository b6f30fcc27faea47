/*
 * Works out which dependency packages must be installed before an app described by an app
 * installer descriptor can run. The manifests of the main bundle or package and of each optional
 * package are read, and their dependencies are merged by name. Each merged dependency is then
 * looked up among the current user's installed packages through PackageManager. Dependencies with
 * no installed copy of a suitable architecture and version are split into those the descriptor can
 * supply and those it does not list. The public method wraps all of this and turns any failure
 * other than cancellation into a logged fallback result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using QuareFen.Core.Contracts.Interfaces;
using Windows.ApplicationModel;
using Windows.System;
using Windows.Management.Deployment;

namespace QuareFen.Packages;

public class DependencyPackages
{
    private readonly ILogger logger;

    public DependencyPackages(ILogger logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Raised once for each missing dependency that has no matching descriptor entry, with its name
    /// and publisher, unless the name contains the excluded text checked below.
    /// </summary>
    public event EventHandler<DependencyPackageMissingFromAppInstallerEventArgs>? OnDependencyPackageMissingFromAppInstaller;
    /// <summary>
    /// Raised with the caught exception just before the fallback result is built; a cancellation is
    /// rethrown and never reaches this event.
    /// </summary>
    public event EventHandler<Exception>? OnGetDependencyPackagesError;

    /// <summary>
    /// Returns two lists: descriptor packages to install, and manifest dependencies to install
    /// apart. An OperationCanceledException from the inner work reaches the caller, while other
    /// exceptions end in the fallback.
    /// </summary>
    public async Task<PackageDependencies> GetDependencyPackagesNeedToInstallAsync(
        AppInstaller installer,
        CancellationToken cancellationToken)
    {
        // Any failure while reading manifests or querying installed packages, other than a
        // cancellation, is logged and raised as an event, then handled by the fallback below rather
        // than thrown to the caller.
        try
        {
            var result = await GetDependencyPackagesNeedToInstallAsyncInternal(installer, cancellationToken);
            return result;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            logger.LogError(ex);  
            OnGetDependencyPackagesError?.Invoke(this, ex);
        }

        // Fallback: without manifest data nothing can be checked, so every dependency listed for
        // this processor architecture is returned for the package manager, even ones already
        // installed, and none to install apart.
        var dependencyPackagesForCurrentArchitecture =
            installer.DependencyPackages.Where(p =>
                IsPackageProcessorArchitectureMatchingCurrentMachineProcessorArchitecture(
                    ConvertToPackageArchitecture(p.ProcessorArchitecture)));

        logger.LogWarn($@"Unable to fetch AppxManifest packages due to an error. As a result, we cannot determine if the required dependencies are installed. 
                Falling back to returning all dependency URLs from the AppInstaller for the current architecture.
                Packages:
                {string.Join(",\n",
                dependencyPackagesForCurrentArchitecture.Select(x => $"Name: '{x.Name}', Version: '{x.Version}'"))}");

        return new PackageDependencies(dependencyPackagesForCurrentArchitecture.ToList(), Array.Empty<AppxManifestDependency>());
    }

    private async Task<PackageDependencies> GetDependencyPackagesNeedToInstallAsyncInternal(
        AppInstaller installer,
        CancellationToken cancellationToken)
    {
        // The bundle URI is used when both are set, so only that one main manifest is read, along
        // with the optional packages' manifests.
        var packageUri = installer.MainBundle?.Uri ?? installer.MainPackage?.Uri;

        if (packageUri is null)
        {
            // Thrown so the public wrapper logs it, raises the error event and returns the
            // fallback list.
            throw new ArgumentNullException(nameof(packageUri));
        }

        logger.LogDebug(
            $"DependencyPackages: Starting to retrieve dependency packages from AppxManifest for the main package at URI '{packageUri}'.");
        var allPackageDependencies = await GetAppxManifestDependenciesAsync(packageUri, cancellationToken);
        logger.LogInfo(
            $"DependencyPackages: Retrieved AppxManifest dependencies for package at URI '{packageUri}':\r\n                {string.Join(",\n", allPackageDependencies.Select(x => $"Name: '{x.Name}', MinVersion: '{x.MinVersion}'"))}");

        foreach (var optionalPackage in installer.OptionalPackages)
        {
            logger.LogDebug(
                $"DependencyPackages: Starting to retrieve dependency packages from AppxManifest for the optional package at URI '{optionalPackage.Uri}'.");
            // Optional packages' dependencies are appended after the main package's, so on a
            // version tie the main package's entry comes first.
            var optionalPackageDependencies = await GetAppxManifestDependenciesAsync(optionalPackage.Uri, cancellationToken);
            allPackageDependencies.AddRange(optionalPackageDependencies);
            logger.LogInfo(
                $"DependencyPackages: Retrieved AppxManifest dependencies for optional package at URI '{optionalPackage.Uri}':\r\n                    {string.Join(",\n", optionalPackageDependencies.Select(x => $"Name: '{x.Name}', MinVersion: '{x.MinVersion}'"))}");
        }

        // Grouping is by Name alone, keeping the entry with the highest MinVersion. For example, A
        // at 1.0 from the main manifest and A at 2.1 from an optional one leave a single A at 2.1,
        // with that entry's Publisher. OrderByDescending is stable, so on equal versions the entry
        // read first is kept.
        var distinctDependencies = allPackageDependencies.GroupBy(dep => dep.Name)
            .Select(
                group => group
                    .OrderByDescending(dep => dep.MinVersion)
                    .First())
            .ToList();

        logger.LogInfo($@"DependencyPackages: Identified distinct dependency packages with the highest required MinVersion:
                {string.Join(",\n",
                distinctDependencies.Select(
                    x => $"Name: '{x.Name}', MinVersion: '{x.MinVersion}'"))}");

        var packageManager = new PackageManager();
        // Collects the dependencies that have no installed copy that is both
        // architecture-compatible and at least MinVersion.
        var frameworkPackagesNotFoundOrDoesntHaveMinVersionRequiredInstalled = new List<AppxManifestDependency>();

        foreach (var dependency in distinctDependencies)
        {
            logger.LogInfo(
                $"Checking installed packages for dependency with Name: '{dependency.Name}' and MinVersion: '{dependency.MinVersion}'.");


            // An empty user security identifier queries the current user. Name and Publisher must
            // match, and every listed package type is searched, so a dependency is found whatever
            // kind of package it was installed as.
            var packagesFoundOnCurrentMachine = packageManager.FindPackagesForUserWithPackageTypes(string.Empty,
                dependency.Name,
                dependency.Publisher,
                PackageTypes.Main | PackageTypes.Framework | PackageTypes.Resource | PackageTypes.Bundle | PackageTypes.Xap | PackageTypes.Optional);

            // These strings only feed the log lines below; the check loop enumerates the found
            // packages again.
            var installedPackagesInfo = packagesFoundOnCurrentMachine
                .Select(p =>
                    $"Name: '{p.Id.Name}', Version: '{p.Id.Version}', Architecture: '{p.Id.Architecture}'").ToList();

            if (installedPackagesInfo.Any())
            {
                logger.LogInfo(
                    $"Installed packages for '{dependency.Name}':\n{string.Join("\n", installedPackagesInfo)}");
            }
            else
            {
                logger.LogInfo($"No installed packages found for '{dependency.Name}'.");
            }

            var hasAlreadyInstalledPackageThatMeetsTheMinVersion = false;

            // The first installed copy that passes both checks is enough. Copies of another
            // architecture are skipped even when their version is high enough.
            foreach (var packageFoundOnCurrentMachine in packagesFoundOnCurrentMachine)
            {
                if (!IsPackageProcessorArchitectureMatchingCurrentMachineProcessorArchitecture(
                        packageFoundOnCurrentMachine.Id.Architecture))
                {
                    logger.LogDebug(
                        $"Skipping package '{packageFoundOnCurrentMachine.Id.Name}' with architecture '{packageFoundOnCurrentMachine.Id.Architecture}' as it does not match the current machine's architecture.");

                    continue;
                }

                if (packageFoundOnCurrentMachine.Id.Version.ToSystemVersion() >= dependency.MinVersion)
                {
                    logger.LogDebug(
                        $"Package '{packageFoundOnCurrentMachine.Id.Name}' with version '{packageFoundOnCurrentMachine.Id.Version}' satisfies the MinVersion requirement.");
                    hasAlreadyInstalledPackageThatMeetsTheMinVersion = true;
                    break;
                }
            }

            if (!hasAlreadyInstalledPackageThatMeetsTheMinVersion)
            {
                logger.LogInfo(
                    $"DependencyPackages: Dependency package with Name: '{dependency.Name}' and MinVersion: '{dependency.MinVersion}' " +
                    "is either not installed or has a MinVersion lower than the minimum required one.");

                frameworkPackagesNotFoundOrDoesntHaveMinVersionRequiredInstalled.Add(dependency);
            }
        }

        var appInstallerDependencies = new List<DependencyPackage>();
        var otherDependencies = new List<AppxManifestDependency>();

        // Each missing dependency goes into exactly one of the two result lists.
        foreach (var missingDependency in frameworkPackagesNotFoundOrDoesntHaveMinVersionRequiredInstalled)
        {
            // Name and Publisher must both match exactly, and the architecture must suit this
            // process. Only the first matching entry is used, so one package is added per missing
            // dependency.
            var matchingDependencyPackage = installer.DependencyPackages.FirstOrDefault(
                dep => dep.Name == missingDependency.Name &&
                       dep.Publisher == missingDependency.Publisher &&
                       IsPackageProcessorArchitectureMatchingCurrentMachineProcessorArchitecture(
                           ConvertToPackageArchitecture(dep.ProcessorArchitecture)));

            if (matchingDependencyPackage is not null)
            {
                appInstallerDependencies.Add(matchingDependencyPackage);
            }
            else
            {
                // Without a package in the descriptor it must be installed apart. A missing
                // WebView2 entry produces no event or error log.
                otherDependencies.Add(missingDependency);
                if (!missingDependency.Name.Contains("WebView2"))
                {
                    OnDependencyPackageMissingFromAppInstaller?.Invoke(this, new DependencyPackageMissingFromAppInstallerEventArgs(missingDependency.Name,  missingDependency.Publisher));

                    this.logger.LogError("Dependency package not found for " + missingDependency.Name + ", " + missingDependency.Publisher);
                }
            }
        }

        // Dependencies that are already installed appear in neither list.
        return new PackageDependencies(appInstallerDependencies, otherDependencies);
    }

    /// <summary>
    /// Matching ignores case. Any other value maps to Unknown, which the architecture check never
    /// accepts.
    /// </summary>
    private static ProcessorArchitecture ConvertToPackageArchitecture(string packageArchitectureString)
    {
        // For example, "X64" becomes X64 and "ARM64" becomes Arm64, while "amd64" becomes Unknown.
        return packageArchitectureString.ToLower() switch
        {
            "x86" => ProcessorArchitecture.X86,
            "arm" => ProcessorArchitecture.Arm,
            "x64" => ProcessorArchitecture.X64,
            "arm64" => ProcessorArchitecture.Arm64,
            "neutral" => ProcessorArchitecture.Neutral,
            _ => ProcessorArchitecture.Unknown
        };
    }

    private static bool IsPackageProcessorArchitectureMatchingCurrentMachineProcessorArchitecture(
        ProcessorArchitecture processorArchitecture)
    {
        // This is the architecture of the running process, not of the machine: a 32-bit process on
        // 64-bit Windows reports X86 and so rejects x64 packages.
        var runtimeProcessArchitecture = RuntimeInformation.ProcessArchitecture;

        if (processorArchitecture == ProcessorArchitecture.Neutral)
        {
            // Neutral architectures are always considered compatible.
            return true;
        }

        // Apart from Neutral, only exact matches pass, plus Arm packages in an Arm64 process. An
        // X86 package in an X64 process is rejected, and so is Unknown.
        switch (processorArchitecture)
        {
            case ProcessorArchitecture.X64 when runtimeProcessArchitecture == Architecture.X64:
            case ProcessorArchitecture.X86 when runtimeProcessArchitecture == Architecture.X86:
            case ProcessorArchitecture.Arm64 when runtimeProcessArchitecture == Architecture.Arm64:
            case ProcessorArchitecture.Arm when runtimeProcessArchitecture is Architecture.Arm or Architecture.Arm64:
                return true;
            default:
                return false;
        }
    }

    private async Task<List<AppxManifestDependency>> GetAppxManifestDependenciesAsync(
        Uri packageUri, 
        CancellationToken cancellationToken)
    {
        // A new reader is created for each manifest. The returned stream is disposed when this
        // method returns, after parsing has finished.
        var appxManifestReader = new AppxManifestReader(logger);
        using var appxManifestStream = await appxManifestReader
            .GetAppxManifestFromMsix(packageUri, cancellationToken)
            .ConfigureAwait(false);
        return ExtractAppxManifestDependencies(appxManifestStream);
    }
    
    private List<AppxManifestDependency> ExtractAppxManifestDependencies(Stream xmlStream)
    {
        var xmlDocument = XDocument.Load(xmlStream);

        var win32dependencies = (XNamespace)
            "http://schemas.microsoft.com/appx/manifest/externaldependencies";

        // PackageDependency is matched by local name in any namespace, while ExternalDependency
        // must be in the external-dependencies namespace.
        var packageDependencies = xmlDocument.Descendants()
            .Where(e => e.Name.LocalName == "PackageDependency" || e.Name == win32dependencies + "ExternalDependency")
            .Select(e =>
            {
                var depType = e.Name.LocalName == "PackageDependency"
                    ? DependencyType.PackageDependency
                    : DependencyType.ExternalDependency;
                // A missing Name or Publisher becomes an empty string, and a missing Optional
                // attribute means false.
                var name = (string?)e.Attribute("Name")
                               ?? string.Empty;
                var minVersionString = (string?)e.Attribute("MinVersion");
                // A missing or unparsable MinVersion becomes 0.0, which any installed copy of a
                // compatible architecture satisfies.
                var minVersion = Version.TryParse(minVersionString, out var parsedVersion)
                    ? parsedVersion
                    : new Version();

                return new AppxManifestDependency(
                    depType,
                    name,
                    (string?)e.Attribute("Publisher") ?? string.Empty,
                    (bool?)e.Attribute("Optional") ?? false,
                    minVersion
                );
            })
            .ToList();

        return packageDependencies;
    }
}
