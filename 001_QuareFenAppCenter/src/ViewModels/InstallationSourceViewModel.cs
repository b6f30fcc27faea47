/*
 * Installation source view model for a single source. It adds nothing to the shared base except
 * its completion handling, which refreshes only its own installed state after an install. Unlike
 * the group variant, it does not refresh children listed in the snapshot; any children it has
 * update only through their own package-watcher handlers.
 */
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Packages;
using System;

namespace QuareFen.AppCenter.ViewModels
{
    public class InstallationSourceViewModel : InstallationSourceViewModelBase
    {
        public InstallationSourceViewModel(ILogger logger, 
            InstallationSource installationSource, 
            InstallationSourceViewModelBase parent, 
            Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase> installationSourceViewModelFactory, 
            IInstallationsManager installationsManager, 
            IDispatcher dispatcher,
            IExecutableRunner executableRunner,
            IPrioritizedInstallationsProvider prioritizedInstallationsProvider,
            ILocalizationService localizationService,
            IAnalyticsService analyticsService,
            IPackageWatcher packageWatcher,
            IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider) : 
            base(logger, installationSource, parent, installationSourceViewModelFactory, installationsManager, 
                dispatcher, executableRunner, prioritizedInstallationsProvider, localizationService, analyticsService, packageWatcher, installationSourceUiDescriptorProvider)
        {
        }

        public override void UpdateOnInstallationCompleted(InstallationSourceSnapshot installationSourceSnapshot, InstallationResultStatus status)
        {
            // Completed or Cancelled re-reads the installed version; any other status leaves
            // IsInstalled as it was.
            UpdateOnSourceOperationFinished(InstallationOperation.Install, status);
        }
    }
}
