/*
 * Declares the installer's analytics events, one method per point of the run: bootstrapper start
 * and success, main launch and start, another running instance, selection cancel, and the cancel,
 * success and error of the main run, plus each product, module or app launch.
 * GetProductsAndOptionalModules turns installation sources into the product and optional module
 * lists that the main start and success events take as parameters.
 */
using System.Collections.Generic;
using QuareFen.AppCenter.Installations;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// The installer's analytics events.
    /// </summary>
    public interface IAnalyticsService
    {
        void SendInstallerBootstrapperStartAnalytic();

        void SendInstallerBootstrapperSuccessAnalytic();

        void SendInstallerMainLaunchAnalytic();

        void SendAnotherInstanceRunningAnalytic();

        (IReadOnlyList<string> products, IReadOnlyList<string> optionalModules) GetProductsAndOptionalModules(IEnumerable<InstallationSource> installationSources);

        void SendInstallerMainStartAnalytic(IReadOnlyList<InstallationSource> installationSources, IReadOnlyList<string> products, IReadOnlyList<string> optionalModules, bool isAutoLaunch);

        void SendInstallerMainSelectionCancelAnalytic();

        void SendInstallerMainCancelAnalytic(long executionTimeInMs, bool isAppExit);

        void SendInstallerMainSuccessAnalytic(IReadOnlyList<InstallationSource> installationSources, IReadOnlyList<string> products, IReadOnlyList<string> optionalModules, long executionTimeInMs);

        void SendInstallerMainErrorAnalytic(long executionTimeInMs, int errorCode, string errorMessage);

        /// <summary>
        /// Per-source success events carry the source, the duration in milliseconds and the
        /// installed app version as text.
        /// </summary>
        void SendProductInstallSuccessAnalytic(InstallationSource installationSource, long executionTimeInMs, string appVersion);

        void SendModuleInstallSuccessAnalytic(InstallationSource installationSource, long executionTimeInMs, string appVersion);

        void SendInstallSuccessElranexOfficeAnalyticIfNeeded(InstallationSource installationSource);

        void SendInstallSuccessAnalyticIfNeeded(InstallationSource installationSource);

        void SendInstallerAppLaunchAnalytic(InstallationSource installationSource, bool isAutoLaunch);
    }
}
