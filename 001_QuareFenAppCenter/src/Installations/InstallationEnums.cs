namespace QuareFen.AppCenter.Installations
{
    public enum InstallationResultStatus
    {
        None,
        Completed,
        Error,
        Cancelled,
    }

    public enum InstallationOperation
    {
        Install,
        Uninstall,
    }

    public enum InstallationProgressState
    {
        None,
        Queued,
        Preparing,
        Processing,
        Downloading,
    }

    public enum SideLoadingCheckResult
    {
        Unknown,
        SideLoadingEnabled,
        SideLoadingDisabled,
    }

    /// <summary>
    /// AutoInstall installs the auto sources without asking; MultiInstall offers the auto sources
    /// still missing; SingleInstall lets the user pick.
    /// </summary>
    public enum InstallMode
    {
        AutoInstall,
        MultiInstall,
        SingleInstall,
    }
}
