/*
 * Drives the installer's main window. Initialize builds one view model per installation source and
 * wraps the non-auto-install ones as optional "additional" entries. It then picks an install mode
 * and decides whether to show the finish screen. An install run goes through
 * ContinueCommandExecutedAsync, which takes snapshots of the sources, awaits one task per
 * top-level source, shows rotating images, sends analytics, records any error and then works out
 * the mode again from what is now installed. Progress, completion and package-watcher events are
 * handed to the dispatcher so they can update progress, per-source state and the error flag.
 * lastSnapshotsToInstall and previousInstallMode carry the last run forward for retry and cancel.
 */
using QuareFen.AppCenter.Installations;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Packages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using QuareFen.Telemetry;
using System.Windows.Media;
using System.Diagnostics;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Helpers;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.AppCenter.Configuration;
using Prism.Commands;
using Prism.Mvvm;

namespace QuareFen.AppCenter.ViewModels;

/// <summary>
/// The constructor only stores services and wires events and commands. Initialize must run
/// afterwards to fill the source collections and set InstallMode.
/// </summary>
internal class MainWindowViewModel : BindableBase
{
	private readonly ILogger logger;
	private readonly IInstallationsManager installationsManager;
	/// <summary>
	/// Creates a view model for a source under a parent view model. Initialize passes a null
	/// parent, which makes it top-level.
	/// </summary>
	private readonly Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase>
		installationSourceViewModelFactory;

	private readonly IDispatcher dispatcher;
	private readonly IAnalyticsService analyticsService;
	private readonly IActionQueue actionQueue;
	private readonly IPackageWatcher packageWatcher;
	private readonly ITelemetry telemetry;
	private readonly IExecutableRunner executableRunner;
	private readonly IConfigurationProvider configurationProvider;
	private readonly IAutoInstallationsProvider autoInstallationsProvider;
	private readonly IInstallationErrorTypeProvider installationErrorTypeProvider;
	private readonly IImageProvider imageProvider;
	private readonly IUserFlowProvider userFlowProvider;

	/// <summary>
	/// A new accumulator is built from each run's snapshots. It merges per-package progress into
	/// the single overall value that the progress handler shows.
	/// </summary>
	private readonly Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator>
		installationProgressAccumulatorFactory;

	private readonly Func<InstallationSourceViewModelBase, AdditionalInstallationSourceViewModel>
		additionalInstallationSourceViewModelFactory;

	/// <summary>
	/// Holds top-level view models only. Children are reached through EnumerateRecursive.
	/// </summary>
	private ObservableCollection<InstallationSourceViewModelBase> installationSources =
		new ObservableCollection<InstallationSourceViewModelBase>();

	/// <summary>
	/// The visible subset of allAdditionalInstallationSources, limited to entries whose CanInstall
	/// is true. SynchronizeAdditionalInstallationSourcesCollection keeps it in the same order as
	/// the full list.
	/// </summary>
	private ObservableCollection<AdditionalInstallationSourceViewModel> additionalInstallationSources =
		new ObservableCollection<AdditionalInstallationSourceViewModel>();

	/// <summary>
	/// Every wrapper made in Initialize, whether or not it can install now, so entries can reappear
	/// later when their CanInstall changes.
	/// </summary>
	private ObservableCollection<AdditionalInstallationSourceViewModel> allAdditionalInstallationSources =
		new ObservableCollection<AdditionalInstallationSourceViewModel>();

	/// <summary>
	/// Set when the first run starts. It decides which cancel analytic SendCancelAnalyticsIfNeeded
	/// sends.
	/// </summary>
	private bool userHasStartedAtLeastOneInstallation;
	/// <summary>
	/// Stays null until a run starts, so a cancel before then reports 0 ms.
	/// </summary>
	private Stopwatch? analyticsStopwatch;
	/// <summary>
	/// The snapshots of the latest run. The finally block clears it after a run without error and
	/// keeps it after an error, so single-install retry and cancel can reuse it.
	/// </summary>
	private IReadOnlyList<InstallationSourceSnapshot>? lastSnapshotsToInstall;
	/// <summary>
	/// The mode at the start of the last run. The finally block overwrites InstallMode, so
	/// RetryInstallations restores it from here.
	/// </summary>
	private InstallMode? previousInstallMode;
	private IInstallationProgressAccumulator? installationProgressAccumulator;
	private ImageSource? currentImageSource;
	private bool hasError;
	private InstallationErrorType errorType;
	private bool installInProgress;
	private InstallMode installMode;
	private bool isFinishScreen;

