/*
 * Reports installer lifecycle and per-product events to an analytics client. Each event is built
 * from the current configuration's tracking id and launch type, plus product and module names
 * taken either from lazily loaded install configuration data or from lists the caller passes in.
 * Each send method reads the configuration, creates the event through an AppCenterEvents factory
 * and hands it to SendAnalytic; any exception inside its try block is logged, not rethrown.
 * GetProductsAndOptionalModules builds name lists in the shape the main start and success methods
 * take. Two success events are guarded by lock-protected flags, so each instance sends them at
 * most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using LaunchType = QuareFen.AppCenter.Analytics.AppCenterEvents.LaunchType;
using CancelType = QuareFen.AppCenter.Analytics.AppCenterEvents.CancelType;

using AppLaunchType = QuareFen.AppCenter.Analytics.AppCenterEvents.AppLaunchType;

using SuccessProductType = QuareFen.AppCenter.Analytics.AppCenterEvents.InstallSuccess.ProductType;

namespace QuareFen.AppCenter.Analytics
{
    internal class AnalyticsService : IAnalyticsService
    {
        private readonly ILogger logger;
        private readonly IAnalyticsClient analyticsClient;
        private readonly QuareFen.AppCenter.Configuration.IConfigurationProvider configurationProvider;

        /// <summary>
        /// Install configuration data is fetched from the provider on first use and shared by all
        /// later sends. Value is read inside each try block, so a provider failure is logged rather
        /// than thrown to the caller.
        /// </summary>
        private readonly Lazy<InstallConfigurationData> installConfigurationDataLazy;

        /// <summary>
        /// Each once-only event has its own lock object and sent flag. The ElranexOffice event and
        /// the overall InstallSuccess event are therefore guarded independently, and sending one
        /// does not block the other.
        /// </summary>
        private object installSuccessElranexOfficeAnalyticSyncRoot = new object();
        private object installSuccessAnalyticSyncRoot = new object();

        /// <summary>
        /// These flags are set only after SendAnalytic returns without throwing. A failed send
        /// leaves the flag false, so a later call for a matching source tries again.
        /// </summary>
        private bool installSuccessElranexOfficeAnalyticSent;
        private bool installSuccessAnalyticSent;
        
        /// <summary>
        /// Only stores dependencies. No configuration or install data is read until the first send.
        /// </summary>
        public AnalyticsService(
            ILogger logger,
            IAnalyticsClient analyticsClient,
            QuareFen.AppCenter.Configuration.IConfigurationProvider configurationProvider,
            IInstallConfigurationDataProvider installConfigurationDataProvider)
        {
            this.logger = logger;
            this.analyticsClient = analyticsClient;
            this.configurationProvider = configurationProvider;

            this.installConfigurationDataLazy = new Lazy<InstallConfigurationData>(installConfigurationDataProvider.GetInstallConfigurationData);
        }
        
        public void SendInstallerBootstrapperStartAnalytic()
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                // Products and optional modules come from install configuration data here, not
                // from a user selection as in SendInstallerMainStartAnalytic.
                var analytic = AppCenterEvents.InstallerBootstrapperStart.Create(
                    this.installConfigurationDataLazy.Value.Products, 
                    this.installConfigurationDataLazy.Value.OptionalModules, 
                    configuration.LaunchType,
                    configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendInstallerBootstrapperSuccessAnalytic()
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                var analytic = AppCenterEvents.InstallerBootstrapperSuccess.Create(configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);

            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendInstallerMainLaunchAnalytic()
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                // Passing false as the first argument marks a normal launch.
                // SendAnotherInstanceRunningAnalytic builds the same event type with true and
                // otherwise identical data.
                var analytic = AppCenterEvents.InstallerMainLaunch.Create(
                    false, 
                    this.installConfigurationDataLazy.Value.Products, 
                    this.installConfigurationDataLazy.Value.OptionalModules, 
                    configuration.LaunchType,
                    configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendAnotherInstanceRunningAnalytic()
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                var analytic = AppCenterEvents.InstallerMainLaunch.Create(
                    true, 
                    this.installConfigurationDataLazy.Value.Products, 
                    this.installConfigurationDataLazy.Value.OptionalModules, 
                    configuration.LaunchType,
                    configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        /// <summary>
        /// Flattens the sources one level deep. Each source's name goes to products, and its direct
        /// children's names go to optional modules. Deeper descendants are not visited, duplicates
        /// are kept, and both lists follow source order. Example: P with children M1 and M2,
        /// followed by Q with none, gives products [P, Q] and modules [M1, M2]. There is no try
        /// block here, so exceptions reach the caller.
        /// </summary>
        public (IReadOnlyList<string> products, IReadOnlyList<string> optionalModules) GetProductsAndOptionalModules(
            IEnumerable<InstallationSource> installationSources)
        {
            var products = new List<string>();
            var optionalModules = new List<string>();

            foreach (var installationSource in installationSources)
            {
                if (installationSource.Children.Count > 0)
                {
                    var childrenInstallConfigurationDataNames = installationSource
                        .Children.Select(x => x.InstallConfigurationDataName);
                    optionalModules.AddRange(childrenInstallConfigurationDataNames);
                }
                products.Add(installationSource.InstallConfigurationDataName);
            }

            return (products, optionalModules);
        }

        /// <summary>
        /// Sends InstallerMainStart event, but only if there are products selected.
        /// </summary>
        public void SendInstallerMainStartAnalytic(
            IReadOnlyList<InstallationSource> installationSources, 
            IReadOnlyList<string> products,
            IReadOnlyList<string> optionalModules, 
            bool isAutoLaunch)
        {
            // The source list only decides whether to send. The event carries the products and
            // optionalModules lists exactly as passed, and they are not checked against the
            // sources. An empty source list sends nothing.
            if (installationSources.Count > 0)
            {
                try
                {
                    var configuration = configurationProvider.GetConfiguration();
                    // An automatic launch reports the configured launch type. A manual start
                    // always reports LaunchType.User, whatever the configuration says.
                    var launchType = isAutoLaunch ? configuration.LaunchType : LaunchType.User;
                    var analytic = AppCenterEvents.InstallerMainStart.Create(
                        products, optionalModules, launchType, configuration.TrackingId);
                    analyticsClient.SendAnalytic(analytic);
                }
                catch (Exception e)
                {
                    logger.LogError(e);
                }
            }
        }

        public void SendInstallerMainSelectionCancelAnalytic()
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                var analytic = AppCenterEvents.InstallerMainSelectionCancel.Create(configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendInstallerMainCancelAnalytic(long executionTimeInMs, bool isAppExit)
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                // Closing the application reports ExitInstaller. Any other cancel reports
                // ReturnToSelection.
                var cancelType = isAppExit ? CancelType.ExitInstaller : CancelType.ReturnToSelection;
                var analytic = AppCenterEvents.InstallerMainCancel.Create(
                    executionTimeInMs, cancelType, configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendInstallerMainSuccessAnalytic(
            IReadOnlyList<InstallationSource> installationSources,
            IReadOnlyList<string> products,
            IReadOnlyList<string> optionalModules, 
            long executionTimeInMs)
        {
            // Uses the same gate as the start event. With no sources nothing is sent, so a run
            // with an empty selection reports neither start nor success.
            if (installationSources.Count > 0)
            {
                try
                {
                    var configuration = configurationProvider.GetConfiguration();
                    var analytic = AppCenterEvents.InstallerMainSuccess.Create(
                        executionTimeInMs, products, optionalModules, configuration.TrackingId);
                    analyticsClient.SendAnalytic(analytic);
                }
                catch (Exception e)
                {
                    logger.LogError(e);
                }
            }
        }

        /// <summary>
        /// The execution time, error code and error message are forwarded to the event factory as
        /// given; this method does no checks on them.
        /// </summary>
        public void SendInstallerMainErrorAnalytic(long executionTimeInMs, int errorCode, string errorMessage)
        {
            try
            {
                var configuration = configurationProvider.GetConfiguration();
                var analytic = AppCenterEvents.InstallerMainError.Create(
                    executionTimeInMs, errorCode, errorMessage, configuration.TrackingId);
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendProductInstallSuccessAnalytic(
            InstallationSource installationSource, 
            long executionTimeInMs,
            string appVersion)
        {
            // A null source returns at once, without logging or sending.
            if (installationSource is null)
                return;

            try
            {
                var configuration = configurationProvider.GetConfiguration();

                AppCenterEvents.MultiStreamAnalyticEvent analytic;
                // The switch compares strings ordinally and case-sensitively. The ElranexOffice
                // product id here sends InstallSuccessElranexOfficeMain, which is a different
                // event from the once-only InstallSuccessElranexOffice sent by
                // SendInstallSuccessElranexOfficeAnalyticIfNeeded.
                switch (installationSource.PackageInfo.Id)
                {
                    case "QuareFen.ElranexOffice":
                        analytic = AppCenterEvents.InstallSuccessElranexOfficeMain.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexPdf":
                        analytic = AppCenterEvents.InstallSuccessElranexPdf.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexDriveSync":
                        analytic = AppCenterEvents.InstallSuccessElranexDrive.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    default:
                        // This throw is caught by the catch below, so an unsupported id is only
                        // logged and no event is sent. The message shows the configuration data
                        // name rather than the package id.
                        throw new NotSupportedException($"InstallationSource PackageName '{installationSource.InstallConfigurationDataName}' is not yet supported.");
                }

                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendModuleInstallSuccessAnalytic(
            InstallationSource installationSource, 
            long executionTimeInMs,
            string appVersion)
        {
            if (installationSource is null)
                return;

            try
            {
                var configuration = configurationProvider.GetConfiguration();
                AppCenterEvents.MultiStreamAnalyticEvent analytic;
                // QuareFen.ElranexPdf appears both here and in the product switch with the same
                // event. A source passed through both methods sends InstallSuccessElranexPdf twice.
                switch (installationSource.PackageInfo.Id)
                {
                    // Only module ids with the ElranexOffice prefix and the ElranexPdf id have
                    // cases. ElranexDriveSync and the ElranexOffice product itself fall to the
                    // default and are logged as not supported.
                    case "QuareFen.ElranexOffice.ElranexDocs":
                        analytic = AppCenterEvents.InstallSuccessElranexDocs.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexOffice.ElranexSheets":
                        analytic = AppCenterEvents.InstallSuccessElranexSheets.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexOffice.ElranexSlides":
                        analytic = AppCenterEvents.InstallSuccessElranexSlides.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexOffice.ElranexMail":
                        analytic = AppCenterEvents.InstallSuccessElranexMail.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    case "QuareFen.ElranexPdf":
                        analytic = AppCenterEvents.InstallSuccessElranexPdf.Create(executionTimeInMs, configuration.TrackingId, appVersion);
                        break;
                    default:
                        throw new NotSupportedException($"InstallationSource PackageName '{installationSource.InstallConfigurationDataName}' is not yet supported.");
                }
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        /// <summary>
        /// string.Equals(string) is an ordinal, case-sensitive comparison. Module ids such as
        /// QuareFen.ElranexOffice.ElranexDocs do not match the product id.
        /// </summary>
        private bool IsElranexOfficeInstallComplete(InstallationSource installationSource)
        {
            return installationSource.PackageInfo.Id.Equals("QuareFen.ElranexOffice");
        }
        
        private bool IsProductInstallComplete(InstallationSource installationSource)
        {
            // Matches exactly the three ids that GetProductType maps, so a source that passes this
            // check never reaches GetProductType's default branch through
            // SendInstallSuccessAnalyticIfNeeded.
            return IsElranexOfficeInstallComplete(installationSource) ||
                   installationSource.PackageInfo.Id.Equals("QuareFen.ElranexPdf") ||
                   installationSource.PackageInfo.Id.Equals("QuareFen.ElranexDriveSync");
        }

        /// <summary>
        /// Sends InstallSuccessElranexOffice once per instance, and only for the ElranexOffice product id
        /// itself.
        /// </summary>
        public void SendInstallSuccessElranexOfficeAnalyticIfNeeded(InstallationSource installationSource)
        {
            // The cheap checks come first. Null sources and ids other than the ElranexOffice
            // product return before the flag or lock is touched, so module completions never
            // contend for the lock.
            if (installationSource is null)
                return;

            if (!IsElranexOfficeInstallComplete(installationSource))
                return;

            // Unlocked fast path: once the flag is set, later calls return without taking the
            // lock.
            if (this.installSuccessElranexOfficeAnalyticSent)
                return;

            try
            {
                lock (this.installSuccessElranexOfficeAnalyticSyncRoot)
                {
                    // Rechecked under the lock because two threads can both pass the unlocked
                    // check. Only the first to enter sends; the second sees the flag and returns.
                    if (this.installSuccessElranexOfficeAnalyticSent)
                        return;

                    var configuration = configurationProvider.GetConfiguration();
                    var analytic = AppCenterEvents.InstallSuccessElranexOffice.Create(configuration.TrackingId);
                    analyticsClient.SendAnalytic(analytic);

                    this.installSuccessElranexOfficeAnalyticSent = true;
                }
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        /// <summary>
        /// Maps a product package id to the InstallSuccess product type with an ordinal,
        /// case-sensitive match. Module ids and any other id throw NotSupportedException, and the
        /// message names the package id.
        /// </summary>
        private SuccessProductType GetProductType(InstallationSource installationSource)
        {
            switch (installationSource.PackageInfo.Id)
            {
                case "QuareFen.ElranexOffice":
                    return SuccessProductType.ElranexOffice;
                case "QuareFen.ElranexPdf":
                    return SuccessProductType.ElranexPdf;
                case "QuareFen.ElranexDriveSync":
                    return SuccessProductType.ElranexDrive;
                default:
                    throw new NotSupportedException(
                        $"InstallationSource PackageName '{installationSource.PackageInfo.Id}' is not yet supported.");
            }
        }

        /// <summary>
        /// One InstallSuccess covers all products, and the first completed product decides its
        /// type. If ElranexPdf completes before ElranexOffice, a single event with type ElranexPdf is sent
        /// and nothing is sent for ElranexOffice.
        /// </summary>
        public void SendInstallSuccessAnalyticIfNeeded(InstallationSource installationSource)
        {
            if (installationSource is null)
                return;

            // Only the three product ids count here. A module id such as the ElranexDocs one
            // returns at this point, so module completions never trigger InstallSuccess.
            if (!IsProductInstallComplete(installationSource))
                return;
            
            // Uses the same double-checked pattern as the ElranexOffice event, with its own flag
            // and lock.
            if (this.installSuccessAnalyticSent)
                return;

            try
            {
                lock (this.installSuccessAnalyticSyncRoot)
                {
                    if (this.installSuccessAnalyticSent)
                        return;

                    var configuration = configurationProvider.GetConfiguration();
                    // Computed inside the lock, so the single event's type comes from the source
                    // whose thread sends it.
                    var productType = GetProductType(installationSource);

                    var analytic = AppCenterEvents.InstallSuccess.Create(configuration.TrackingId, productType);
                    analyticsClient.SendAnalytic(analytic);

                    this.installSuccessAnalyticSent = true;
                }
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }

        public void SendInstallerAppLaunchAnalytic(InstallationSource installationSource, bool isAutoLaunch)
        {
            if (installationSource is null)
                return;

            try
            {
                var configuration = configurationProvider.GetConfiguration();
                // The launch type comes only from the flag: Auto or User. Unlike
                // SendInstallerMainStartAnalytic, the configured launch type is not used here.
                var appLaunchType = isAutoLaunch ? AppLaunchType.Auto : AppLaunchType.User;

                AnalyticEvent analytic;
                // The apps and modules that can be launched are listed here. QuareFen.ElranexOffice
                // itself has no case, so it is logged as not supported and nothing is sent.
                switch (installationSource.PackageInfo.Id)
                {
                    case "QuareFen.ElranexOffice.ElranexDocs":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexDocs.Create(appLaunchType, configuration.TrackingId);
                        break;
                    case "QuareFen.ElranexOffice.ElranexSheets":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexSheets.Create(appLaunchType, configuration.TrackingId);
                        break;
                    case "QuareFen.ElranexOffice.ElranexSlides":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexSlides.Create(appLaunchType, configuration.TrackingId);
                        break;
                    case "QuareFen.ElranexOffice.ElranexMail":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexMail.Create(appLaunchType, configuration.TrackingId);
                        break;
                    case "QuareFen.ElranexPdf":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexPdf.Create(appLaunchType, configuration.TrackingId);
                        break;
                    case "QuareFen.ElranexDriveSync":
                        analytic = AppCenterEvents.InstallerAppLaunchElranexDrive.Create(appLaunchType, configuration.TrackingId);
                        break;
                    default:
                        throw new NotSupportedException(
                            $"InstallationSource PackageName '{installationSource.InstallConfigurationDataName}' is not yet supported.");
                }
                analyticsClient.SendAnalytic(analytic);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }
        }
    }
}
