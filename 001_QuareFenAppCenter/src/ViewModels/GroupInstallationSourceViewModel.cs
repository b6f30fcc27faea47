/*
 * Installation source view model for a source with child sources. When an install finishes, it
 * refreshes its own installed state and then that of each child whose source was part of the
 * finished snapshot. Construction passes every dependency unchanged to the shared base, which
 * builds the child view models through the factory.
 */
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Packages;
using System;
using System.Linq;

namespace QuareFen.AppCenter.ViewModels
{
    public class GroupInstallationSourceViewModel : InstallationSourceViewModelBase
    {
        public GroupInstallationSourceViewModel(ILogger logger, 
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
            // The same status rules apply here as for each child: only a Completed or Cancelled
            // status re-reads the installed version.
            UpdateOnSourceOperationFinished(InstallationOperation.Install, status);

            // Children are matched by whether their InstallationSource is in the snapshot's
            // Children. With children A, B and C and a snapshot holding A and C, only A and C are
            // refreshed, and B keeps its previous state.
            var childrenToRun = Children.Where(x => installationSourceSnapshot.Children.Contains(x.InstallationSource)).ToList();

            foreach (var childViewModel in childrenToRun)
            {
                childViewModel.UpdateOnSourceOperationFinished(InstallationOperation.Install, status);
            }
        }
    }
}