	public MainWindowViewModel(
		ILogger logger,
		IInstallationsManager installationsManager,
		Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase>
			installationSourceViewModelFactory,
		IDispatcher dispatcher,
		IAnalyticsService analyticsService,
		IActionQueue actionQueue,
		IPackageWatcher packageWatcher,
		ITelemetry telemetry,
		IExecutableRunner executableRunner,
		IConfigurationProvider configurationProvider,
		IAutoInstallationsProvider autoInstallationsProvider,
		IInstallationErrorTypeProvider installationErrorTypeProvider,
		IImageProvider imageProvider,
		IUserFlowProvider userFlowProvider,
		Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator> installationProgressAccumulatorFactory,
		Func<InstallationSourceViewModelBase, AdditionalInstallationSourceViewModel>
			additionalInstallationSourceViewModelFactory)
	{
		this.logger = logger;
		this.installationsManager = installationsManager;
		this.installationSourceViewModelFactory = installationSourceViewModelFactory;
		this.dispatcher = dispatcher;
		this.analyticsService = analyticsService;
		this.actionQueue = actionQueue;
		this.packageWatcher = packageWatcher;
		this.telemetry = telemetry;
		this.executableRunner = executableRunner;
		this.configurationProvider = configurationProvider;
		this.autoInstallationsProvider = autoInstallationsProvider;
		this.installationErrorTypeProvider = installationErrorTypeProvider;
		this.imageProvider = imageProvider;
		this.userFlowProvider = userFlowProvider;
		this.installationProgressAccumulatorFactory = installationProgressAccumulatorFactory;
		this.additionalInstallationSourceViewModelFactory = additionalInstallationSourceViewModelFactory;

		// These subscriptions are taken off while a run is in progress and put back when it ends
		// (see StartListeningForPackageEvents).
		packageWatcher.PackageInstalled += PackageWatcher_PackageInstalled;
		packageWatcher.PackageUninstalled += PackageWatcher_PackageUninstalled;

		// Both handlers hand their work to the dispatcher before touching view-model state.
		installationsManager.InstallationSourceProgressChanged += InstallationsManager_InstallationSourceProgressChanged;
		installationsManager.InstallationCompleted += InstallationsManager_InstallationCompleted;

		// CanExecute depends on InstallInProgress and on uninstalled sources, so
		// RaiseCanExecuteChanged is called wherever either of those can change.
		ContinueCommand = new DelegateCommand(ContinueCommandExecuted, ContinueCommandCanExecute);
		RetryCommand = new DelegateCommand(RetryCommandExecuted);
		ShowLogsCommand = new DelegateCommand(ShowLogsCommandExecuted);
		InstallationProgressViewModel = new InstallationProgressViewModel();
	}

	public event EventHandler? InstallationStarted;
	public event EventHandler? InstallationFinished;
	public event EventHandler<InstallationSourceProgressChangedEventArgs>? InstallationSourceProgressChanged;

	public SettingsViewModel Settings { get; } = new SettingsViewModel();

	public DelegateCommand ContinueCommand { get; }
	public DelegateCommand RetryCommand { get; }
	public DelegateCommand ShowLogsCommand { get; }

	public ObservableCollection<InstallationSourceViewModelBase> InstallationSources
	{
		get => installationSources;
		set => SetProperty(ref installationSources, value);
	}

	public ObservableCollection<AdditionalInstallationSourceViewModel> AdditionalInstallationSources
	{
		get => additionalInstallationSources;
		set => SetProperty(ref additionalInstallationSources, value);
	}

	public InstallationProgressViewModel InstallationProgressViewModel { get; }

	public void Initialize()
	{
		// Not awaited; the task is passed to Forget with the logger.
		imageProvider.DownloadImagesAsync().Forget(logger);

		UserFlow = userFlowProvider.GetUserFlow();

		foreach (var installationSource in installationsManager.GetSourcesForInstall())
		{
			// A null parent marks the view model as top-level.
			var viewModel = installationSourceViewModelFactory(installationSource, null);
			installationSources.Add(viewModel);

			// Only sources outside auto-install get an additional wrapper. Every wrapper goes into
			// the full list, but only those that can install now are shown.
			if (!autoInstallationsProvider.IsAutoInstall(viewModel))
			{
				var additionalInstallationSourceViewModel = additionalInstallationSourceViewModelFactory(viewModel);
				allAdditionalInstallationSources.Add(additionalInstallationSourceViewModel);

				if (additionalInstallationSourceViewModel.CanInstall)
				{
					AdditionalInstallationSources.Add(additionalInstallationSourceViewModel);
				}
			}
		}

		var configuration = configurationProvider.GetConfiguration();
		// Enabled auto-install in the configuration wins. Otherwise the mode is MultiInstall when
		// any auto-install source, at any depth, is not installed yet.
		if (configuration.AutoInstallEnabled)
		{
			InstallMode = InstallMode.AutoInstall;
		}
		else
		{
			InstallMode = GetIsMultiInstall() ? InstallMode.MultiInstall : InstallMode.SingleInstall;
		}

		IsFinishScreen = GetIsFinishScreen();

		// Handlers go on every view model at every depth, so a child's IsInstalled change or
		// install click also reaches this class.
		foreach (var sourceViewModel in EnumerateRecursive(InstallationSources))
		{
			sourceViewModel.PropertyChanged += InstallationSourceViewModel_PropertyChanged;
			sourceViewModel.InstallExecuted += InstallationSourceViewModel_InstallExecuted;
		}
	}

