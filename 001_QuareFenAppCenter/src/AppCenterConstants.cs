/*
 * Shared string constants for the main window's title and the name of its shown-event wait handle.
 */
namespace QuareFen.AppCenter
{
    internal class AppCenterConstants
    {
        public const string MainWindowShownEventWaitHandleName = "AppCenterMainWindowShown";
        public const string MainWindowTitle = "ElranexInstaller";
    }
}
