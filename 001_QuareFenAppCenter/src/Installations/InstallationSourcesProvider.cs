/*
 * Builds the fixed product list on the first GetSources call and returns the same cached list
 * afterwards. The install configuration data is fetched lazily, only when that list is first
 * built. The choice between the two PDF sources depends on its product list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Management.Deployment;

namespace QuareFen.AppCenter.Installations
{
    internal class InstallationSourcesProvider : IInstallationSourcesProvider
    {
        /// <summary>
        /// Both PDF sources share the same package, protocols, configuration name and wait handle
        /// name, and differ only in Name. Because equality uses the family name, they compare
        /// equal.
        /// </summary>
        private readonly InstallationSource elranexPdfSource;
        private readonly InstallationSource elranexPdfReaderSource;
        private readonly IPackageInfoProvider packageInfoProvider;
        private readonly Lazy<QuareFen.Data.InstallConfigurationData> installConfigurationDataLazy;
        /// <summary>
        /// Null until the first GetSources call. After that, every call returns this same list.
        /// </summary>
        private IReadOnlyList<InstallationSource> sources;

        public InstallationSourcesProvider(
            IPackageInfoProvider packageInfoProvider,
            QuareFen.AppCenter.Configuration.IInstallConfigurationDataProvider installConfigurationDataProvider)
        {
            this.packageInfoProvider = packageInfoProvider;
            // Lazy defers the provider call until BuildSources reads Value. With the default
            // thread-safety mode, the factory runs at most once, and a thrown exception is cached
            // and rethrown.
            this.installConfigurationDataLazy = new Lazy<QuareFen.Data.InstallConfigurationData>(installConfigurationDataProvider.GetInstallConfigurationData);
            this.elranexPdfSource = new InstallationSource(packageInfoProvider.ElranexPdfPackage, "ElranexPDF", "mobipdf-protocol", "mobipdf-servicehost-protocol", "mobipdf", "ElranexPdfServiceHostInitialized");
            this.elranexPdfReaderSource = new InstallationSource(packageInfoProvider.ElranexPdfPackage, "ElranexPDF Reader", "mobipdf-protocol", "mobipdf-servicehost-protocol", "mobipdf", "ElranexPdfServiceHostInitialized");
        }

        /// <summary>
        /// Produces ElranexOffice with its four modules, then either ElranexPDF or nothing, then
        /// ElranexDrive. The four module sources are the bundle's children.
        /// </summary>
        private IReadOnlyList<InstallationSource> BuildSources()
        {
            // The four module sources have no wait handle name and share the office service host
            // protocol.
            var sources = new List<InstallationSource>()
            {
                new InstallationSource(this.packageInfoProvider.ElranexDocsPackage, "ElranexDocs", "mobidocs-protocol", "mobioffice-servicehost-protocol", "documents", string.Empty),
                new InstallationSource(this.packageInfoProvider.ElranexSheetsPackage, "ElranexSheets", "mobisheets-protocol", "mobioffice-servicehost-protocol", "sheets", string.Empty),
                new InstallationSource(this.packageInfoProvider.ElranexSlidesPackage, "ElranexSlides", "mobislides-protocol", "mobioffice-servicehost-protocol", "slides", string.Empty),
                new InstallationSource(this.packageInfoProvider.ElranexMailPackage, "ElranexMail", "mobimail-protocol", "mobioffice-servicehost-protocol", "mail", string.Empty),
            };

            var sources2 = new List<InstallationSource>()
            {
                new InstallationSource(this.packageInfoProvider.ElranexOfficePackage, "ElranexOffice", string.Empty, "mobioffice-servicehost-protocol", "mobioffice", "ElranexOfficeServiceHostInitialized", sources),
            };

            if (this.installConfigurationDataLazy.Value.Products.Contains("mobioffice"))
            {
                // PDF file handling was moved to ElranexOffice.
                sources.Add(elranexPdfReaderSource);
            }
            else
            {
                // ElranexPDF still exists as a separate product.
                sources2.Add(elranexPdfSource);
            }

            // Add everything else
            sources2.Add(new InstallationSource(this.packageInfoProvider.ElranexDrivePackage, "ElranexDrive", "mobidrive-protocol", "mobidrive-servicehost-protocol", "mobidrive", "ElranexDriveServiceHostInitialized"));

            return sources2;
        }

        public IReadOnlyList<InstallationSource> GetSources()
        {
            if (this.sources == null)
            {
                // No locking is used. Two threads making the first call together may each build a
                // list, and either result may be kept.
                this.sources = this.BuildSources();
            }

            return this.sources;
        }
    }
}
