/*
 * Flattens snapshots into the ordered list of sources handed to the package installer. A bundle's
 * optional children are grouped into one copy of the bundle carrying all of them. Each Package
 * child becomes its own childless source, and a plain Package snapshot passes through without
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareFen.AppCenter.Installations
{
    internal class InstallationSourcesBuilder : IInstallationSourcesBuilder
    {
        /// <summary>
        /// Results are concatenated in snapshot order, and an empty input gives an empty list.
        /// </summary>
        public IReadOnlyList<InstallationSource> Build(IReadOnlyList<InstallationSourceSnapshot> installationSourceSnapshots)
        {
            var sources = new List<InstallationSource>();
            foreach (InstallationSourceSnapshot installationSourceSnapshot in installationSourceSnapshots)
            {
                IReadOnlyList<InstallationSource> sublist = this.BuildInternal(installationSourceSnapshot);
                sources.AddRange(sublist);
            }

            return sources;
        }

        private IReadOnlyList<InstallationSource> BuildInternal(InstallationSourceSnapshot installationSourceSnapshot)
        {
            var sources = new List<InstallationSource>();

            if (installationSourceSnapshot.PackageInfo.PackageType == PackageType.Bundle)
            {
                bool isBundleInstalled = false;

                // Child order decides output order. For example, children [Docs optional, Pdf
                // package, Sheets optional] give [bundle with Docs and Sheets, Pdf]. The bundle
                // takes the place of the first optional child.
                foreach (var child in installationSourceSnapshot.Children)
                {
                    if (child.PackageInfo.PackageType == PackageType.OptionalPackage)
                    {
                        // The flag keeps the bundle to a single entry. The Where gathers every
                        // optional child at once, so later optional children add nothing.
                        if (!isBundleInstalled)
                        {
                            var source = new InstallationSourceSnapshot(
                                installationSourceSnapshot,
                                installationSourceSnapshot.Children.Where(x => x.PackageInfo.PackageType == PackageType.OptionalPackage).ToList());

                            sources.Add(source);
                            isBundleInstalled = true;
                        }
                    }
                    else if (child.PackageInfo.PackageType == PackageType.Package)
                    {
                        var source = new InstallationSourceSnapshot(child, Array.Empty<InstallationSource>());

                        sources.Add(source);
                    }
                }

                // A bundle with no optional children is still emitted, childless, so the bundle
                // package itself is installed.
                if (!isBundleInstalled)
                {
                    var source = new InstallationSourceSnapshot(installationSourceSnapshot, Array.Empty<InstallationSource>());

                    sources.Add(source);
                    isBundleInstalled = true;
                }
            }
            else if (installationSourceSnapshot.PackageInfo.PackageType == PackageType.Package)
            {
                var source = new InstallationSourceSnapshot(installationSourceSnapshot, Array.Empty<InstallationSource>());

                sources.Add(source);
            }

            // Snapshots of any other type, such as a top-level OptionalPackage, yield an empty
            // list and are dropped. Bundle children of other types are skipped as well.
            return sources;
        }
    }
}
