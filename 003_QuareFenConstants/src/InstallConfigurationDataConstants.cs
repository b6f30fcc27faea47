/*
 * Defines default install selections, each made of the products to install and the optional
 * modules offered with them. The AppCenter pair offers all four office modules and each single-app
 * pair offers one. The PDF and Drive pairs offer an empty module list rather than null. All values
 * are the short lowercase const identifiers at the bottom of the class.
 */
using System.Collections.Generic;

namespace QuareFen.Constants
{
    /// <summary>
    /// Stores references to the two sequences it is given and does not copy them.
    /// </summary>
    public record DefaultProductModulesPair(IEnumerable<string> Products, IEnumerable<string> OptionalModules);

    public static class InstallConfigurationDataConstants
    {
        /// <summary>
        /// Must stay above AppCenterDefaultProductModulesPair, because static readonly fields
        /// initialize in textual order and moving it below would pass null as that pair's modules.
        /// The const values it reads are fixed at compile time, so their later position in the
        /// class causes no problem.
        /// </summary>
        private static readonly string[] AllModules =
        {
            InstallConfigurationDataConstants.Documents,
            InstallConfigurationDataConstants.Sheets,
            InstallConfigurationDataConstants.Slides,
            InstallConfigurationDataConstants.Mail
        };

        /// <summary>
        /// Passes the AllModules array instance itself, so the pair and the private field refer to
        /// one shared array.
        /// </summary>
        public static readonly DefaultProductModulesPair AppCenterDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexOffice
        ], AllModules);

        public static readonly DefaultProductModulesPair ElranexDocsDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexOffice,
        ],
        [
            InstallConfigurationDataConstants.Documents
        ]);

        public static readonly DefaultProductModulesPair ElranexSheetsDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexOffice,
        ],
        [
            InstallConfigurationDataConstants.Sheets
        ]);

        public static readonly DefaultProductModulesPair ElranexSlidesDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexOffice,
        ],
        [
            InstallConfigurationDataConstants.Slides
        ]);

        public static readonly DefaultProductModulesPair ElranexMailDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexOffice,
        ],
        [
            InstallConfigurationDataConstants.Mail
        ]);

        public static readonly DefaultProductModulesPair ElranexPdfDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexPdf,
        ], []);

        public static readonly DefaultProductModulesPair ElranexDriveDefaultProductModulesPair = new(
        [
            InstallConfigurationDataConstants.ElranexDrive,
        ], []);

        public const string ElranexOffice = "mobioffice";
        public const string Documents = "documents";
        public const string Sheets = "sheets";
        public const string Slides = "slides";
        public const string Mail = "mail";
        public const string ElranexPdf = "mobipdf";
        public const string ElranexDrive = "mobidrive";
    }
}
