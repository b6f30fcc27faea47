/*
 * Shared view model for one node in a tree of installation sources. It builds its child nodes
 * through a factory, tracks whether its package is installed, and exposes open, install, cancel
 * and install-or-open commands. Installed state comes from the installations manager and is
 * re-read after a run finishes, or when the package watcher reports a package of the same family
 * installed or uninstalled. A run goes through RunInstallOrUninstallAsync: it pauses package
 * events for the subtree, marks either this node or a subset of its children as busy, and installs
 * the snapshot with a cancellable token. Afterwards it clears the flags, starts service hosts and
 * resumes events.
 */
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Helpers;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Packages;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace QuareFen.AppCenter.ViewModels
{
    public abstract class InstallationSourceViewModelBase : 
        BindableBase, 
        IInstallationSourceInfo
    {
        private readonly ILogger logger;
        private readonly InstallationSourceViewModelBase parent;
        private readonly Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase> installationSourceViewModelFactory;
        private readonly IInstallationsManager installationsManager;
        private readonly IDispatcher dispatcher;
        private readonly IExecutableRunner executableRunner;
        private readonly ILocalizationService localizationService;
        private readonly IAnalyticsService analyticsService;
        private readonly IPackageWatcher packageWatcher;
        private readonly IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider;
        /// <summary>
        /// Null until the first run starts on this node or on its parent.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private bool canCancel;
        /// <summary>
        /// Cached logo resource, filled on the first read of Logo.
        /// </summary>
        private object logo;
        private bool isInstalled;
        private bool isInstallInProgress;

        public ObservableCollection<InstallationSourceViewModelBase> Children { get; } =
            new ObservableCollection<InstallationSourceViewModelBase>();

        /// <summary>
        /// Builds the whole subtree. Each entry in installationSource.Children becomes a view model
        /// created by the factory, with this node as its parent.
        /// </summary>
        public InstallationSourceViewModelBase(ILogger logger,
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
            IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider)
        {
            this.logger = logger;
            this.parent = parent;
            this.installationSourceViewModelFactory = installationSourceViewModelFactory;
            this.installationsManager = installationsManager;
            this.dispatcher = dispatcher;
            this.executableRunner = executableRunner;
            this.localizationService = localizationService;
            this.analyticsService = analyticsService;
            this.packageWatcher = packageWatcher;
            this.installationSourceUiDescriptorProvider = installationSourceUiDescriptorProvider;

            // Subscribed here, then removed and re-added only in pairs by
            // Stop/StartListeningForPackageEvents, so each node holds one handler per event
            // between runs.
            packageWatcher.PackageInstalled += PackageWatcher_PackageInstalled;
            packageWatcher.PackageUninstalled += PackageWatcher_PackageUninstalled;

            InstallationSource = installationSource;

            var installationSourceUiDescriptor = installationSourceUiDescriptorProvider.GetUiGescriptor(installationSource);

            if (installationSourceUiDescriptor != null)
            {
                LogoFileName = installationSourceUiDescriptor.LogoFileName;
            }

            // Runs before Children is filled, so the provider sees this node with no children yet.
            IsPrioritized = prioritizedInstallationsProvider.IsPrioritized(this);
            // Installed means the manager returns any version for the package; a null version
            // means not installed.
            IsInstalled = installationsManager.GetInstalledPackageVersion(InstallationSource.PackageInfo) != null;
            
            foreach (var childInstallationSource in installationSource.Children)
            {
                // The factory picks the concrete type. Because this node is passed as parent, the
                // child hooks its Parent_PropertyChanged onto it.
                var childInstallationSourceViewModel = installationSourceViewModelFactory.Invoke(childInstallationSource, this);

                // Lets this node re-raise HasInstalledChildren and CanInstall whenever a child's
                // IsInstalled changes.
                childInstallationSourceViewModel.PropertyChanged += Child_PropertyChanged;

                Children.Add(childInstallationSourceViewModel);
            }

            // Each CanExecute delegate is re-queried only when RaiseCanExecuteChanged is called,
            // which the state setters and update methods below do.
            OpenCommand = new DelegateCommand(OpenCommandExecuted, OpenCommandCanExecute);
            CancelCommand = new DelegateCommand(CancelCommandExecuted, CancelCommandCanExecute);
            InstallCommand = new DelegateCommand(InstallCommandExecuted, InstallCommandCanExecute);
            InstallOrOpenCommand = new DelegateCommand(InstallOrOpenCommandExecuted);

            // A root has no parent; IsMain and IsOptional are derived from this same null check.
            if (parent is not null)
            {
                parent.PropertyChanged += Parent_PropertyChanged;
            }
        }

        public DelegateCommand OpenCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand InstallCommand { get; }

        public DelegateCommand InstallOrOpenCommand { get; }

        /// <summary>
        /// Raised by InstallCommand. This class starts no install on its own; that is left to
        /// whoever handles the event.
        /// </summary>
        public event EventHandler InstallExecuted;

        /// <summary>
        /// Needs both a non-empty ProtocolName and an installed package. For example, an installed
        /// package with an empty ProtocolName gives false.
        /// </summary>
        public bool CanOpen
        {
            get
            {
                var hasProtocolName = HasProtocolName();

                return hasProtocolName && IsInstalled;
            }
        }

        private bool OpenCommandCanExecute()
        {
            return CanOpen;
        }

        /// <summary>
        /// Fire-and-forget through Forget with the logger, so the command returns before the launch
        /// completes.
        /// </summary>
        private void OpenCommandExecuted() => OpenCommandExecutedAsync().Forget(logger);

        private async Task OpenCommandExecutedAsync()
        {
            if (HasProtocolName())
            {
                // The protocol name is handed to the executable runner as the launch target.
                var success = await executableRunner.LaunchAsync(InstallationSource.ProtocolName);

                if (success)
                {
                    // Sent only when the launch reports success.
                    analyticsService.SendInstallerAppLaunchAnalytic(InstallationSource, false);
                }
            }
        }

        /// <summary>
        /// Called on whichever nodes a run marks as busy: either this node or the selected
        /// children.
        /// </summary>
        private void OnBeforeInstallStart()
        {
            IsInstallInProgress = true;

            RaisePropertyChanged(nameof(CanInstall));
            InstallCommand?.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CanOpen));
            OpenCommand?.RaiseCanExecuteChanged();
            
            CanCancel = true;
        }

        private void OnAfterInstallFinish(InstallationResultStatus installationResultStatus)
        {
            IsInstallInProgress = false;

            RaisePropertyChanged(nameof(CanInstall));
            InstallCommand?.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CanOpen));
            OpenCommand?.RaiseCanExecuteChanged();
            
            CanCancel = false;
        }

        /// <summary>
        /// Derived types decide which nodes re-read their installed state for a finished snapshot
        /// and status.
        /// </summary>
        public abstract void UpdateOnInstallationCompleted(InstallationSourceSnapshot installationSourceSnapshot, InstallationResultStatus status);

        /// <summary>
        /// Hands the whole snapshot to installationsManager.Install. An exception from Install
        /// becomes an Error result instead of propagating to the caller.
        /// </summary>
        public async Task<InstallationResult> RunInstallOrUninstallAsync(InstallationSourceSnapshot installationSourceSnapshot)
        {
            InstallationResult installationResult = null;
            // An empty list means this node itself is marked busy. Otherwise only the listed
            // children are marked, and this node's own flags stay untouched.
            var childViewModelsToRun = GetChildModelsToRun(installationSourceSnapshot);

            try
            {
                // Package events are paused for this node and its whole subtree, so watcher
                // reports during the run are not handled by them. The finally block resumes them.
                StopListeningForPackageEvents();

                if (childViewModelsToRun.Count == 0)
                {
                    OnBeforeInstallStart();
                }
                else
                {
                    foreach (var sourceInstallationSourceViewModel in childViewModelsToRun)
                    {
                        sourceInstallationSourceViewModel.OnBeforeInstallStart();
                    }
                }

                // A new token source per run, shared with the children that run; CancelCommand
                // cancels whichever one is current.
                cancellationTokenSource = new CancellationTokenSource();
                foreach (var sourceInstallationSourceViewModel in childViewModelsToRun)
                {
                    sourceInstallationSourceViewModel.cancellationTokenSource = cancellationTokenSource;
                }
                installationResult = await installationsManager.Install(installationSourceSnapshot, cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                logger.LogError($"InstallationSourceViewModelBase: Installation failed with error {ex}");

                // This result records Install as the operation whatever the snapshot asked for.
                installationResult = new(installationSourceSnapshot, InstallationOperation.Install, InstallationResultStatus.Error, ex);
            }
            finally
            {
                cancellationTokenSource?.Dispose();

                // Uses the same split as at the start, so the flags set by OnBeforeInstallStart
                // are cleared on exactly the same nodes.
                if (childViewModelsToRun.Count == 0)
                {
                    OnAfterInstallFinish(installationResult.Result);
                    // A service host starts only for a Completed result; see
                    // StartServiceHostIfNeededAsync.
                    await StartServiceHostIfNeededAsync(installationResult.Result);
                }
                else
                {
                    foreach (var sourceInstallationSourceViewModel in childViewModelsToRun)
                    {
                        sourceInstallationSourceViewModel.OnAfterInstallFinish(installationResult.Result);
                        await sourceInstallationSourceViewModel.StartServiceHostIfNeededAsync(installationResult.Result);
                    }
                }

                // Resubscribes the same subtree that was unsubscribed before the run.
                StartListeningForPackageEvents();
            }

            return installationResult;
        }

        private void StartListeningForPackageEvents()
        {
            packageWatcher.PackageInstalled += PackageWatcher_PackageInstalled;
            packageWatcher.PackageUninstalled += PackageWatcher_PackageUninstalled;

            foreach (var childViewModel in Children)
            {
                childViewModel.StartListeningForPackageEvents();
            }
        }

        private void StopListeningForPackageEvents()
        {
            packageWatcher.PackageInstalled -= PackageWatcher_PackageInstalled;
            packageWatcher.PackageUninstalled -= PackageWatcher_PackageUninstalled;

            foreach (var childViewModel in Children)
            {
                childViewModel.StopListeningForPackageEvents();
            }
        }

        /// <summary>
        /// Returns an empty list when there are no children or every child is in the snapshot;
        /// otherwise returns the children that are. With children A, B and C: a snapshot holding
        /// all three gives an empty list (the parent runs as a whole), one holding A and C gives
        /// [A, C], and one holding none of them also gives an empty list.
        /// </summary>
        private IReadOnlyList<InstallationSourceViewModelBase> GetChildModelsToRun(InstallationSourceSnapshot installationSourceSnapshot)
        {
            var childViewModelsToRun = new List<InstallationSourceViewModelBase>();

            if (Children.Count > 0 && !Children.All(c => installationSourceSnapshot.Children.Contains(c.InstallationSource)))
            {
                childViewModelsToRun = Children.Where(c => installationSourceSnapshot.Children.Contains(c.InstallationSource)).ToList();
            }

            return childViewModelsToRun;
        }

        /// <summary>
        /// Changing it refreshes CancelCommand. It is set true when a run starts on a node, and
        /// false when the run ends or is cancelled.
        /// </summary>
        public bool CanCancel
        {
            get => canCancel;
            set
            {
                if (SetProperty(ref canCancel, value))
                {
                    CancelCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        private bool CancelCommandCanExecute()
        {
            return CanCancel;
        }

        private void CancelCommandExecuted()
        {
            try
            {
                // Cancels the current run's token. An exception from Cancel is logged rather than
                // thrown, and in that case CanCancel keeps its value.
                cancellationTokenSource?.Cancel();
                CanCancel = false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex);
            }
        }

        /// <summary>
        /// Depends only on IsInstalled. The in-progress setters announce a change to it but don't
        /// alter its value.
        /// </summary>
        public bool CanInstall
        {
            get
            {
                return !IsInstalled;
            }
        }

        private bool InstallCommandCanExecute()
        {
            return CanInstall;
        }

        private void InstallCommandExecuted()
        {
            InstallExecuted?.Invoke(this, EventArgs.Empty);
        }

        private void InstallOrOpenCommandExecuted()
        {
            // Install wins when the package is not installed. If it is installed, Open runs only
            // when there is a protocol name; otherwise nothing happens.
            if (InstallCommand.CanExecute())
            {
                InstallCommand.Execute();
            }
            else if(OpenCommand.CanExecute())
            {
                OpenCommand.Execute();
            }
        }

        private async Task StartServiceHostIfNeededAsync(InstallationResultStatus status)
        {
            // Only a Completed result for a Bundle or Package source starts a host. Any other
            // status or package type returns at once, and its children are not visited.
            if (status == InstallationResultStatus.Completed &&
                (InstallationSource.PackageInfo.PackageType == PackageType.Bundle ||
                InstallationSource.PackageInfo.PackageType == PackageType.Package))
            {
                try
                {
                    if (!string.IsNullOrEmpty(InstallationSource.ServiceHostInitializedEventWaitHandleName))
                    {
                        // The named event is created unsignaled and manual-reset before the
                        // launch, so a signal set by the host before the wait begins is still
                        // seen.
                        using var eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, InstallationSource.ServiceHostInitializedEventWaitHandleName);
                        await executableRunner.LaunchAsync(InstallationSource.ServiceHostProtocolName);
                        // Waits at most one second, blocking the current thread. The wait's
                        // outcome is ignored and the method goes on.
                        eventWaitHandle.WaitOne(TimeSpan.FromSeconds(1));
                    }
                    else
                    {
                        await executableRunner.LaunchAsync(InstallationSource.ServiceHostProtocolName);
                    }
                }
                catch (Exception ex)
                {
                    // A failed launch is only logged; the children still get their turn below.
                    logger.LogError(ex);
                }

                // The recursion covers the subtree under a completed node, with each child
                // checking its own package type.
                foreach (var childViewModel in Children)
                {
                    await childViewModel.StartServiceHostIfNeededAsync(status);
                }
            }
        }

        public InstallationSource InstallationSource { get; }

        public string LogoFileName { get; }

        public object Logo
        {
            get
            {
                if (logo is null)
                {
                    // Looked up once by LogoFileName in the application's resources and cached. A
                    // lookup that yields null leaves logo null, so the lookup repeats on the next
                    // read.
                    logo = Application.Current.Resources[LogoFileName];
                }

                return logo;
            }
        }

        public bool IsInstalled
        {
            get => isInstalled;
            private set => SetProperty(ref isInstalled, value);
        }

        /// <summary>
        /// False when there are no children; otherwise true if any direct child is installed.
        /// </summary>
        public bool HasInstalledChildren => Children.Count > 0 ? Children.Any(x => x.IsInstalled) : default;

        public bool IsPrioritized { get; }

        private bool isExpanded = true;

        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        public bool IsMain => parent is null;

        public bool IsOptional => parent is not null;

        private void UpdateInstallationSourceVersion()
        {
            // Re-reads the installed version, then announces CanInstall and CanOpen, which depend
            // on it but have no setters of their own.
            IsInstalled = installationsManager.GetInstalledPackageVersion(InstallationSource.PackageInfo) != null;
            RaisePropertyChanged(nameof(CanInstall));
            InstallCommand?.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CanOpen));
            OpenCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A Completed install or uninstall refreshes, and so does a Cancelled run. Completed with
        /// any other operation throws NotImplementedException, and any other status changes
        /// nothing.
        /// </summary>
        public void UpdateOnSourceOperationFinished(InstallationOperation operation, InstallationResultStatus status)
        {
            if (status == InstallationResultStatus.Completed)
            {
                if (operation == InstallationOperation.Install)
                {
                    UpdateInstallationSourceVersion();
                }
                else if (operation == InstallationOperation.Uninstall)
                {
                    UpdateInstallationSourceVersion();
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            else if (status == InstallationResultStatus.Cancelled)
            {
                UpdateInstallationSourceVersion();
            }
        }

        public IInstallationSourceInfo ParentInfo => parent;

        public InstallationSourceViewModelBase ParentViewModel => parent;

        /// <summary>
        /// Explicit interface member that copies Children into a new list on each read.
        /// </summary>
        IReadOnlyList<IInstallationSourceInfo> IInstallationSourceInfo.Children => Children.Cast<IInstallationSourceInfo>().ToList();

        /// <summary>
        /// Announced on this node by each child's IsInstallInProgress setter.
        /// </summary>
        public bool ChildInstallInProgress => Children.Any(x => x.IsInstallInProgress);

        private void PackageWatcher_PackageUninstalled(object sender, InstallPackageStateEventArgs e)
        {
            // Matches on package family name only, so a package event for that family triggers a
            // refresh whatever its version.
            if (InstallationSource.PackageInfo.FamilyName == e.Package.Id.FamilyName)
            {
                // The refresh is queued on the dispatcher so bound properties change on its
                // thread, and errors are logged inside the queued action.
                dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        UpdateInstallationSourceVersion();
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(nameof(PackageWatcher_PackageUninstalled), ex);
                    }
                });
            }
        }

        private void PackageWatcher_PackageInstalled(object sender, InstallPackageStateEventArgs e)
        {
            if (InstallationSource.PackageInfo.FamilyName == e.Package.Id.FamilyName)
            {
                // Same handling as for uninstall: family-name match, dispatcher, logged errors.
                dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        UpdateInstallationSourceVersion();
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(nameof(PackageWatcher_PackageInstalled), ex);
                    }
                });
            }
        }

        public bool IsInstallInProgress 
        { 
            get => isInstallInProgress; 
            set
            {
                // Notifies only on a real change: first the parent's ChildInstallInProgress, then
                // CanInstall and CanOpen along with their commands.
                if (SetProperty(ref isInstallInProgress, value))
                {
                    parent?.RaisePropertyChanged(nameof(ChildInstallInProgress));
                    RaisePropertyChanged(nameof(CanInstall));
                    InstallCommand?.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(CanOpen));
                    OpenCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Subscribed in the constructor for every non-root node; no property change is handled
        /// here.
        /// </summary>
        private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private bool HasProtocolName()
        {
            return !string.IsNullOrEmpty(InstallationSource.ProtocolName);
        }

        private void Child_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to a child's IsInstalled matters; other child properties are ignored.
            if (e.PropertyName == nameof(IsInstalled))
            {
                RaisePropertyChanged(nameof(HasInstalledChildren));
                RaisePropertyChanged(nameof(CanInstall));
                InstallCommand?.RaiseCanExecuteChanged();
            }
        }
    }
}
