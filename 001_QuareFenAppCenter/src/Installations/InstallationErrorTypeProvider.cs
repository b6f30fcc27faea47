/*
 * Maps installation results to error categories, producing one entry per result with Error status,
 * in input order, and skipping the rest. A COM exception is classified by its HRESULT through a
 * fixed table. Any other error, or an HRESULT missing from the table, falls back to a side-loading
 * policy check. That check yields InstallPolicyFailure when side-loading is disabled and Unknown
 * otherwise.
 */
namespace QuareFen.AppCenter.Installations
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal class InstallationErrorTypeProvider : IInstallationErrorTypeProvider
    {
        private readonly ISideLoadingPolicyChecker sideLoadingPolicyChecker;

        public InstallationErrorTypeProvider(ISideLoadingPolicyChecker sideLoadingPolicyChecker)
        {
            this.sideLoadingPolicyChecker = sideLoadingPolicyChecker;
        }

        public IReadOnlyList<InstallationErrorType> GetErrorTypes(IReadOnlyList<InstallationResult> installationResults)
        {
            var errorTypes = new List<InstallationErrorType>();

            // The output can be shorter than the input, so its indexes do not line up with
            // installationResults.
            foreach (var installationResult in installationResults)
            {
                if (installationResult.Result == InstallationResultStatus.Error)
                {
                    // HResult is a signed int; the unchecked cast reinterprets its bits as uint so
                    // the hex constants above 0x7FFFFFFF can match, e.g. -2147009296 becomes
                    // 0x80073CF0. A null Error fails the type test and takes the fallback.
                    var errorType = installationResult.Error is COMException comException ?
                        unchecked((uint)comException.HResult) switch
                        {
                            0x80073CF0 => InstallationErrorType.InstallOpenPackageFailed,
                            0x80073CF9 => InstallationErrorType.InstallFailed,
                            0x80073CF6 => InstallationErrorType.InstallRegistrationFailure,
                            0x80073CF3 => InstallationErrorType.InstallResolveDependencyFailed,
                            0x8013153B => InstallationErrorType.ErrorCode0x8013153B,
                            0x80073CFF => InstallationErrorType.InstallPolicyFailure,
                            0x80073D10 => InstallationErrorType.InstallWrongProcessorArchitecture,
                            0x80073CF4 => InstallationErrorType.InstallOutOfDiskSpace,
                            0x80073D23 => InstallationErrorType.DeploymentBlockedByProfilePolicy,
                            0x80073D0A => InstallationErrorType.InstallFirewallServiceNotRunning,
                            0x80D03002 => InstallationErrorType.CannotDownloadPackagesDirectly,
                            _ => this.GetErrorTypeIfPossibleOrDefault(),
                        } :
                        this.GetErrorTypeIfPossibleOrDefault();
                    errorTypes.Add(errorType);
                }
            }

            return errorTypes;
        }

        /// <summary>
        /// This runs once for every error the table leaves unclassified, so one GetErrorTypes call
        /// can query the side-loading checker several times.
        /// </summary>
        private InstallationErrorType GetErrorTypeIfPossibleOrDefault()
        {
            var result = InstallationErrorType.Unknown;

            var sideLoadingChecked = this.sideLoadingPolicyChecker.CheckSideLoading();

            if (sideLoadingChecked == SideLoadingCheckResult.SideLoadingDisabled)
            {
                result = InstallationErrorType.InstallPolicyFailure;
            }

            return result;
        }
    }
}
