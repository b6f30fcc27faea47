namespace QuareFen.AppCenter;

/// <summary>
/// The product the installer was started for; it picks the window's background, logos and help
/// links.
/// </summary>
public enum UserFlow
{
    ElranexOffice,
    ElranexPDF,
    ElranexDrive,
}