	public ImageSource? CurrentImageSource
	{
		get => currentImageSource;
		private set => SetProperty(ref currentImageSource, value);
	}

	private void StartImageLoop()
	{
		// Subscribing before starting the loop means the first ImageChanged is not missed.
		imageProvider.ImageChanged += ImageProvider_ImageChanged;
		imageProvider.StartImageLoop();
	}

	private void StopImageLoop()
	{
		// Clearing the image first hides the last picture once a run ends. Unsubscribing stops
		// further updates.
		CurrentImageSource = null;
		imageProvider.StopImageLoop();
		imageProvider.ImageChanged -= ImageProvider_ImageChanged;
	}

	public bool HasError
	{
		get => hasError;
		private set => SetProperty(ref hasError, value);
	}

	public InstallationErrorType ErrorType
	{
		get => errorType;
		private set => SetProperty(ref errorType, value);
	}

	private void ImageProvider_ImageChanged(object? sender, ImageInfo e)
	{
		dispatcher.InvokeAsync(() =>
		{
			// Runs on the dispatcher. An image that arrives after the run has ended is dropped, so
			// no image reappears on a finished screen.
			if (!this.InstallInProgress)
			{
				return;
			}

			try
			{
				this.CurrentImageSource = e.ImageSource;
			}
			catch (Exception ex)
			{
				logger.LogError(ex);
			}
		});
	}

	/// <summary>
	/// Handles an install click on a single item, skipping the mode-based selection. A main item is
	/// sent with all of its children. A child is sent as its parent with only that child. Example:
	/// parent P with children A and B, clicking B gives one snapshot of P containing only B.
	/// </summary>
	private void InstallationSourceViewModel_InstallExecuted(object? sender, EventArgs e)
	{
		IsFinishScreen = false;
		var viewModel = (InstallationSourceViewModelBase)sender!;

		if (viewModel.IsMain)
		{
			lastSnapshotsToInstall = [CreateSnapshot(viewModel, _ => true)];
		}
		else
		{
			lastSnapshotsToInstall = [CreateSnapshot(viewModel.ParentViewModel,
				source => source.InstallationSource == viewModel.InstallationSource)];
		}

		// The snapshot is stored first so cancel and single-install retry can find it.
		ContinueCommandExecutedAsync(lastSnapshotsToInstall).Forget(logger);
	}

	public void SendInstallerMainLaunchAnalytic()
	{
		try
		{
			analyticsService.SendInstallerMainLaunchAnalytic();
		}
		catch (Exception ex)
		{
			logger.LogError(ex);
		}
	}

	/// <summary>
	/// Before any run starts, the selection-cancel analytic is sent. After a run, the cancel
	/// analytic with elapsed time goes out only while actions are still running. If a run happened
	/// and nothing is running, nothing is sent.
	/// </summary>
	public void SendCancelAnalyticsIfNeeded(bool isAppExit)
	{
		try
		{
			var hasRunningActions = actionQueue.HasRunningActions();
			if (!userHasStartedAtLeastOneInstallation)
			{
				analyticsService.SendInstallerMainSelectionCancelAnalytic();
			}
			else if (hasRunningActions)
			{
				analyticsService.SendInstallerMainCancelAnalytic(analyticsStopwatch?.ElapsedMilliseconds ?? 0, isAppExit);
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex);
		}
	}

	/// <summary>
	/// Returns false when actionQueue is null.
	/// </summary>
	public bool HasRunningActions => actionQueue?.HasRunningActions() ?? false;

	/// <summary>
	/// Does nothing when no run is recorded or the last run ended without error. Otherwise it
	/// cancels only the top-level sources from that run where the source itself or one of its
	/// children is still in progress.
	/// </summary>
	public void CancelRunningInstallations()
	{
		if (lastSnapshotsToInstall == null)
		{
			return;
		}

		var viewModels = InstallationSources.Where(x =>
				lastSnapshotsToInstall.Contains(x.InstallationSource))
			.Where(x =>
				x.IsInstallInProgress || x.Children.Any(c => c.IsInstallInProgress))
			.ToList();
		foreach (var viewModel in viewModels)
		{
			viewModel.CancelCommand?.Execute();
		}
	}

