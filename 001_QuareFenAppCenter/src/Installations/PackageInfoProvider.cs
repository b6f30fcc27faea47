/*
 * Holds one package identity per product for the chosen publisher. Each identity is built once in
 * the constructor and exposed through a read-only property. The protected constructor means only
 * the subclasses create it. AppCenterPackage is not used by the source list.
 */
namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// Package identities for every product; subclasses differ only in publisher id. The ElranexOffice
    /// modules are OptionalPackage and share the bundle's app name. PDF and Drive are standalone
    /// packages.
    /// </summary>
    internal class PackageInfoProvider : IPackageInfoProvider
    {
        /// <summary>
        /// The publisher id goes unchanged into every one of the eight identities.
        /// </summary>
        protected PackageInfoProvider(string publisherId)
        {
            // The only Bundle entry. GetAlternativePackageId returns its family for each of the
            // four module ids.
            this.ElranexOfficePackage = new PackageInfo("QuareFen.ElranexOffice", "com.quarefen.windows.appx.mobioffice", publisherId, PackageType.Bundle);
            // Module family names extend the bundle's family with a suffix. Type OptionalPackage
            // makes the builder group these under the bundle.
            this.ElranexDocsPackage = new PackageInfo("QuareFen.ElranexOffice.ElranexDocs", "com.quarefen.windows.appx.mobioffice", publisherId, PackageType.OptionalPackage);
            this.ElranexSheetsPackage = new PackageInfo("QuareFen.ElranexOffice.ElranexSheets", "com.quarefen.windows.appx.mobioffice", publisherId, PackageType.OptionalPackage);
            this.ElranexSlidesPackage = new PackageInfo("QuareFen.ElranexOffice.ElranexSlides", "com.quarefen.windows.appx.mobioffice", publisherId, PackageType.OptionalPackage);
            // Type Package means the builder emits PDF as a separate piece even when it is
            // attached to the bundle as the reader child.
            this.ElranexPdfPackage = new PackageInfo("QuareFen.ElranexPdf", "com.quarefen.windows.appx.mobipdf", publisherId, PackageType.Package);
            this.AppCenterPackage = new PackageInfo("QuareFen.ElranexInstaller", "com.quarefen.windows.appx.appcenter", publisherId, PackageType.Package);
            this.ElranexMailPackage = new PackageInfo("QuareFen.ElranexOffice.ElranexMail", "com.quarefen.windows.appx.mobioffice", publisherId, PackageType.OptionalPackage);
            // The Drive family name is QuareFen.ElranexDriveSync, not ElranexDrive. Equality and
            // lookups use this family name.
            this.ElranexDrivePackage = new PackageInfo("QuareFen.ElranexDriveSync", "com.quarefen.windows.appx.mobidrive", publisherId, PackageType.Package);
        }

        public PackageInfo ElranexOfficePackage { get; }

        public PackageInfo ElranexDocsPackage { get; }

        public PackageInfo ElranexSheetsPackage { get; }

        public PackageInfo ElranexSlidesPackage { get; }

        public PackageInfo ElranexPdfPackage { get; }

        public PackageInfo AppCenterPackage { get; }

        public PackageInfo ElranexMailPackage { get; }

        public PackageInfo ElranexDrivePackage { get; }
    }
}
