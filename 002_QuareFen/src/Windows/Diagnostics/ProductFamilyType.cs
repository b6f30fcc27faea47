namespace QuareFen.Windows.Diagnostics
{
    /// <summary>
    /// Value i is named by entry i of ProductFamilyTypeExtensions' name list.
    /// </summary>
    public enum ProductFamilyType
    {
        None,
        ElranexOffice,
        ElranexPDF,
        ElranexDrive,
        AppCenter,
    }
}