	/// <summary>
	/// Restores the mode of the last run. Auto and multi modes go back through ContinueCommand,
	/// which picks sources again from the current state, so sources installed since are skipped.
	/// Single mode repeats the exact last snapshots; these remain only when the last run ended in
	/// error.
	/// </summary>
	public void RetryInstallations()
	{
		if (previousInstallMode == null)
		{
			return;
		}

		InstallMode = previousInstallMode.Value;
		if (InstallMode is InstallMode.AutoInstall or InstallMode.MultiInstall)
		{
			ContinueCommand?.Execute();
		}
		else if (InstallMode == InstallMode.SingleInstall)
		{
			if (lastSnapshotsToInstall != null)
			{
				ContinueCommandExecutedAsync(lastSnapshotsToInstall).Forget(logger);
			}
		}
	}

	private void RetryCommandExecuted()
	{
		try
		{
			RetryInstallations();
		}
		catch (Exception ex)
		{
			logger.LogError(ex);
			telemetry.SendException(ex);
		}
	}

	private void ShowLogsCommandExecuted()
	{
		try
		{
			// Opens the application logs directory by passing it as the argument to Explorer
			// through the shell.
			var settings = new GlobalSettings();
			var processStartInfo = new ProcessStartInfo
			{
				Arguments = settings.ApplicationLogsDirectory,
				FileName = "explorer.exe",
				UseShellExecute = true
			};

			Process.Start(processStartInfo);
		}
		catch (Exception ex)
		{
			logger.LogError(ex);
			telemetry.SendException(ex);
		}
	}

	private bool ContinueCommandCanExecute()
	{
		// Enabled only while no run is in progress and at least one source, at any depth, is not
		// installed.
		return !this.InstallInProgress &&
		       GetViewModelsWithChanges(installationSources).Any();
	}

	private void ContinueCommandExecuted()
	{
		InstallAsync().Forget(logger);
	}

	public bool InstallInProgress
	{
		get => installInProgress;
		set => SetProperty(ref installInProgress, value);
	}

	public InstallMode InstallMode
	{
		get => installMode;
		private set
		{
			// RaiseCanExecuteChanged fires only when the mode actually changes.
			if (SetProperty(ref installMode, value))
			{
				ContinueCommand.RaiseCanExecuteChanged();
			}
		}
	}

	public UserFlow UserFlow { get; private set; }

	public bool IsFinishScreen
	{
		get => isFinishScreen;
		private set => SetProperty(ref isFinishScreen, value);
	}

	private bool GetIsFinishScreen()
	{
		// Shows the finish screen when there is no error and every auto-install source is
		// installed. All returns true on an empty sequence, so with no auto-install sources the
		// finish screen shows unless there is an error.
		return !HasError && EnumerateRecursive(installationSources)
			.Where(autoInstallationsProvider.IsAutoInstall)
			.All(x => x.IsInstalled);
	}

	public bool HasInstalledProducts()
	{
		return EnumerateRecursive(installationSources).Any(x => x.IsInstalled);
	}

	/// <summary>
	/// Picks sources by the current InstallMode and records them as the last run before starting.
	/// </summary>
	public Task InstallAsync()
	{
		lastSnapshotsToInstall = GetSnapshotsForInstall();
		return ContinueCommandExecutedAsync(lastSnapshotsToInstall);
	}

	public InstallationSourceViewModelBase? GetInstallationSourceViewModel(string packageInfoId)
	{
		// Searches every depth, prioritized entries first, and returns the first view model with
		// that package id, or null.
		var viewModel = EnumerateRecursive(installationSources)
			.Where(x => x.InstallationSource.PackageInfo.Id == packageInfoId)
			.FirstOrDefault();

		return viewModel;
	}

	private bool GetIsMultiInstall()
	{
		// False when there are no auto-install sources or all of them are installed.
		return EnumerateRecursive(installationSources)
			.Where(autoInstallationsProvider.IsAutoInstall)
			.Any(x => !x.IsInstalled);
	}

	private bool CanInstallSource(InstallationSourceViewModelBase viewModel,
		Func<InstallationSourceViewModelBase, bool> canInstall)
	{
		// True when the source itself qualifies and is not already installing, or when any child
		// does. Example: in multi mode, an installed parent with an uninstalled auto-install child
		// passes through childCheck.
		var mainCheck = canInstall(viewModel) && !viewModel.IsInstallInProgress;
		var childCheck = viewModel.Children.Count > 0 &&
		                 viewModel.Children.Any(c => canInstall(c) && !c.IsInstallInProgress);
		return mainCheck || childCheck;
	}

