/*
 * Registry key names and subkey paths for products, grouped into records that join each product's
 * name with its path. Side-loaded paths sit under Software\QuarefenSideLoading, with office
 * component apps one level deeper under ElranexOffice, while the bootstrapper path sits under
 * Software\QuareFen. Each pair's name equals the last segment of its path; for example,
 * ElranexPdfViewerPair joins "ElranexOffice PDF" with ...\ElranexOffice\ElranexOffice PDF.
 */
namespace QuareFen.Constants
{
    /// <summary>
    /// RegistryPath holds a backslash-separated subkey path that starts at Software, with no hive
    /// prefix.
    /// </summary>
    public record ProductRegistryPair(
        string ProductName,
        string RegistryPath);

    public class WindowsRegistryConstants
    {
        public static string Software = "Software";

        /// <summary>
        /// The side-loaded key name is spelled QuarefenSideLoading with a lowercase f, the same
        /// spelling the paths below use. The unpackaged name, QuareFen, is the parent of the
        /// bootstrapper path.
        /// </summary>
        public const string QuareFenRegistryKeyNameUnpackaged = "QuareFen";
        public const string QuareFenRegistryKeyNameMicrosoftStore = "QuareFenMicrosoftStore";
        public const string QuareFenRegistryKeyNameSideLoaded = "QuarefenSideLoading";

        private const string AppCenterRegistryKeyName = "AppCenter";
        private const string ElranexOfficeRegistryKeyName = "ElranexOffice";
        private const string ElranexPdfRegistryKeyName = "ElranexPDF";
        private const string ElranexDriveRegistryKeyName = "ElranexDrive";

        /// <summary>
        /// A single name with no backslash, unlike the path constants below;
        /// InstallationDataRegistryKey at the end is the same kind.
        /// </summary>
        public const string UpdateChannelKeyName = "UpdateChannel";

        public const string AppCenterBootstrapperRegistryPath = @"Software\QuareFen\Bootstrapper";
        private const string AppCenterRegistryPath = @"Software\QuarefenSideLoading\AppCenter";

        private const string ElranexOfficeRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice";
        private const string ElranexDocsRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice\ElranexDocs";
        private const string ElranexSheetsRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice\ElranexSheets";
        private const string ElranexSlidesRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice\ElranexSlides";
        private const string ElranexMailRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice\ElranexMail";
        private const string ElranexPdfViewerRegistryPath = @"Software\QuarefenSideLoading\ElranexOffice\ElranexOffice PDF";

        public const string ElranexPdfRegistryPath = @"Software\QuarefenSideLoading\ElranexPDF";

        public const string ElranexDriveRegistryPath = @"Software\QuarefenSideLoading\ElranexDrive";

        /// <summary>
        /// The pairs read only const fields, so their declaration order does not matter. The
        /// component pairs pass literal names equal to ModuleNames values.
        /// </summary>
        public static readonly ProductRegistryPair AppCenterPair = new(AppCenterRegistryKeyName, AppCenterRegistryPath);
        public static readonly ProductRegistryPair ElranexOfficePair = new(ElranexOfficeRegistryKeyName, ElranexOfficeRegistryPath);
        public static readonly ProductRegistryPair ElranexDocsPair = new("ElranexDocs", ElranexDocsRegistryPath);
        public static readonly ProductRegistryPair ElranexSheetsPair = new("ElranexSheets", ElranexSheetsRegistryPath);
        public static readonly ProductRegistryPair ElranexSlidesPair = new("ElranexSlides", ElranexSlidesRegistryPath);
        public static readonly ProductRegistryPair ElranexMailPair = new("ElranexMail", ElranexMailRegistryPath);
        public static readonly ProductRegistryPair ElranexPdfViewerPair = new("ElranexOffice PDF", ElranexPdfViewerRegistryPath);
        public static readonly ProductRegistryPair ElranexPdfPair = new(ElranexPdfRegistryKeyName, ElranexPdfRegistryPath);
        public static readonly ProductRegistryPair ElranexDrivePair = new(ElranexDriveRegistryKeyName, ElranexDriveRegistryPath);

        public const string InstallationDataRegistryKey = "InstallationData";
    }
}
