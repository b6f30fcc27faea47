/*
 * Package family names for side-loaded packages, each built at compile time from a
 * SideLoadingPackageIdentityNameConstants value plus a fixed publisher suffix. For example,
 * QuareFen.ElranexPdf becomes "QuareFen.ElranexPdf_bvgb55c3tfatp".
 */
namespace QuareFen.Constants
{
    public class SideLoadingPackageFamilyNameConstants
    {
        /// <summary>
        /// The suffix already includes the leading underscore that separates name from publisher ID
        /// in a package family name. Because of this, concatenation adds no separator.
        /// </summary>
        private const string ProdCertificateFamilyNameHash = "_bvgb55c3tfatp";

        public const string ElranexOffice = "QuareFen.ElranexOffice" + ProdCertificateFamilyNameHash;

        public const string ElranexSheets = "QuareFen.ElranexOffice.ElranexSheets" + ProdCertificateFamilyNameHash;

        public const string ElranexDocs = "QuareFen.ElranexOffice.ElranexDocs" + ProdCertificateFamilyNameHash;

        public const string ElranexSlides = "QuareFen.ElranexOffice.ElranexSlides" + ProdCertificateFamilyNameHash;

        public const string ElranexMail = "QuareFen.ElranexOffice.ElranexMail" + ProdCertificateFamilyNameHash;

        public const string ElranexPDF = "QuareFen.ElranexPdf" + ProdCertificateFamilyNameHash;

        public const string PdfViewer = "QuareFen.ElranexOffice.PdfViewer" + ProdCertificateFamilyNameHash;

        public const string ElranexDrive = "QuareFen.ElranexDriveSync" + ProdCertificateFamilyNameHash;

        public const string AppCenter = "QuareFen.ElranexInstaller" + ProdCertificateFamilyNameHash;
    }
}