	private Task<InstallationResult> CreateInstallationTask(InstallationSourceSnapshot installationSourceSnapshot)
	{
		// Snapshots are always built from top-level view models (main entries, parents of clicked
		// children, or additional wrappers made from top-level sources), so only the top level is
		// searched.
		var viewModel = InstallationSources.FirstOrDefault(x =>
			x.InstallationSource.PackageInfo.Id == installationSourceSnapshot.PackageInfo.Id);
		return viewModel!.RunInstallOrUninstallAsync(installationSourceSnapshot);
	}

	private async Task ContinueCommandExecutedAsync(IReadOnlyList<InstallationSourceSnapshot> snapshotsToInstall)
	{
		// A null or empty list returns before any state changes, so no run starts and no events
		// fire.
		if (snapshotsToInstall is not { Count: > 0 })
		{
			return;
		}

		// Package events stay off during the run, so packages installed by the run itself do not
		// trigger ResetHasError. The finally block turns them back on.
		StopListeningForPackageEvents();
		// Saved before the finally block replaces InstallMode with a mode derived from install
		// state.
		previousInstallMode = InstallMode;
		InstallInProgress = true;
		InstallationStarted?.Invoke(this, EventArgs.Empty);
		ContinueCommand.RaiseCanExecuteChanged();
		ResetHasError();
		this.InstallationProgressViewModel.Reset();
		this.InstallationProgressViewModel.ProgressState = InstallationProgressState.Queued;
		Settings.IsVisible = false;

		// Starts empty, so if an exception happens before results are collected, SetErrorIfNeeded
		// in the finally block finds no error.
		var installationResults = new List<InstallationResult>();
		try
		{
			userHasStartedAtLeastOneInstallation = true;

			// The progress handler reads this field, so it must be set before the tasks start
			// reporting.
			this.installationProgressAccumulator = installationProgressAccumulatorFactory(snapshotsToInstall);

			var installationTasks = new List<Task<InstallationResult>>();

			var (productsIds, optionalModulesIds) = analyticsService.GetProductsAndOptionalModules(snapshotsToInstall);
			analyticsService.SendInstallerMainStartAnalytic(
				snapshotsToInstall,
				productsIds,
				optionalModulesIds,
				this.InstallMode == InstallMode.AutoInstall);

			// Started after the start analytic, so durations cover only the installation tasks.
			analyticsStopwatch = Stopwatch.StartNew();

			foreach (var sourceSnapshot in snapshotsToInstall)
			{
				var installationTask = CreateInstallationTask(sourceSnapshot);
				installationTasks.Add(installationTask);
			}

			if (installationTasks.Count > 0)
			{
				StartImageLoop();
			}

			// The loop below removes tasks from installationTasks, so this copy keeps every task
			// in snapshot order for reading results.
			var installationTasksSnapshot = installationTasks.ToList();
			var hasSuccessfullyFinishedTask = false;

			while (installationTasks.Count > 0)
			{
				// Takes tasks out in the order they finish and logs each non-Completed result as
				// soon as it arrives. Result does not block here because the task has finished,
				// but a faulted task rethrows at this point and jumps straight to the finally
				// block.
				var finishedTask = await Task.WhenAny(installationTasks);
				installationTasks.Remove(finishedTask);

				var finishedTaskResult = finishedTask.Result;

				if (!hasSuccessfullyFinishedTask &&
				    finishedTaskResult.Result == InstallationResultStatus.Completed)
				{
					hasSuccessfullyFinishedTask = true;
				}
				else if (finishedTaskResult.Result != InstallationResultStatus.Completed)
				{
					logger.LogError(
						$"Installation task failed for package {finishedTaskResult.InstallationSource.PackageInfo.Id} with error {finishedTaskResult.Error}");
				}
			}

			// Results are listed in snapshot order, not in the order they finished.
			installationResults = installationTasksSnapshot.Select(x => x.Result).ToList();
			// Launching the app is not awaited, so the finally block runs without waiting for it.
			StartInstalledAppIfNeededAsync(installationResults).Forget(logger);
			SendAnalytics(installationResults, analyticsStopwatch, (productsIds, optionalModulesIds));
		}
		finally
		{
			// The error is worked out first, because it decides whether lastSnapshotsToInstall is
			// kept for retry.
			SetErrorIfNeeded(installationResults);
			if (!HasError)
			{
				lastSnapshotsToInstall = null;
			}

			InstallInProgress = false;
			ContinueCommand.RaiseCanExecuteChanged();
			StopImageLoop();
			this.InstallationProgressViewModel.Reset();

			// AutoInstall is not restored here; the mode becomes MultiInstall or SingleInstall
			// from what is now installed, and previousInstallMode keeps the old value for retry.
			var isMultiInstall = GetIsMultiInstall();
			InstallMode = isMultiInstall ? InstallMode.MultiInstall : InstallMode.SingleInstall;
			IsFinishScreen = GetIsFinishScreen();

			InstallationFinished?.Invoke(this, EventArgs.Empty);

			// Listening resumes last, after InstallationFinished has been raised.
			StartListeningForPackageEvents();
		}
	}

