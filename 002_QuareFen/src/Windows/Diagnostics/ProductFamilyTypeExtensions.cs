/*
 * Maps a ProductFamilyType to its name by indexing a five-entry table with the enum's integer
 * value; values outside 0 to 4 throw IndexOutOfRangeException.
 */
namespace QuareFen.Windows.Diagnostics
{
    public static class ProductFamilyTypeExtensions
    {
        public static string GetName(this ProductFamilyType productFamilyType)
        {
            return productFamilyString[(int)productFamilyType];
        }

        private static string[] productFamilyString = new string[]
        {
            "None",
            "ElranexOffice",
            "ElranexPDF",
            "ElranexDrive",
            "AppCenter"
        };
    }
}
