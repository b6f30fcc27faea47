/*
 * Looks up the error info for one installation error type.
 */
namespace QuareFen.AppCenter;

public interface IInstallationErrorInfoProvider
{
    InstallationErrorInfo GetInstallationErrorInfo(InstallationErrorType installationErrorType);
}
