/*
 * Immutable event data that names the package being updated, with its progress percentage and
 * installation state, all fixed when the object is built.
 */
namespace QuareFen.AppCenter.Installations
{
    public class UpdateProgressChangedEventArgs
    {
        public PackageInfo PackageInfo { get; }

        /// <summary>
        /// Stored exactly as passed; the constructor does not limit it to the range 0 to 100.
        /// </summary>
        public uint Percentage { get; }

        public InstallationProgressState InstallationProgressState { get; }

        public UpdateProgressChangedEventArgs(PackageInfo packageInfo, uint percentage, InstallationProgressState installationProgressState)
        {
            this.PackageInfo = packageInfo;
            this.Percentage = percentage;
            this.InstallationProgressState = installationProgressState;
        }
    }
}