	private void SetErrorIfNeeded(IReadOnlyList<InstallationResult> installationResults)
	{
		// Uses the first type from the provider that is not Unknown, or Unknown if there is none.
		// Example: [Unknown, X, Y] gives X. This never clears HasError; ResetHasError at the start
		// of a run does that.
		if (installationResults.Any(x => x.Result == InstallationResultStatus.Error))
		{
			InstallationErrorType installationErrorType = InstallationErrorType.Unknown;

			var errorTypes = installationErrorTypeProvider.GetErrorTypes(installationResults);
			foreach (var errorType in errorTypes)
			{
				if (errorType != InstallationErrorType.Unknown)
				{
					installationErrorType = errorType;
					break;
				}
			}

			ErrorType = installationErrorType;
			HasError = true;
		}
	}

	private void SendAnalytics(
		IEnumerable<InstallationResult> installationResults,
		Stopwatch analyticsStopwatch,
		(IReadOnlyList<string>, IReadOnlyList<string>) productsAndOptionalModules)
	{
		// Kept lazy and enumerated twice below. Both passes filter the same results.
		var successfulInstallations = installationResults.Where(x => x.Result == InstallationResultStatus.Completed);

		// Keeps only the product ids whose InstallConfigurationDataName belongs to a completed
		// result. Example: products ["a","b"] with only "a" completed reports ["a"].
		var completedInstallationProducts = productsAndOptionalModules.Item1.ToList();
		var successfulIds = successfulInstallations.Select(x => x.InstallationSource.InstallConfigurationDataName).ToList();
		completedInstallationProducts.RemoveAll(x => !successfulIds.Contains(x));

		var completedOptionalModules = productsAndOptionalModules.Item2.ToList();
		// Optional modules are reported only when this one product id is among the completed
		// products; otherwise the list is emptied.
		if (!completedInstallationProducts.Contains("mobioffice"))
		{
			completedOptionalModules.Clear();
		}

		analyticsService.SendInstallerMainSuccessAnalytic(
			successfulInstallations.Select(x => x.InstallationSource).ToList(),
			completedInstallationProducts,
			completedOptionalModules,
			analyticsStopwatch.ElapsedMilliseconds);

		var failedInstallations = installationResults.Where(x => x.Result == InstallationResultStatus.Error).ToList();
		foreach (var resultWithError in failedInstallations)
		{
			// A result without an Error reports code 0 and a null message.
			int installationErrorCode = resultWithError?.Error?.HResult ?? 0;
			string? installationErrorMessage = resultWithError?.Error?.Message;

			analyticsService.SendInstallerMainErrorAnalytic(analyticsStopwatch.ElapsedMilliseconds,
				installationErrorCode, installationErrorMessage);
		}
	}

	private async Task StartInstalledAppIfNeededAsync(IReadOnlyList<InstallationResult> installationResults)
	{
		// Runs only when the user left the start-after-install setting on.
		if (Settings.StartAppAfterInstall)
		{
			await StartInstalledAppAsync(installationResults);
		}
	}

	private InstallationSourceViewModelBase? GetViewModel(InstallationSource installationSource)
	{
		// Looks at every depth; returns null when no view model holds that source.
		var viewModel = EnumerateRecursive(InstallationSources)
			.Where(x => x.InstallationSource == installationSource)
			.FirstOrDefault();

		return viewModel;
	}

