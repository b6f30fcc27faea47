/*
 * Module name strings. The PDF viewer's value, "ElranexOffice PDF", contains a space and equals
 * the last segment of its registry path.
 */
namespace QuareFen.Constants;

public class ModuleNames
{
    public const string ElranexDocs = "ElranexDocs";
    public const string ElranexSheets = "ElranexSheets";
    public const string ElranexSlides = "ElranexSlides";
    public const string ElranexMail = "ElranexMail";
    public const string ElranexPdfViewer = "ElranexOffice PDF";
}
