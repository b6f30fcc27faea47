/*
 * Mirrors SideLoadingPackageFamilyNameConstants, with the same identity names but a different
 * publisher suffix. A family name changes whenever its publisher ID changes, so these values match
 * only packages whose publisher ID is this suffix.
 */
namespace QuareFen.Constants
{
    public class SideLoadingPackageFamilyNameDevelopmentConstants
    {
        /// <summary>
        /// Includes the leading underscore; for example, ElranexDrive becomes
        /// "QuareFen.ElranexDriveSync_87zyngj3ancnj".
        /// </summary>
        private const string DevelopmentCertificateFamilyNameHash = "_87zyngj3ancnj";

        public const string ElranexOffice = "QuareFen.ElranexOffice" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexSheets = "QuareFen.ElranexOffice.ElranexSheets" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexDocs = "QuareFen.ElranexOffice.ElranexDocs" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexSlides = "QuareFen.ElranexOffice.ElranexSlides" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexPDF = "QuareFen.ElranexPdf" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexMail = "QuareFen.ElranexOffice.ElranexMail" + DevelopmentCertificateFamilyNameHash;

        public const string PdfViewer = "QuareFen.ElranexOffice.PdfViewer" + DevelopmentCertificateFamilyNameHash;

        public const string ElranexDrive = "QuareFen.ElranexDriveSync" + DevelopmentCertificateFamilyNameHash;

        public const string AppCenter = "QuareFen.ElranexInstaller" + DevelopmentCertificateFamilyNameHash;
    }
}