	private async Task StartInstalledAppAsync(IEnumerable<InstallationResult> installationResults)
	{
		try
		{
			InstallationSource? installationSource = null;

			// Prefers the first completed result whose view model is prioritized, and falls back
			// to the first completed result of any kind. If nothing completed, nothing launches.
			var installationResult = installationResults.FirstOrDefault(x =>
				GetViewModel(x.InstallationSource)!.IsPrioritized &&
				x.Result == InstallationResultStatus.Completed);
			installationResult ??=
				installationResults.FirstOrDefault(x => x.Result == InstallationResultStatus.Completed);

			if (installationResult != null)
			{
				installationSource = installationResult.InstallationSource;

				// For a source with children, a prioritized child is launched instead, or else the
				// first child. These come from the source's full Children list, not from the
				// snapshot.
				if (installationSource.Children.Count > 0)
				{
					var installedOptionalInstallationSources = installationSource.Children;

					var installedOptionalInstallationSource = installedOptionalInstallationSources.FirstOrDefault(
						x => GetViewModel(x)!.IsPrioritized);
					installedOptionalInstallationSource ??= installedOptionalInstallationSources.FirstOrDefault();

					if (installedOptionalInstallationSource != null)
					{
						installationSource = installedOptionalInstallationSource;
					}
				}

				// The launch analytic is sent only when the launch reports success. Any exception
				// is logged and also sent to telemetry.
				var success = await executableRunner.LaunchAsync(installationSource.ProtocolName);
				if (success)
				{
					analyticsService.SendInstallerAppLaunchAnalytic(installationSource, true);
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex);
			telemetry.SendException(ex);
		}
	}

	private void InstallationSourceViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// An IsInstalled change at any depth updates the command state, the mode, the finish
		// screen and the visible additional list. This also replaces AutoInstall with a derived
		// mode.
		if (e.PropertyName == nameof(InstallationSourceViewModelBase.IsInstalled))
		{
			ContinueCommand.RaiseCanExecuteChanged();
			var isMultiInstall = GetIsMultiInstall();
			InstallMode = isMultiInstall ? InstallMode.MultiInstall : InstallMode.SingleInstall;
			IsFinishScreen = GetIsFinishScreen();
			SynchronizeAdditionalInstallationSourcesCollection();
		}
	}

	private IEnumerable<InstallationSourceViewModelBase> GetViewModelsWithChanges(
		ObservableCollection<InstallationSourceViewModelBase> installationSources)
	{
		// A source counts as having changes when it is not installed, at any depth.
		return EnumerateRecursive(installationSources).Where(x => !x.IsInstalled);
	}

	private void ResetHasError()
	{
		HasError = false;
	}

	private void PackageWatcher_PackageInstalled(object? sender, InstallPackageStateEventArgs e)
	{
		// Matches the installed package to a source by family name at any depth. Packages that
		// match no source are ignored.
		var expectedPackageInfo = EnumerateRecursive(installationSources)
			.Select(x => x.InstallationSource.PackageInfo)
			.Where(x => x.FamilyName == e.Package.Id.FamilyName)
			.FirstOrDefault();

		if (expectedPackageInfo != null)
		{
			var installedPackageVersion =
				installationsManager.GetInstalledPackageVersion(expectedPackageInfo);

			if (installedPackageVersion != null)
			{
				//install from outside
				dispatcher.InvokeAsync(ResetHasError);
			}
		}
	}

	private void PackageWatcher_PackageUninstalled(object? sender, InstallPackageStateEventArgs e)
	{
		// Any uninstall clears the error without checking which package it was.
		dispatcher.InvokeAsync(ResetHasError);
	}

	private IReadOnlyList<InstallationSourceSnapshot> GetSnapshotsForInstall()
	{
		// Starts as a predicate that rejects everything; only auto and multi modes replace it.
		Func<InstallationSourceViewModelBase, bool> canInstall = _ => false;
		switch (this.InstallMode)
		{
			case InstallMode.MultiInstall:
			case InstallMode.AutoInstall:
				// Selects uninstalled auto-install sources. The same predicate also filters each
				// snapshot's children.
				canInstall = source => !source.IsInstalled && autoInstallationsProvider.IsAutoInstall(source);
				break;
			case InstallMode.SingleInstall:
			default:
				// Here no source is picked by the mode; only the selected additional apps below.
				break;
		}

		// In single mode the predicate rejects everything, so this list is empty and only selected
		// additional entries are installed.
		var installationSourcesFromViewModels = EnumerateRecursive(InstallationSources)
			.Where(x => x.IsMain && CanInstallSource(x, canInstall))
			.Select(x => CreateSnapshot(x, canInstall))
			.ToList();

		var additionalInstallationSourcesFromViewModels = this.AdditionalInstallationSources
			.Where(x => x.IsSelected)
			.Select(x => CreateSnapshot(x.InstallationSourceViewModel, c => !c.IsInstalled))
			.ToList();

		installationSourcesFromViewModels.AddRange(additionalInstallationSourcesFromViewModels);

		return installationSourcesFromViewModels;
	}

	private InstallationSourceSnapshot CreateSnapshot(InstallationSourceViewModelBase viewModel,
		Func<InstallationSourceViewModelBase, bool> canInstallChild)
	{
		// The children are fixed with ToList when the snapshot is built, so later IsInstalled
		// changes do not alter a snapshot that is already in use.
		var installationSourceSnapshot = new InstallationSourceSnapshot(
			viewModel.InstallationSource, viewModel.Children.Where(x => canInstallChild(x))
				.Select(x => x.InstallationSource).ToList());

		return installationSourceSnapshot;
	}

