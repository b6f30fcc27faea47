/*
 * Protocol name strings per product. Several products have both a current name and one marked
 * Legacy, and some also have separate notifier and service host names. Every value is lowercase,
 * uses only letters, dots and hyphens, and starts with a letter, which fits URI scheme syntax.
 */
namespace QuareFen.Constants
{
    public class ProtocolsConstants
    {
        /// <summary>
        /// The PDF side has two legacy names here, plus the current ElranexPdfProtocolName and the
        /// separate PdfProtocolName below.
        /// </summary>
        public const string PdfExtraCloudProtocolNameLegacy = "pdfextraprotocol";
        public const string PdfExtraProtocolNameLegacy = "com.quarefen.pdfextrauwp";
        public const string ElranexPdfProtocolName = "mobipdf-protocol";

        public const string ApplicationLauncherProtocolName = "officesuiteprotocol";
        public const string ElranexOfficeLauncherProtocolName = "mobiofficeprotocol";

        public const string DocumentsProtocolNameLegacy = "officesuitedocumentsprotocol";
        public const string ElranexDocsProtocolName = "mobidocs-protocol";

        public const string PdfProtocolName = "officesuitepdfprotocol";

        public const string SlidesProtocolNameLegacy = "officesuiteslidesrotocol";
        public const string ElranexSlidesProtocolName = "mobislides-protocol";

        public const string SheetsProtocolNameLegacy = "officesuitesheetsrotocol";
        public const string ElranexSheetsProtocolName = "mobisheets-protocol";

        public const string MailProtocolName = "mobimail-protocol";
        public const string MailProtocolNameLegacy = "officesuitemailprotocol";

        public const string ElranexDriveProtocol = "mobidrive-protocol";

        public const string ElranexAppCenterProtocolName = "quarefen-appcenter-protocol";

        public const string OfficeSuiteNotifierProtocol = "mobioffice-notifier-protocol";

        public const string PdfExtraNotifierProtocol = "mobipdf-notifier-protocol";

        /// <summary>
        /// Four service host names follow, one each for ElranexOffice, ElranexDrive, ElranexPDF and
        /// AppCenter; ServiceHostConstants defines initialization events for only the first three.
        /// </summary>
        public const string ElranexOfficeServiceHostProtocol = "mobioffice-servicehost-protocol";

        public const string ElranexDriveServiceHostProtocol = "mobidrive-servicehost-protocol";

        public const string ElranexPDFServiceHostProtocol = "mobipdf-servicehost-protocol";

        public const string AppCenterServiceHostProtocol = "appcenter-servicehost-protocol";
    }
}
