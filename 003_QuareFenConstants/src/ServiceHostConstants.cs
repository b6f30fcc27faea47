/*
 * Names of event wait handles that signal a service host has initialized, one each for Office,
 * Drive and PDF. Processes in the same session that open the same name share one event.
 */
namespace QuareFen.Constants
{
    public class ServiceHostConstants
    {
        public const string ElranexOfficeServiceHostInitializedEventWaitHandleName = "ElranexOfficeServiceHostInitialized";

        public const string ElranexDriveServiceHostInitializedEventWaitHandleName = "ElranexDriveServiceHostInitialized";

        public const string ElranexPdfServiceHostInitializedEventWaitHandleName = "ElranexPdfServiceHostInitialized";
    }
}
