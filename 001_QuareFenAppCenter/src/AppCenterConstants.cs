namespace QuareFen.AppCenter
{
    internal class AppCenterConstants
    {
        public const string MainWindowShownEventWaitHandleName = "AppCenterMainWindowShown";
        /// <summary>
        /// Same text as the title used by the error dialog in App.
        /// </summary>
        public const string MainWindowTitle = "ElranexInstaller";
    }
}
