/*
 * Drives the installation view models through whole install runs against fakes. Manager answers
 * each Install by awaiting its Next completion source. The test completes or faults Next itself,
 * or cancels the run, which completes Next as Cancelled. A completed run adds the snapshot's
 * package and children to the installed set that later version lookups read. Create builds a group
 * view model for sources with children and a plain one otherwise, and passes itself along so that
 * groups build their children the same way. Runner keeps the launched protocols, and Recorder
 * proxies the remaining interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.AppCenter;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.AppCenter.ViewModels;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Logging;
using QuareFen.Packages;
using QuareFen.Telemetry;
using Xunit;

namespace QuareFen.Tests;

/// <summary>
/// The view models over a fake installations manager whose installs the test finishes, cancels or
/// fails; the other services are recorders.
/// </summary>
public class ViewModelsTests
{
    /// <summary>
    /// The modules come first because Office lists them as children: static fields initialize in
    /// textual order, so moving Office above them would give it null children.
    /// </summary>
    private static readonly InstallationSource Docs = Source("Docs", "ElranexDocs", "documents", PackageType.OptionalPackage, "mobidocs-protocol");
    private static readonly InstallationSource Mail = Source("Mail", "ElranexMail", "mail", PackageType.OptionalPackage, "mobimail-protocol");
    /// <summary>
    /// Office has no protocol, so its service-host protocol is null too.
    /// </summary>
    private static readonly InstallationSource Office = Source("Office", "ElranexOffice", "mobioffice", PackageType.Bundle, null, Docs, Mail);
    private static readonly InstallationSource Pdf = Source("Pdf", "ElranexPDF", "mobipdf", PackageType.Package, "mobipdf-protocol");

    /// <summary>
    /// xUnit creates a new class instance for each test, so Next and the installed set start fresh
    /// every time.
    /// </summary>
    private readonly Manager manager = new();
    private readonly IAnalyticsService analyticsService = Recorder.Create<IAnalyticsService>(out _);
    private readonly Runner runner = new();
    private readonly IDispatcher dispatcher = Recorder.Create<IDispatcher>(out _);
    private readonly IPackageWatcher watcher = Recorder.Create<IPackageWatcher>(out _);
    /// <summary>
    /// Prioritization reads the same fixed product list as DataProvider.
    /// </summary>
    private readonly IPrioritizedInstallationsProvider prioritized = new PrioritizedInstallationsProvider(new NullLogger(), new DataProvider());

    /// <summary>
    /// The id doubles as the package name, and the service-host protocol is derived from the
    /// protocol, e.g. mobipdf-protocol becomes mobipdf-servicehost-protocol.
    /// </summary>
    private static InstallationSource Source(string id, string name, string dataName, PackageType type, string protocol, params InstallationSource[] children) =>
        new(new PackageInfo(id, id, "pub", type), name, protocol, protocol?.Replace("-protocol", "-servicehost-protocol"), dataName, null, children);

    /// <summary>
    /// Create is handed to each view model as its factory, so a group builds its children through
    /// this same method, with itself as the parent.
    /// </summary>
    private InstallationSourceViewModelBase Create(InstallationSource source, InstallationSourceViewModelBase parent) =>
        source.Children.Count > 0
            ? new GroupInstallationSourceViewModel(new NullLogger(), source, parent, Create, manager, dispatcher, runner, prioritized, new LocalizationService(), analyticsService, watcher, new InstallationSourceUiDescriptorProvider(new LocalizationService()))
            : new InstallationSourceViewModel(new NullLogger(), source, parent, Create, manager, dispatcher, runner, prioritized, new LocalizationService(), analyticsService, watcher, new InstallationSourceUiDescriptorProvider(new LocalizationService()));

    [Fact]
    public async Task ProductRowThroughCancelFailureAndInstall()
    {
        var row = Create(Pdf, null);
        var installExecuted = false;
        row.InstallExecuted += (_, _) => installExecuted = true;
        // A fresh row is installable but cannot be opened or cancelled, because the manager
        // reports no installed version.
        Assert.True(row.CanInstall && row.InstallCommand.CanExecute() && !row.CanOpen && !row.CancelCommand.CanExecute());
        row.InstallCommand.Execute();
        Assert.True(installExecuted);

        // The test starts the run itself, separately from the install command.
        var run = row.RunInstallOrUninstallAsync(new InstallationSourceSnapshot(Pdf, []));
        Assert.True(row.IsInstallInProgress && row.CancelCommand.CanExecute());
        // Cancelling trips the token, and Manager's registration completes Next as Cancelled, so
        // the run ends without the test touching Next.
        row.CancelCommand.Execute();
        Assert.Equal(InstallationResultStatus.Cancelled, (await run).Result);
        // The run's result is passed back to the row, which returns to installable and not
        // installed.
        row.UpdateOnInstallationCompleted((await run).InstallationSource, InstallationResultStatus.Cancelled);
        Assert.True(!row.IsInstallInProgress && !row.CanCancel && row.CanInstall && !row.IsInstalled);

        // The cancellation already completed Next, so every further run needs a new completion
        // source.
        manager.Next = new TaskCompletionSource<InstallationResultStatus>();
        run = row.RunInstallOrUninstallAsync(new InstallationSourceSnapshot(Pdf, []));
        var error = new InvalidOperationException("deployment failed");
        manager.Next.SetException(error);
        // A faulted install comes back as an Error result that carries the same exception object,
        // rather than throwing from the await.
        Assert.Equal((InstallationResultStatus.Error, error), ((await run).Result, (await run).Error));
        Assert.True(!row.IsInstallInProgress && row.CanInstall && !row.IsInstalled);
        Assert.Empty(runner.Launched);

        manager.Next = new TaskCompletionSource<InstallationResultStatus>();
        run = row.RunInstallOrUninstallAsync(new InstallationSourceSnapshot(Pdf, []));
        // Completing Next makes Manager record Pdf as installed, so the row's version lookup now
        // finds it.
        manager.Next.SetResult(InstallationResultStatus.Completed);
        row.UpdateOnInstallationCompleted((await run).InstallationSource, (await run).Result);
        Assert.True(row.IsInstalled && row.CanOpen && row.OpenCommand.CanExecute() && !row.InstallCommand.CanExecute());
        row.InstallOrOpenCommand.Execute();
        // Opening launches the service-host protocol first and then the app protocol.
        Assert.Equal(["mobipdf-servicehost-protocol", "mobipdf-protocol"], runner.Launched);
        Assert.Contains(nameof(IAnalyticsService.SendInstallerAppLaunchAnalytic), Recorder.Of(analyticsService).Calls);
    }

    [Fact]
    public async Task InstallingOneModuleMarksOnlyThatChild()
    {
        // Office has children, so Create gives a group whose Children are Docs and then Mail.
        var office = Create(Office, null);
        var additional = new AdditionalInstallationSourceViewModel(office, new InstallationSourceUiDescriptorProvider(new LocalizationService()));
        Assert.Equal("Write documents, work with spreadsheets and presentations, and read your mail.", additional.Description);
        var docs = office.Children[0];

        // A snapshot of Office with only Docs selected installs that one module.
        var run = office.RunInstallOrUninstallAsync(new InstallationSourceSnapshot(Office, [Docs]));
        // Progress shows on the selected child and reaches the group only as
        // ChildInstallInProgress.
        Assert.True(docs.IsInstallInProgress && office.ChildInstallInProgress && !office.IsInstallInProgress && !office.Children[1].IsInstallInProgress);
        docs.CancelCommand.Execute();
        // WaitAsync bounds the wait to five seconds, so a run that never ends fails the test
        // instead of hanging it.
        Assert.Equal(InstallationResultStatus.Cancelled, (await run.WaitAsync(TimeSpan.FromSeconds(5))).Result);

        manager.Next = new TaskCompletionSource<InstallationResultStatus>();
        run = office.RunInstallOrUninstallAsync(new InstallationSourceSnapshot(Office, [Docs]));
        manager.Next.SetResult(InstallationResultStatus.Completed);
        // Manager added both the Office and Docs ids to the installed set, so Mail alone is still
        // missing.
        office.UpdateOnInstallationCompleted((await run).InstallationSource, (await run).Result);

        // The bundle comes with the module; the other module stays to install.
        Assert.True(office.IsInstalled && docs.IsInstalled && !office.Children[1].IsInstalled && office.HasInstalledChildren);
        // With Mail still missing, the additional-source row for Office stays installable.
        Assert.True(additional.CanInstall && !office.ChildInstallInProgress);
    }

    [Fact]
    public void SingleInstallContinueInstallsTheSelectedAdditionalApps()
    {
        // Config and DataProvider fix a user launch and a single configured product, mobioffice;
        // the other services are recorders.
        var vm = new MainWindowViewModel(new NullLogger(), manager, Create, dispatcher, analyticsService, Recorder.Create<IActionQueue>(out _), watcher, MsTelemetry.Instance, runner,
            new Config(), new AutoInstallationsProvider(new Config(), new DataProvider()), Recorder.Create<IInstallationErrorTypeProvider>(out _), Recorder.Create<IImageProvider>(out _),
            new UserFlowProvider(new DataProvider()), s => new InstallationProgressAccumulator(s), v => new AdditionalInstallationSourceViewModel(v, new InstallationSourceUiDescriptorProvider(new LocalizationService())));
        // Set before Initialize so that the rows built there are Office and Pdf, in that order.
        manager.Sources = [Office, Pdf];
        vm.Initialize();
        // Two sources give two additional rows, and the flow follows DataProvider's first product.
        Assert.Equal((InstallMode.SingleInstall, UserFlow.ElranexOffice, 2), (vm.InstallMode, vm.UserFlow, vm.AdditionalInstallationSources.Count));

        // In single-install mode this starts no run, as the next assertion checks.
        vm.InstallAsync();
        Assert.False(vm.InstallInProgress);

        // Selecting the second additional row, Pdf, makes Continue install just that source, as
        // the recorded snapshot shows.
        vm.AdditionalInstallationSources[1].IsSelected = true;
        vm.ContinueCommand.Execute();
        Assert.True(vm.InstallInProgress && !vm.ContinueCommand.CanExecute() && !vm.Settings.IsVisible && vm.Settings.StartAppAfterInstall);
        // Stays Queued because Next has not been completed yet.
        Assert.Equal(InstallationProgressState.Queued, vm.InstallationProgressViewModel.ProgressState);
        Assert.Equal([Pdf], manager.Snapshots);
        Assert.True(vm.InstallationSources[1].IsInstallInProgress && !vm.InstallationSources[0].IsInstallInProgress);

        // Ends the run, whose end is not followed here: StopImageLoop sets a WPF ImageSource.
        manager.Next.SetResult(InstallationResultStatus.Completed);
    }

    private sealed class Manager : IInstallationsManager
    {
        /// <summary>
        /// Package ids that count as installed; GetInstalledPackageVersion reports 1.0 for them and
        /// null for any other id.
        /// </summary>
        public readonly HashSet<string> Installed = new();
        public IReadOnlyList<InstallationSource> Sources = [];
        public readonly List<InstallationSource> Snapshots = new();
        /// <summary>
        /// Shared by every Install until the test replaces it; once it has completed, later calls
        /// get the same status at once.
        /// </summary>
        public TaskCompletionSource<InstallationResultStatus> Next = new();

        public event EventHandler<InstallationProgressChangedEventArgs> InstallationSourceProgressChanged;
        public event EventHandler<InstallationCompletedEventArgs> InstallationCompleted;

        public IEnumerable<InstallationSource> GetSourcesForInstall() => Sources;

        public Version GetInstalledPackageVersion(PackageInfo packageInfo) => Installed.Contains(packageInfo.Id) ? new Version(1, 0) : null;

        public async Task<InstallationResult> Install(InstallationSourceSnapshot snapshot, CancellationToken cancellationToken)
        {
            Snapshots.Add(snapshot);
            // Cancellation completes Next as Cancelled; TrySetResult does nothing if the test
            // already completed or faulted it.
            using var registration = cancellationToken.Register(() => Next.TrySetResult(InstallationResultStatus.Cancelled));
            // If the test faults Next, the exception propagates out of Install to the caller.
            var status = await Next.Task;
            if (status == InstallationResultStatus.Completed)
            {
                Installed.Add(snapshot.PackageInfo.Id);
                // A completed run marks the snapshot's package and each selected child as
                // installed.
                Installed.UnionWith(snapshot.Children.Select(c => c.PackageInfo.Id));
            }

            return new InstallationResult(snapshot, InstallationOperation.Install, status, null);
        }
    }

    private sealed class Runner : IExecutableRunner
    {
        public readonly List<string> Launched = new();

        /// <summary>
        /// Records only the protocol, ignores args, and reports success.
        /// </summary>
        public Task<bool> LaunchAsync(string protocolName, params string[] args)
        {
            Launched.Add(protocolName);
            return Task.FromResult(true);
        }
    }

    private sealed class Config : IConfigurationProvider
    {
        public AppCenterConfiguration GetConfiguration() => new(AppCenterEvents.LaunchType.User, "t", false);
    }

    private sealed class DataProvider : IInstallConfigurationDataProvider
    {
        public Data.InstallConfigurationData GetInstallConfigurationData() => new() { Products = ["mobioffice"] };
    }

    /// <summary>
    /// Any interface: records each call, runs Action arguments at once (the dispatcher), and
    /// returns a completed task or the default value.
    /// </summary>
    public class Recorder : DispatchProxy
    {
        public readonly List<string> Calls = new();

        public static Recorder Of(object proxy) => (Recorder)proxy;

        /// <summary>
        /// DispatchProxy.Create returns an object that is both T and Recorder, so the cast hands
        /// back the recorder for inspecting Calls.
        /// </summary>
        public static T Create<T>(out Recorder recorder)
        {
            var proxy = Create<T, Recorder>();
            recorder = (Recorder)(object)proxy;
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add(method.Name);
            // Action arguments run synchronously, so work posted to the dispatcher happens inside
            // the calling test.
            foreach (var action in args.OfType<Action>())
            {
                action();
            }

            var type = method.ReturnType;
            // Returns a completed Task for Task, Task.FromResult(null) built by reflection for
            // Task<T> (null becomes the default for a value-type T), a default instance for other
            // value types, and null for reference types and void.
            return type == typeof(Task) ? Task.CompletedTask
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, [null])
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
