/*
 * String labels for three deployment kinds; the unpackaged kind's value is "Desktop".
 */
namespace QuareFen.Constants
{
    public class DeploymentTypes
    {
        public const string Unpackaged = "Desktop";
        public const string MicrosoftStore = "MicrosoftStore";
        public const string SideLoading = "SideLoading";
    }
}
