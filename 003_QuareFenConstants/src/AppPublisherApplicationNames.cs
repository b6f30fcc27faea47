/*
 * Reverse-domain application identifiers for four apps, each formed from com.quarefen.windows.appx
 * plus a short lowercase app suffix.
 */
namespace QuareFen.Constants
{
    public class AppPublisherApplicationNames
    {
        public const string ElranexOffice = "com.quarefen.windows.appx.mobioffice";
        public const string ElranexPDF = "com.quarefen.windows.appx.mobipdf";
        public const string ElranexDrive = "com.quarefen.windows.appx.mobidrive";
        public const string AppCenter = "com.quarefen.windows.appx.appcenter";
    }
}
