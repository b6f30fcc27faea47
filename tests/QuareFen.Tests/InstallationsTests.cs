/*
 * Exercises the installation pipeline without the Windows package manager.
 * TestInstallationsManager answers installed state from a dictionary keyed by configuration name.
 * FakeInstaller records each unit it gets as name:children and writes the installed versions into
 * that same dictionary. Installs run through the test's ActionQueue, and their analytics are the
 * string list from AnalyticsServiceTests.Create. The other tests take the pieces apart: queue
 * order and cancellation, source and unit shaping, progress weighting, the auto and prioritized
 * providers, and the mapping of failures to InstallationErrorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.AppCenter;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.Data;
using QuareFen.Logging;
using QuareFen.Telemetry;
using Xunit;
using LaunchType = QuareFen.AppCenter.Analytics.AppCenterEvents.LaunchType;
using Status = QuareFen.AppCenter.Installations.InstallationResultStatus;
using State = QuareFen.AppCenter.Installations.InstallationProgressState;

namespace QuareFen.Tests;

public sealed class InstallationsTests : IDisposable
{
    /// <summary>
    /// Shared by each test's manager; the queue test disposes it itself, and Dispose then runs it a
    /// second time.
    /// </summary>
    private readonly ActionQueue queue = new ActionQueue();

    public void Dispose() => queue.Dispose();

    [Fact]
    public async Task InstallRunsASnapshotThroughTheQueueToCompleted()
    {
        // With mobioffice as the product, the office carries all five children, the PDF Reader
        // among them.
        var office = Sources("mobioffice")[0];
        var (manager, installer, events) = Manager();
        var progress = new List<string>();
        InstallationCompletedEventArgs completed = null;
        // Recorded as package id, percentage and state.
        manager.InstallationSourceProgressChanged += (_, e) => progress.Add($"{e.Package.Id} {e.Percentage} {e.InstallationProgressState}");
        manager.InstallationCompleted += (_, e) => completed = e;

        var result = await manager.Install(new InstallationSourceSnapshot(office, office.Children), CancellationToken.None);

        Assert.Equal(Status.Completed, result.Result);
        Assert.Equal(Status.Completed, completed.PackageInstallationResult.InstallationStatus);
        // The bundle with its modules in one deployment, the PDF reader package apart.
        Assert.Equal(new[] { "mobioffice:documents,sheets,slides,mail", "mobipdf:" }, installer.Calls);
        // Every event names the office package, so the id is stripped. 0 Queued comes before any
        // unit reports. The bundle's 50 and 100 become 40 and 80; the PDF reader unit fills the
        // last 20, its 50 giving 90.
        Assert.Equal(new[] { "0 Queued", "40 Downloading", "80 Processing", "90 Downloading", "100 None" },
            progress.Select(p => p.Replace("QuareFen.ElranexOffice ", "")));
        // Product and module successes in install order, then the once-per-run office event and
        // install_success.
        Assert.Equal(new[] { "install_success_mobioffice_main", "install_success_mobidocs", "install_success_mobisheets", "install_success_mobislides",
            "install_success_mobimail", "install_success_mobipdf", "install_success_mobioffice", "install_success" },
            events.Select(e => e.Split(' ')[0]));
        // The version is the one FakeInstaller reports.
        Assert.Contains("package_version=1.2.3.4", events[0]);
    }

    [Fact]
    public async Task InstallReportsErrorWhenThePackageManagerFails()
    {
        // The real installer: the Windows package manager does not load here.
        var (manager, _, events) = Manager(new PackageInstaller(null, null, null, null, MsTelemetry.Instance, new NullLogger()));
        InstallationCompletedEventArgs completed = null;
        manager.InstallationCompleted += (_, e) => completed = e;

        var result = await manager.Install(new InstallationSourceSnapshot(Sources("mobidrive")[0], Array.Empty<InstallationSource>()), CancellationToken.None);

        Assert.Equal(Status.Error, result.Result);
        // The load failure comes back as the result's error, not as a thrown exception.
        Assert.IsType<DllNotFoundException>(result.Error);
        Assert.Same(result.Error, completed.PackageInstallationResult.Error);
        // A failed install sends no analytics.
        Assert.Empty(events);
    }

    /// <summary>
    /// Columns: product, selected children, names already installed, the unit FakeInstaller fails,
    /// its expected calls, the snapshot status, and the success event expected, if any.
    /// </summary>
    [Theory]
    // Every unit already there: nothing to run, the snapshot is complete.
    [InlineData("mobidrive", "", "mobidrive", "", "", Status.Completed)]
    // The first failing unit ends the run: the PDF reader after the bundle is not tried.
    [InlineData("mobioffice", "documents,mobipdf", "", "mobioffice", "mobioffice:documents", Status.Error)]
    // A package child completes before the bundle fails: the snapshot fails, the child reports.
    [InlineData("mobioffice", "mobipdf", "", "mobioffice", "mobipdf: mobioffice:", Status.Error, "install_success_mobipdf")]
    public async Task InstallResultFollowsTheUnits(string product, string children, string installed, string failing, string calls, Status status, string analytic = null)
    {
        var source = Sources("mobioffice").Single(s => s.InstallConfigurationDataName == product);
        var (manager, installer, events) = Manager();
        installer.Failing = failing;
        foreach (var name in installed.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            // Names listed here are already installed for the manager, through
            // IsInstallationSourceInstalled and GetInstalledPackageVersion.
            manager.Installed[name] = new Version(1, 0);
        }
        InstallationCompletedEventArgs completed = null;
        manager.InstallationCompleted += (_, e) => completed = e;

        // Splitting an empty list gives one empty name, which selects no child.
        var result = await manager.Install(new InstallationSourceSnapshot(source, source.Children.Where(c => children.Split(',').Contains(c.InstallConfigurationDataName)).ToList()), default);

        Assert.Equal(status, result.Result);
        Assert.Equal(status, completed.PackageInstallationResult.InstallationStatus);
        Assert.Equal(calls, string.Join(" ", installer.Calls));
        // With analytic null the prefix is a lone space, which no event starts with, so no match
        // is expected.
        Assert.Equal(analytic != null, events.Any(e => e.StartsWith(analytic + " ")));
    }

    [Fact]
    public async Task QueueRunsOneActionAtATimeAndCancelsThroughTheCallersToken()
    {
        var order = new List<string>();
        var gate = new TaskCompletionSource();
        using var cancellation = new CancellationTokenSource();

        // The first action holds the queue until gate is set.
        var first = queue.EnqueueAsync(async token => { order.Add("first"); await gate.Task; return null; }, default);
        // The second waits on its token, so only cancelling the caller's token ends it.
        var second = queue.EnqueueAsync(async token => { order.Add("second"); await Task.Delay(Timeout.Infinite, token); return null; }, cancellation.Token);
        // Only the first has started; the second waits behind it.
        await Until(() => order.Count == 1);

        Assert.True(queue.HasRunningActions());
        Assert.Equal(new[] { "first" }, order);
        gate.SetResult();
        await first;
        await Until(() => order.Count == 2);
        cancellation.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => second);
        // Once the cancellation is through, the queue reports no running action.
        await Until(() => !queue.HasRunningActions());
        queue.Dispose();
        // After Dispose, EnqueueAsync throws at the call itself, which Record.Exception catches; a
        // faulted task would not be caught.
        Assert.IsType<InvalidOperationException>(Record.Exception(() => { queue.EnqueueAsync(token => Task.FromResult<InstallationResult>(null), default); }));
    }

    [Fact]
    public async Task DisposingTheQueueCancelsTheActionsNotYetStarted()
    {
        var started = new TaskCompletionSource();
        // Runs until cancelled, with the default token, so only the queue can cancel it.
        var first = queue.EnqueueAsync(async token => { started.SetResult(); await Task.Delay(Timeout.Infinite, token); return null; }, default);
        var second = queue.EnqueueAsync(token => Task.FromResult<InstallationResult>(null), default);
        // Once the first is running, the second is still waiting in the queue.
        await started.Task;

        queue.Dispose();

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => first);
        // The second never started, yet its task is cancelled too; WaitAsync caps the wait at five
        // seconds, so a task that never ends fails with a timeout instead of hanging.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => second.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    /// <summary>
    /// The PDF Reader sits under ElranexOffice unless mobipdf is a product, in which case it
    /// becomes a source of its own; ElranexDrive is listed in both cases.
    /// </summary>
    [Theory]
    [InlineData("mobioffice", "ElranexOffice(ElranexDocs,ElranexSheets,ElranexSlides,ElranexMail,ElranexPDF Reader) ElranexDrive()")]
    [InlineData("mobipdf,mobidrive", "ElranexOffice(ElranexDocs,ElranexSheets,ElranexSlides,ElranexMail) ElranexPDF() ElranexDrive()")]
    public void SourcesFollowTheConfiguredProducts(string products, string expected)
    {
        var sources = Sources(products);

        Assert.Equal(expected, string.Join(" ", sources.Select(s => $"{s.Name}({string.Join(",", s.Children.Select(c => c.Name))})")));
        // The production provider gives the office a family name built on the publisher
        // placeholder.
        Assert.Equal("QuareFen.ElranexOffice_PRODUCTION_PUBLISHER_ID", sources[0].PackageInfo.FamilyName);
    }

    /// <summary>
    /// Selected module children join the bundle's unit; the PDF package child is a unit of its own,
    /// placed after the bundle when modules are selected and before it otherwise.
    /// </summary>
    [Theory]
    [InlineData("documents,mobipdf,sheets", "mobioffice:documents,sheets mobipdf:")]
    [InlineData("mobipdf", "mobipdf: mobioffice:")]
    [InlineData("", "mobioffice:")]
    public void BuilderGroupsABundleWithItsOptionalChildrenAndKeepsPackagesApart(string children, string expected)
    {
        var office = Sources("mobioffice")[0];
        var snapshot = new InstallationSourceSnapshot(office, office.Children.Where(c => children.Split(',').Contains(c.InstallConfigurationDataName)).ToList());
        // The drive snapshot is passed last, hence the appended mobidrive: in the expectation.
        var drive = new InstallationSourceSnapshot(Sources("mobioffice")[1], Array.Empty<InstallationSource>());

        var units = new InstallationSourcesBuilder().Build(new[] { snapshot, drive });

        Assert.Equal(expected + " mobidrive:", string.Join(" ", units.Select(Unit)));
    }

    /// <summary>
    /// Sources for mobipdf give the office with four children, the PDF source and the drive; the
    /// accumulator covers the office and the drive. Office 50 maps to 40 and 100 to 80 Processing.
    /// The drive's 0 reads as 80 Processing, and its 50 adds half of the last 20, giving 90. The
    /// PDF package, outside the accumulator, passes 30 through unchanged.
    /// </summary>
    [Theory]
    [InlineData("mobioffice", 50, State.Preparing, 40, State.Preparing)]
    [InlineData("mobioffice", 100, State.None, 80, State.Processing)]
    [InlineData("mobidrive", 0, State.Preparing, 80, State.Processing)]
    [InlineData("mobidrive", 50, State.Downloading, 90, State.Downloading)]
    [InlineData("mobidrive", 100, State.None, 100, State.None)]
    [InlineData("mobipdf", 30, State.Downloading, 30, State.Downloading)]
    public void AccumulatorWeighsEachSourceByItsChildren(string name, uint progress, State state, uint expected, State expectedState)
    {
        var sources = Sources("mobipdf");
        var accumulator = new InstallationProgressAccumulator(new[] { sources[0], sources[2] });

        var result = accumulator.GetProgressInfo(sources.Single(s => s.InstallConfigurationDataName == name).PackageInfo, progress, state);

        Assert.Equal((expected, expectedState), result);
    }

    /// <summary>
    /// Columns: silent, auto-initial launch, products, optional modules, then the names expected to
    /// auto-install and the names expected to be prioritized, both in node order.
    /// </summary>
    [Theory]
    [InlineData(true, false, "mobioffice", "", "mobioffice documents sheets slides mail mobipdf mobidrive", "mobioffice")]
    [InlineData(false, true, "mobioffice", "sheets", "mobioffice sheets", "mobioffice sheets")]
    [InlineData(false, true, "mobioffice", "sheets,mail", "mobioffice documents sheets slides mail mobipdf mobidrive", "mobioffice sheets mail")]
    [InlineData(false, true, "mobipdf", "", "mobioffice documents sheets slides mail mobipdf mobidrive", "mobipdf")]
    [InlineData(false, true, "mobidrive", "", "mobidrive", "mobidrive")]
    [InlineData(false, true, "mobioffice,mobidrive", "", "", "mobioffice")]
    [InlineData(false, false, "mobidrive", "", "", "mobidrive")]
    public void AutoAndPrioritizedSourcesFollowTheConfiguration(bool silent, bool autoInitial, string products, string modules, string auto, string prioritized)
    {
        // An empty module list gives no modules at all.
        var data = new InstallConfigurationData { Products = products.Split(','), OptionalModules = modules.Split(',', StringSplitOptions.RemoveEmptyEntries) };
        var configuration = new ConfigurationManager();
        configuration.SetConfiguration(new AppCenterConfiguration(autoInitial ? LaunchType.AutoInitial : LaunchType.User, "track-1", silent));
        var autoProvider = new AutoInstallationsProvider(configuration, new DataProvider(data));
        var prioritizedProvider = new PrioritizedInstallationsProvider(new NullLogger(), new DataProvider(data));
        // Each source becomes a node, followed by one node per child whose parent is a fresh node
        // of that source.
        var nodes = Sources(products).SelectMany(s => s.Children.Select(c => new Node(c, new Node(s, null))).Prepend(new Node(s, null))).ToList();

        Assert.Equal(auto, Names(nodes.Where(autoProvider.IsAutoInstall)));
        Assert.Equal(prioritized, Names(nodes.Where(prioritizedProvider.IsPrioritized)));
    }

    /// <summary>
    /// Each HRESULT is expected to map to its type. With 0 the error is an
    /// InvalidOperationException, which gives Unknown unless the side-loading check reports it
    /// disabled.
    /// </summary>
    [Theory]
    [InlineData(0x80073CF0u, InstallationErrorType.InstallOpenPackageFailed)]
    [InlineData(0x80073CF9u, InstallationErrorType.InstallFailed)]
    [InlineData(0x80073CF6u, InstallationErrorType.InstallRegistrationFailure)]
    [InlineData(0x80073CF3u, InstallationErrorType.InstallResolveDependencyFailed)]
    [InlineData(0x8013153Bu, InstallationErrorType.ErrorCode0x8013153B)]
    [InlineData(0x80073CFFu, InstallationErrorType.InstallPolicyFailure)]
    [InlineData(0x80073D10u, InstallationErrorType.InstallWrongProcessorArchitecture)]
    [InlineData(0x80073CF4u, InstallationErrorType.InstallOutOfDiskSpace)]
    [InlineData(0x80073D23u, InstallationErrorType.DeploymentBlockedByProfilePolicy)]
    [InlineData(0x80073D0Au, InstallationErrorType.InstallFirewallServiceNotRunning)]
    [InlineData(0x80D03002u, InstallationErrorType.CannotDownloadPackagesDirectly)]
    [InlineData(0x80004005u, InstallationErrorType.Unknown)]
    [InlineData(0u, InstallationErrorType.Unknown)]
    [InlineData(0u, InstallationErrorType.InstallPolicyFailure, SideLoadingCheckResult.SideLoadingDisabled)]
    public void ErrorTypesFollowTheHResultThenTheSideLoadingPolicy(uint hresult, InstallationErrorType expected, SideLoadingCheckResult sideLoading = SideLoadingCheckResult.Unknown)
    {
        // unchecked, because these HRESULTs, taken as uint, exceed int.MaxValue.
        Exception error = hresult == 0 ? new InvalidOperationException() : new System.Runtime.InteropServices.COMException("", unchecked((int)hresult));
        var results = new[]
        {
            new InstallationResult(null, InstallationOperation.Install, Status.Completed, null),
            new InstallationResult(null, InstallationOperation.Install, Status.Error, error),
        };

        // The completed result is expected to add nothing: one failed result gives one type.
        var types = new InstallationErrorTypeProvider(new SideLoading(sideLoading)).GetErrorTypes(results);

        Assert.Equal(new[] { expected }, types);
    }

    /// <summary>
    /// Only Products is set; the production package info supplies each source's package.
    /// </summary>
    internal static IReadOnlyList<InstallationSource> Sources(string products) =>
        new InstallationSourcesProvider(new ProductionPackageInfoProvider(), new DataProvider(new InstallConfigurationData { Products = products.Split(',') })).GetSources();

    /// <summary>
    /// The configuration name of a package, for short expectations.
    /// </summary>
    private static string Name(PackageInfo package) =>
        Sources("mobioffice").SelectMany(s => s.Children.Prepend(s)).First(s => s.PackageInfo == package).InstallConfigurationDataName;

    private static string Unit(InstallationSource s) => $"{s.InstallConfigurationDataName}:{string.Join(",", s.Children.Select(c => c.InstallConfigurationDataName))}";

    private static string Names(IEnumerable<IInstallationSourceInfo> nodes) => string.Join(" ", nodes.Select(n => n.InstallationSource.InstallConfigurationDataName));

    /// <summary>
    /// Polls every 20 ms, up to 500 times (about 10 s), then asserts the condition.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
        {
            await Task.Delay(20);
        }

        Assert.True(condition());
    }

    /// <summary>
    /// The fake installer writes into the manager's Installed, so a unit it installs counts as
    /// installed afterwards.
    /// </summary>
    private (TestInstallationsManager, FakeInstaller, List<string>) Manager(IPackageInstaller packageInstaller = null)
    {
        var (analyticsService, events) = AnalyticsServiceTests.Create(LaunchType.User);
        var installer = new FakeInstaller();
        var manager = new TestInstallationsManager(packageInstaller ?? installer, queue, analyticsService);
        installer.Installed = manager.Installed;
        return (manager, installer, events);
    }

    internal sealed class DataProvider(InstallConfigurationData data) : IInstallConfigurationDataProvider
    {
        public InstallConfigurationData GetInstallConfigurationData() => data;
    }

    private sealed record Node(InstallationSource InstallationSource, IInstallationSourceInfo ParentInfo) : IInstallationSourceInfo
    {
        /// <summary>
        /// Children appear as nodes of their own in the theory, so none hang here.
        /// </summary>
        public IReadOnlyList<IInstallationSourceInfo> Children => Array.Empty<IInstallationSourceInfo>();

        public bool IsPrioritized => false;
    }

    private sealed class SideLoading(SideLoadingCheckResult result) : ISideLoadingPolicyChecker
    {
        public SideLoadingCheckResult CheckSideLoading() => result;
    }

    /// <summary>
    /// Answers for the Windows package manager, which does not load here: what is installed, by
    /// configuration name.
    /// </summary>
    private sealed class TestInstallationsManager(IPackageInstaller installer, IActionQueue queue, IAnalyticsService analyticsService)
        : InstallationsManager(new NullLogger(), null, queue, analyticsService, installer,
            sources => new InstallationProgressAccumulator(sources), new InstallationSourcesBuilder())
    {
        /// <summary>
        /// Keyed by configuration name; FakeInstaller writes into this same dictionary.
        /// </summary>
        public Dictionary<string, Version> Installed { get; } = new();

        /// <summary>
        /// null for a package that is not in the dictionary.
        /// </summary>
        public override Version GetInstalledPackageVersion(PackageInfo packageInfo) =>
            Installed.GetValueOrDefault(Name(packageInfo));

        protected override bool IsInstallationSourceInstalled(InstallationSource installationSource) =>
            Installed.ContainsKey(installationSource.InstallConfigurationDataName);
    }

    /// <summary>
    /// Reports half way and done for each unit, then installs it (and its optional packages), or
    /// fails the one named Failing.
    /// </summary>
    private sealed class FakeInstaller : IPackageInstaller
    {
        public List<string> Calls { get; } = new();

        public string Failing { get; set; } = "";

        public Dictionary<string, Version> Installed { get; set; }

        public Task<PackageInstallationResult> Install(PackageInfo package, IReadOnlyList<PackageInfo> optionalPackages, Action<PackageInfo, IReadOnlyList<PackageInfo>, uint, State> progressCallback, CancellationToken cancellationToken)
        {
            // Recorded before the failure check, so a failing unit still shows in Calls.
            Calls.Add($"{Name(package)}:{string.Join(",", optionalPackages.Select(Name))}");
            if (Name(package) == Failing)
            {
                // A failing unit reports no progress and installs nothing.
                return Task.FromResult(new PackageInstallationResult(package, optionalPackages, Status.Error, null, new InvalidOperationException()));
            }

            // Halfway, then done, for the accumulator to scale.
            progressCallback(package, optionalPackages, 50, State.Downloading);
            progressCallback(package, optionalPackages, 100, State.None);
            // Marks the package and its optional packages installed at the returned version; this
            // needs Installed to be set first, as Manager does.
            foreach (var installed in optionalPackages.Prepend(package))
            {
                Installed[Name(installed)] = new Version(1, 2, 3, 4);
            }

            return Task.FromResult(new PackageInstallationResult(package, optionalPackages, Status.Completed, new Version(1, 2, 3, 4), null));
        }
    }
}