	private void InstallationsManager_InstallationSourceProgressChanged(object? sender,
		InstallationProgressChangedEventArgs e)
	{
		// Forwards per-source progress to InstallationSourceProgressChanged, then shows overall
		// progress from the current run's accumulator. Any exception is logged rather than thrown
		// on the dispatcher.
		dispatcher.InvokeAsync(() =>
		{
			try
			{
				var viewModel = GetViewModel(e.InstallationSourceSnapshot);
				if (viewModel != null)
				{
					InstallationSourceProgressChanged?.Invoke(this,
						new InstallationSourceProgressChangedEventArgs(viewModel.InstallationSource, e.Percentage,
							e.InstallationProgressState));
				}

				var (progress, state) =
					installationProgressAccumulator!.GetProgressInfo(e.Package, e.Percentage, e.InstallationProgressState);
				this.InstallationProgressViewModel.Update(progress, state);
			}
			catch (Exception ex)
			{
				logger.LogError(nameof(InstallationsManager_InstallationSourceProgressChanged), ex);
			}
		});
	}

	private void InstallationsManager_InstallationCompleted(object? sender, InstallationCompletedEventArgs e)
	{
		// Passes the snapshot and package status to the matching view model; events for sources
		// with no view model are ignored.
		dispatcher.InvokeAsync(() =>
		{
			try
			{
				var viewModel = GetViewModel(e.InstallationSourceSnapshot);
				if (viewModel != null)
				{
					viewModel.UpdateOnInstallationCompleted(
						e.InstallationSourceSnapshot,
						e.PackageInstallationResult.InstallationStatus);
				}
			}
			catch (Exception ex)
			{
				logger.LogError(nameof(InstallationsManager_InstallationCompleted), ex);
			}
		});
	}

	private void SynchronizeAdditionalInstallationSourcesCollection()
	{
		var filteredViewModels = this.allAdditionalInstallationSources.Where(x => x.CanInstall).ToList();
		var viewModels = AdditionalInstallationSources;

		// The first pass goes backwards, so RemoveAt does not shift items that have not been
		// checked yet.
		for (var i = viewModels.Count - 1; i >= 0; i--)
		{
			if (!filteredViewModels.Contains(viewModels[i]))
			{
				viewModels.RemoveAt(i);
			}
		}

		// The second pass walks the full filtered list in order and inserts any missing item at
		// the cursor. Example: filtered [A,B,C], visible [A,C]. A matches and index becomes 1; B
		// is not C, so B is inserted at 1; C then matches, leaving [A,B,C]. Existing items stay
		// the same objects, so their selection is kept.
		var index = 0;
		for (var i = 0; i < filteredViewModels.Count; i++)
		{
			if (index < viewModels.Count &&
			    filteredViewModels[i] == viewModels[index])
			{
				//matches
				index++;
			}
			else
			{
				viewModels.Insert(index, filteredViewModels[i]);

				//move to insert the next in sequence
				index++;
			}
		}
	}

	private void StartListeningForPackageEvents()
	{
		// Overlapping runs each subscribe again when they end; unsubscribing first keeps the
		// handlers attached once.
		StopListeningForPackageEvents();
		packageWatcher.PackageInstalled += PackageWatcher_PackageInstalled;
		packageWatcher.PackageUninstalled += PackageWatcher_PackageUninstalled;
	}

	private void StopListeningForPackageEvents()
	{
		// Removing a handler that is not attached does nothing, so this can be called more than
		// once.
		packageWatcher.PackageInstalled -= PackageWatcher_PackageInstalled;
		packageWatcher.PackageUninstalled -= PackageWatcher_PackageUninstalled;
	}

	/// <summary>
	/// Walks the tree depth-first, each parent before its children, with prioritized entries first
	/// at every level. The sort is stable, so ties keep their order. Example: [A, B*(children C,
	/// D*)] gives B, D, C, A. The walk is lazy and repeats on every enumeration.
	/// </summary>
	internal static IEnumerable<T> EnumerateRecursive<T>(IEnumerable<T> sources)
		where T : IInstallationSourceInfo
	{
		foreach (var source in sources.OrderByDescending(x => x.IsPrioritized))
		{
			if (source.Children?.Any() == true)
			{
				yield return source;
				foreach (var viewModel in EnumerateRecursive(source.Children.Cast<T>()))
				{
					yield return viewModel;
				}
			}
			else
			{
				yield return source;
			}
		}
	}
}
