/*
 * Package identity names for side-loaded packages, with no publisher suffix. Both family name
 * classes repeat these exact strings with a suffix added, so a change here needs the same change
 * there. Component apps nest under QuareFen.ElranexOffice, and Drive and AppCenter use
 * ElranexDriveSync and ElranexInstaller.
 */
namespace QuareFen.Constants
{
    public class SideLoadingPackageIdentityNameConstants
    {
        public const string ElranexOffice = "QuareFen.ElranexOffice";

        public const string ElranexSheets = "QuareFen.ElranexOffice.ElranexSheets";

        public const string ElranexDocs = "QuareFen.ElranexOffice.ElranexDocs";

        public const string ElranexSlides = "QuareFen.ElranexOffice.ElranexSlides";

        public const string ElranexMail = "QuareFen.ElranexOffice.ElranexMail";

        public const string ElranexPDF = "QuareFen.ElranexPdf";

        public const string PdfViewer = "QuareFen.ElranexOffice.PdfViewer";

        public const string ElranexDrive = "QuareFen.ElranexDriveSync";

        public const string AppCenter = "QuareFen.ElranexInstaller";
    }
}
