/*
 * Immutable carrier of progress for one installation source: the source, a percentage and a
 * progress state, all set once in the constructor.
 */
namespace QuareFen.AppCenter.Installations
{
    internal class InstallationSourceProgressChangedEventArgs
    {
        public InstallationSourceProgressChangedEventArgs(
            InstallationSource installationSource,
            uint percentage,
            InstallationProgressState installationProgressState)
        {
            this.InstallationSource = installationSource;
            this.Percentage = percentage;
            this.InstallationProgressState = installationProgressState;
        }

        public InstallationSource InstallationSource { get; }

        /// <summary>
        /// Unsigned, so never negative. The constructor does not check an upper bound.
        /// </summary>
        public uint Percentage { get; }

        public InstallationProgressState InstallationProgressState { get; }
    }
}
