/*
 * Holds "AppCenter" as the application data folder name for AppCenter.
 */
namespace QuareFen.Constants
{
    public class PathConstants2
    {
        public const string AppCenterAppDataFolderName = "AppCenter";
    }
}
