/*
 * Maps an installation error type to the error name, localized text and help link shown for it.
 * The help-center link is built from the current user flow, which selects the product query value,
 * and the same link is attached to every mapped error. Text is localized on each call, not cached.
 */
using QuareFen.AppCenter.Localization;

namespace QuareFen.AppCenter;

internal class InstallationErrorInfoProvider(
    ILocalizationService localizationService,
    IUserFlowProvider userFlowProvider)
    : IInstallationErrorInfoProvider
{
    public InstallationErrorInfo GetInstallationErrorInfo(InstallationErrorType installationErrorType)
    {
        // Built before the switch, so an unsupported user flow throws even for error types that
        // would map to null.
        string helpCenterHyperlink = BuildHelpCenterHyperlink();

        // The first argument is a symbolic error name or, for two types, a hex code string; five
        // types share the generic unknown-Windows-error text. Unmapped types return null, so
        // callers must check for it.
        return installationErrorType switch
        {
            InstallationErrorType.InstallOpenPackageFailed => new InstallationErrorInfo("ERROR_INSTALL_OPEN_PACKAGE_FAILED", localizationService.Localize(@"ErrorWindow_UnknownWindowsError"), helpCenterHyperlink),
            InstallationErrorType.InstallFailed => new InstallationErrorInfo("ERROR_INSTALL_FAILED", localizationService.Localize("ErrorWindow_UnknownWindowsError"), helpCenterHyperlink),
            InstallationErrorType.InstallRegistrationFailure => new InstallationErrorInfo("ERROR_INSTALL_REGISTRATION_FAILURE", localizationService.Localize("ErrorWindow_UnknownWindowsError"), helpCenterHyperlink),
            InstallationErrorType.InstallResolveDependencyFailed => new InstallationErrorInfo("ERROR_INSTALL_RESOLVE_DEPENDENCY_FAILED", localizationService.Localize("ErrorWindow_UnknownWindowsError"), helpCenterHyperlink),
            InstallationErrorType.ErrorCode0x8013153B => new InstallationErrorInfo("0x8013153B", localizationService.Localize("ErrorWindow_UnknownWindowsError"), helpCenterHyperlink),
            InstallationErrorType.InstallPolicyFailure => new InstallationErrorInfo("ERROR_INSTALL_POLICY_FAILURE", localizationService.Localize("ErrorWindow_InstallationOfNonMicrosoftAppsBlocked"), helpCenterHyperlink),
            InstallationErrorType.InstallWrongProcessorArchitecture => new InstallationErrorInfo("ERROR_INSTALL_WRONG_PROCESSOR_ARCHITECTURE", localizationService.Localize("ErrorWindow_InstallationRequires64BitSystem"), helpCenterHyperlink),
            InstallationErrorType.InstallOutOfDiskSpace => new InstallationErrorInfo("ERROR_INSTALL_OUT_OF_DISK_SPACE", localizationService.Localize("ErrorWindow_InsufficientDiskSpace"), helpCenterHyperlink),
            InstallationErrorType.DeploymentBlockedByProfilePolicy => new InstallationErrorInfo("ERROR_DEPLOYMENT_BLOCKED_BY_PROFILE_POLICY", localizationService.Localize("ErrorWindow_MsixAppsCannotBeInstalledOnNonPersistentProfiles"), helpCenterHyperlink),
            InstallationErrorType.InstallFirewallServiceNotRunning => new InstallationErrorInfo("ERROR_INSTALL_FIREWALL_SERVICE_NOT_RUNNING", localizationService.Localize("ErrorWindow_FirewallMustBeEnabled"), helpCenterHyperlink),
            InstallationErrorType.CannotDownloadPackagesDirectly => new InstallationErrorInfo("0x80D03002", localizationService.Localize("ErrorWindow_DirectPackageDownloadFailed"), helpCenterHyperlink),
            _ => null
        };
    }

    private string BuildHelpCenterHyperlink()
    {
        // Read on every call, so a change in user flow shows up in the next error info.
        UserFlow userFlow = userFlowProvider.GetUserFlow();

        // Example: UserFlow.ElranexPDF yields product "mobipdf" in the link's query; any flow
        // other than the three listed throws NotSupportedException.
        string product = userFlow switch
        {
            UserFlow.ElranexOffice => "mobioffice",
            UserFlow.ElranexPDF => "mobipdf",
            UserFlow.ElranexDrive => "mobidrive",
            _ => throw new System.NotSupportedException($"UserFlow '{userFlow}' is not supported.")
        };

        // Only the product query parameter varies; the article path and platform parameter are
        // fixed.
        string helpCenterHyperlink = $"https://support.quarefen.example/hc/articles/24994358001821-Troubleshoot-Common-Installation-Errors?platform=windows&product={product}";
        return helpCenterHyperlink;
    }
}
