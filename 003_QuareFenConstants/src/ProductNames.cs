/*
 * Product name strings. ElranexPdf holds "ElranexPDF" with a capital PDF, and ElranexPdfReader
 * adds a space before "Reader".
 */
namespace QuareFen.Constants
{
    public class ProductNames
    {
        public const string ElranexOffice = "ElranexOffice";
        public const string ElranexPdf = "ElranexPDF";
        public const string ElranexDrive = "ElranexDrive";
        public const string AppCenter = "AppCenter";
        public const string ElranexMail = "ElranexMail";
        public const string ElranexPdfReader = "ElranexPDF Reader";
    }
}
