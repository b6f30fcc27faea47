namespace QuareFen.AppCenter
{
    /// <summary>
    /// The kinds of failed install the error screen explains. In QuareFen.AppCenter, the one
    /// namespace all its users (the error type and error info providers, the error text converter,
    /// the main view model) see without a using.
    /// </summary>
    public enum InstallationErrorType
    {
        None,
        Unknown,
        InstallOpenPackageFailed,
        InstallFailed,
        InstallRegistrationFailure,
        InstallResolveDependencyFailed,
        ErrorCode0x8013153B,
        InstallPolicyFailure,
        InstallWrongProcessorArchitecture,
        InstallOutOfDiskSpace,
        DeploymentBlockedByProfilePolicy,
        InstallFirewallServiceNotRunning,
        CannotDownloadPackagesDirectly,
    }
}
