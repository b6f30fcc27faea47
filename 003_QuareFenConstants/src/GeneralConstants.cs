/*
 * Holds a fixed pipe name for shutting down the collaboration service and a command-line flag for
 * child-process runs.
 */
namespace QuareFen.Constants
{
    public class GeneralConstants
    {
        public const string CollaborationServiceShutdownPipe = "F2E9A90F-0071-4D43-B5AB-4D0EFEC55CA8";
        public const string RunAsChildProcessParameter = "/runAsChild";
    }
}
