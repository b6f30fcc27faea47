/*
 * Builds the AppCenter object graph with Pure.DI. Each Bind maps a contract to an implementation,
 * and every binding except IDispatcher and IProcessLauncher is a singleton. The Root calls expose
 * entry types such as Bootstrapper, ILogger, MainWindowViewModel and AnalyticsClient. Factory
 * lambdas are used where construction needs computed input: the logger depends on a test
 * configuration loaded from a deployment-dependent file, and the analytics implementation needs a
 * data folder chosen by deployment type. Installation source view models come from singleton Func
 * delegates, and a selector delegate picks a group or leaf view model and is also passed into each
 * view model for building children.
 */
namespace QuareFen.AppCenter.DIConfig;

using System;
using System.Collections.Generic;
using Pure.DI;
using System.Diagnostics.CodeAnalysis;
using QuareFen.Configuration;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.IO;
using QuareFen.AppCenter.Link;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.Payload;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.AppCenter.ViewModels;
using QuareFen.PackageUpdater.Service;
using QuareFen.Configuration.Installer;
using QuareFen.Data;
using QuareFen.Packages;
using QuareFen.Windows;
using QuareFen.Windows.Diagnostics;
using QuareFen.Windows.Threading;
using QuareFen.Logging;
using Quarefen.GA4Analytics;
using QuareFen.Constants;
using QuareFen.Diagnostics;
using QuareFen.Constants.Analytics;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Platform;
using System.IO;
using QuareFen.Telemetry;

partial class Composition
{
    /// <summary>
    /// Singleton means one instance per Composition object: a factory lambda runs the first time
    /// its contract is needed, and the result is reused afterwards. The two bindings with no As
    /// call fall back to Pure.DI's default transient lifetime, so every injection gets a new
    /// object. Each Root adds a way to pull that type directly from the composition; everything
    /// else is reached only as a dependency of those roots.
    /// </summary>
    void Setup() =>
        DI.Setup(nameof(Composition), CompositionKind.Internal)
            .Bind<Bootstrapper>()
            .As(Lifetime.Singleton)
            .To<Bootstrapper>()
            .Root<Bootstrapper>()

            .Bind<IProcessRegistryFactory>()
            .As(Lifetime.Singleton)
            .To<ProcessRegistryFactory>(
                ctx => new ProcessRegistryFactory(
                    (name, processType) => new ProcessRegistry(name, processType, 1024)))

            .Bind<IProcessRegistry>()
            .As(Lifetime.Singleton)
            .To<IProcessRegistry>(
                ctx =>
                {
                    // The factory resolved here is the singleton bound just above, whose
                    // constructor received a delegate that creates ProcessRegistry instances from
                    // a name and a process type.
                    ctx.Inject(out IProcessRegistryFactory processRegistryFactory);
                    // The identification marks this process as the AppCenter process type within
                    // the AppCenter product family, and that value is what the registry is created
                    // for.
                    var processIdentification = new ProcessIdentification(ProcessType.AppCenter, ProductFamilyType.AppCenter);
                    // The IProcessRegistry binding is a singleton, so this factory call runs at
                    // most once per composition and every consumer shares the resulting registry.
                    return processRegistryFactory.CreateProcessRegistry(processIdentification);
                })

            .Bind<IAppCenterLoggerFactory>()
            .As(Lifetime.Singleton)
            .To<AppCenterLoggerFactory>()
            .Bind<MicrosoftLoggerImpl>()
            .As(Lifetime.Singleton)
            .To<MicrosoftLoggerImpl>(
                ctx =>
                {
                    // Building the logger pulls in ITestConfiguration, which in turn needs
                    // IDeploymentContext and IXDocumentLoader. Anything those two depend on
                    // therefore cannot itself take ILogger from the container.
                    ctx.Inject(out ITestConfiguration testConfiguration);
                    ctx.Inject(out IAppCenterLoggerFactory loggerFactory);
                    // MicrosoftLoggerImpl is a singleton, so CreateLogger runs once and its result
                    // backs every ILogger consumer through the adapter below.
                    return loggerFactory.CreateLogger(testConfiguration);
                })
            .Bind<ILogger>()
            .As(Lifetime.Singleton)
            .To<QuareFenLoggerAdapter>(
                ctx =>
                {
                    // The adapter wraps the shared MicrosoftLoggerImpl, so all ILogger users write
                    // through one underlying logger instance.
                    ctx.Inject(out MicrosoftLoggerImpl loggerImpl);
                    return new QuareFenLoggerAdapter(loggerImpl);
                })
            .Root<ILogger>()
            .Bind<ITelemetry>()
            .As(Lifetime.Singleton)
            .To<ITelemetry>(
                ctx =>
                {
                    // The container does not construct telemetry; it hands out the existing static
                    // MsTelemetry.Instance, so the same object is seen inside and outside the
                    // composition.
                    return MsTelemetry.Instance;
                })
            .Root<ITelemetry>()

            .Bind<IInstallationsManager>()
            .As(Lifetime.Singleton)
            .To<InstallationsManager>()
            .Bind<IExecutableRunner>()
            .As(Lifetime.Singleton)
            .To<ExecutableRunner>()
            .Bind<IInstallationSourcesProvider>()
            .As(Lifetime.Singleton)
            .To<InstallationSourcesProvider>()
            .Bind<IActionQueue>()
            .As(Lifetime.Singleton)
            .To<ActionQueue>()
            .Bind<IPrioritizedInstallationsProvider>()
            .As(Lifetime.Singleton)
            .To<PrioritizedInstallationsProvider>()
            .Bind<ILocalizationService>()
            .As(Lifetime.Singleton)
            .To<LocalizationService>()
            .Root<ILocalizationService>()

            .Bind<MainWindowViewModel>()
            .As(Lifetime.Singleton)
            .To<MainWindowViewModel>()
            .Root<MainWindowViewModel>()
            .Bind<Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModel>>()
            .As(Lifetime.Singleton)
            .To<Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModel>>(ctx =>
                (installationSource, parentInstallationSourceViewModel) =>
                {
                    // These Inject calls sit inside the returned delegate, so they run on each
                    // invocation. Singleton dependencies come back as the same instances each
                    // time, while IDispatcher is transient, so every created view model gets its
                    // own MainThreadDispatcher.
                    ctx.Inject(out ILogger logger);
                    // The selector delegate bound further down is passed in so this view model can
                    // create view models for child sources; the recursion is resolved lazily at
                    // call time, not while the container is being built.
                    ctx.Inject(out Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase> createChildViewModel);
                    ctx.Inject(out IInstallationsManager installationsManager);
                    ctx.Inject(out IDispatcher dispatcher);
                    ctx.Inject(out IExecutableRunner executableRunner);
                    ctx.Inject(out IPrioritizedInstallationsProvider prioritizedInstallationsProvider);
                    ctx.Inject(out ILocalizationService localizationService);
                    ctx.Inject(out IAnalyticsService analyticsService);
                    ctx.Inject(out IPackageWatcher packageWatcher);
                    ctx.Inject(out IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider);
                    // The returned leaf view model receives the source and its parent, plus the
                    // services resolved above. Argument order must follow the
                    // InstallationSourceViewModel constructor, because several parameters are
                    // delegates and interfaces that are only told apart by position.
                    return new InstallationSourceViewModel(
                        logger,
                        installationSource,
                        parentInstallationSourceViewModel,
                        createChildViewModel,
                        installationsManager,
                        dispatcher,
                        executableRunner,
                        prioritizedInstallationsProvider,
                        localizationService,
                        analyticsService,
                        packageWatcher,
                        installationSourceUiDescriptorProvider
                    );
                })
            .Bind<Func<InstallationSource, InstallationSourceViewModelBase, GroupInstallationSourceViewModel>>()
            .As(Lifetime.Singleton)
            .To<Func<InstallationSource, InstallationSourceViewModelBase, GroupInstallationSourceViewModel>>(ctx =>
                (installationSource, parentInstallationSourceViewModel) =>
                {
                    // Same resolution as the leaf factory above, performed per call; the group
                    // variant also receives the selector delegate so it can build a view model for
                    // each of its children.
                    ctx.Inject(out ILogger logger);
                    ctx.Inject(out Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase> createChildViewModel);
                    ctx.Inject(out IInstallationsManager installationsManager);
                    ctx.Inject(out IDispatcher dispatcher);
                    ctx.Inject(out IExecutableRunner executableRunner);
                    ctx.Inject(out IPrioritizedInstallationsProvider prioritizedInstallationsProvider);
                    ctx.Inject(out ILocalizationService localizationService);
                    ctx.Inject(out IAnalyticsService analyticsService);
                    ctx.Inject(out IPackageWatcher packageWatcher);
                    ctx.Inject(out IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider);
                    // Apart from the concrete type, the arguments match the leaf factory's
                    // arguments exactly. Any change to the shared constructor parameter list has
                    // to be made in both factories.
                    return new GroupInstallationSourceViewModel(
                        logger,
                        installationSource,
                        parentInstallationSourceViewModel,
                        createChildViewModel,
                        installationsManager,
                        dispatcher,
                        executableRunner,
                        prioritizedInstallationsProvider,
                        localizationService,
                        analyticsService,
                        packageWatcher,
                        installationSourceUiDescriptorProvider
                    );
                })
            .Bind<Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase>>()
            .As(Lifetime.Singleton)
            .To<Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModelBase>>(ctx =>
                (installationSource, parentInstallationSourceViewModel) =>
                {
                    // The choice depends only on the child count. A source with 3 children becomes
                    // a GroupInstallationSourceViewModel, and a source with 0 children becomes an
                    // InstallationSourceViewModel. A null installationSource, or a null Children
                    // collection, throws NullReferenceException here.
                    if (installationSource.Children.Count > 0)
                    {
                        // The group factory is resolved only when needed; the group view model it
                        // builds gets this same selector, so nested sources are classified level
                        // by level using the same rule.
                        ctx.Inject(out Func<InstallationSource, InstallationSourceViewModelBase, GroupInstallationSourceViewModel> createGroupInstallationSourceViewModel);
                        return createGroupInstallationSourceViewModel(installationSource, parentInstallationSourceViewModel);
                    }
                    else
                    {
                        // Leaf sources go to the plain view model factory; both factories return
                        // types assignable to InstallationSourceViewModelBase, which is the
                        // declared result of this selector.
                        ctx.Inject(out Func<InstallationSource, InstallationSourceViewModelBase, InstallationSourceViewModel> createInstallationSourceViewModel);
                        return createInstallationSourceViewModel(installationSource, parentInstallationSourceViewModel);
                    }
                })
            .Bind<IDispatcher>()
            .To<MainThreadDispatcher>()
            .Bind<IProcessLauncher>().To<ProcessLauncher>()
            .Bind<IDeploymentContext>().As(Lifetime.Singleton).To<DeploymentContext>()
            .Bind<IXDocumentLoader>().As(Lifetime.Singleton).To<XDocumentLoader>(
                _ =>
                    new XDocumentLoader(
                        new NullLogger()
                    )
            )
            .Bind<ITestConfiguration>()
            .As(Lifetime.Singleton)
            .To<ITestConfiguration>(
                ctx =>
                {
                    // The XDocumentLoader used here is built with a NullLogger rather than the
                    // container's ILogger. Building ILogger needs this test configuration, so
                    // resolving ILogger for the loader would make the graph depend on itself.
                    ctx.Inject(out IDeploymentContext deploymentContext);
                    ctx.Inject(out IXDocumentLoader xDocumentLoader);

                    // The configuration file location is chosen from the deployment type, so
                    // desktop and side-loaded deployments can read different files.
                    var configFilePath =
                        TestConfigurationPathProvider.GetConfigurationPath(deploymentContext.DeploymentType);

                    // The provider is given the shared loader and the resolved path, and
                    // TestConfiguration reads its document through this provider rather than from
                    // the path directly.
                    IXDocumentProvider xDocumentProvider = new ReloadingXDocumentProvider(
                        xDocumentLoader,
                        configFilePath);
                    // ITestConfiguration is a singleton, so this whole path lookup and provider
                    // setup runs once per composition.
                    ITestConfiguration testConfiguration = new TestConfiguration(xDocumentProvider);

                    return testConfiguration;
                })
            .Bind<IEnvironmentContext>().As(Lifetime.Singleton).To<EnvironmentContext>()
            .Bind<IUpdateUriProvider>().As(Lifetime.Singleton).To<UpdateUriProvider>()
            .Bind<IAppInstallerDownloader>().As(Lifetime.Singleton).To<AppInstallerDownloader>(
                _ =>
                    new AppInstallerDownloader("QuareFen-Installer/1.0"))
            .Bind<IUpdateChannelTypeProvider>().As(Lifetime.Singleton).To<UpdateChannelTypeProvider>(
                _ =>
                    new UpdateChannelTypeProvider("AppCenter"))
            .Bind<IInstallConfigurationDataSource>().As(Lifetime.Singleton).To<FileInstallConfigurationDataSource>(
                ctx =>
                {
                    // The data source reads from the same FilePathConstants path that the store
                    // below writes to. The named arguments set 100 retries with a 100 ms delay for
                    // reads, against 10 retries with a 100 ms delay for writes. If each retry
                    // waits the full delay, reads can wait about 10 s in total and writes about 1
                    // s.
                    ctx.Inject(out ILogger logger);
                    return new FileInstallConfigurationDataSource(
                        logger,
                        FilePathConstants.InstallConfigurationDataFilePath,
                        ReadRetryDelayInMilliseconds: 100,
                        ReadMaxRetriesCount: 100);
                })
            .Bind<IFileInstallConfigurationDataStore>().As(Lifetime.Singleton).To<FileInstallConfigurationDataStore>(
                ctx =>
                {
                    // The store also needs the default data generator bound below; it shares the
                    // reader's file path, so both sides always address one file.
                    ctx.Inject(out ILogger logger);
                    ctx.Inject(out IInstallConfigurationDataGenerator installConfigurationDataGenerator);
                    return new FileInstallConfigurationDataStore(
                        logger,
                        installConfigurationDataGenerator,
                        FilePathConstants.InstallConfigurationDataFilePath,
                        WriteRetryDelayInMilliseconds: 100,
                        MaxRetriesCount: 10);
                })
            .Bind<IInstallConfigurationDataGenerator>().As(Lifetime.Singleton).To<DefaultInstallConfigurationDataGenerator>()
            .Bind<IInstallConfigurationManager>().As(Lifetime.Singleton).To<InstallConfigurationManager>()
            .Bind<DefaultProductModulesPair>().As(Lifetime.Singleton).To <DefaultProductModulesPair>(ctx => InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair)
            .Bind<DefaultAnalyticsConfiguration>().As(Lifetime.Singleton).To <DefaultAnalyticsConfiguration>(ctx => DefaultAnalyticsConfigurations.AppCenter)
            .Bind<ConfigurationManager>().As(Lifetime.Singleton).To<ConfigurationManager>()
            .Bind<IConfigurationProvider>().As(Lifetime.Singleton).To<ConfigurationManager>(
                ctx =>
                {
                    // Returning the ConfigurationManager singleton, instead of binding the
                    // interface straight to the class, makes IConfigurationProvider and
                    // ConfigurationManager the same object. A plain To<ConfigurationManager>()
                    // here would give this binding its own separate singleton.
                    ctx.Inject(out ConfigurationManager configurationManager);
                    return configurationManager;
                })
            .Bind<IConfigurationStorage>().As(Lifetime.Singleton).To<ConfigurationManager>(
                ctx =>
                {
                    // Same pattern as the provider binding: storage writes go to the instance that
                    // provider reads come from, so values stored through one interface are visible
                    // through the other.
                    ctx.Inject(out ConfigurationManager configurationManager);
                    return configurationManager;
                })
            .Bind<NicknamesToGAConfigurationConverter>().As(Lifetime.Singleton).To<NicknamesToGAConfigurationConverter>()
            .Bind<AnalyticStreamToNicknamesConverter>().As(Lifetime.Singleton).To<AnalyticStreamToNicknamesConverter>()
            .Bind<IApplicationActivation>().As(Lifetime.Singleton).To<UIApplicationActivation>()
            .Bind<IAnalytics>().As(Lifetime.Singleton).To<GA4AnalyticsAsyncImpl>(
                ctx =>
                {
                    // The deployment context decides both the QuareFen folder name and the base
                    // folder used for analytics data.
                    ctx.Inject(out IDeploymentContext deploymentContext);
                    ctx.Inject(out ILogger logger);
                    ctx.Inject(out IApplicationActivation applicationActivation);

                    // The folder name comes from a provider keyed by deployment type, so desktop
                    // and side-loaded deployments can use different names under their base
                    // folders.
                    var quareFenFolderName =
                        MsAppDataPathProvider.GetQuareFenFolderName(deploymentContext.DeploymentType);
                    // For a SideLoading deployment the base folder is the app's LocalCacheFolder
                    // path with "Local" appended. Any deployment type other than SideLoading or
                    // Desktop throws NotSupportedException, and that exception surfaces when
                    // IAnalytics is first resolved.
                    var baseDataFolderPath = deploymentContext.DeploymentType switch
                    {
                        DeploymentType.SideLoading =>
                            Path.Combine(global::Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, "Local"),
                        DeploymentType.Desktop =>
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        _ => throw new NotSupportedException()
                    };

                    // For a Desktop deployment this gives a path of the form
                    // LocalApplicationData\<QuareFen folder name>\AppCenter.
                    var dataFolderPath = Path.Combine(baseDataFolderPath, quareFenFolderName, "AppCenter");
                    // The analytics implementation gets the computed data folder, the shared
                    // logger and the application activation service. Because the binding is a
                    // singleton, the folder is computed only once.
                    var gA4AnalyticsAsyncImpl = new GA4AnalyticsAsyncImpl(
                        dataFolderPath,
                        logger,
                        applicationActivation);

                    // The instance is returned as IAnalytics, so consumers see only that
                    // interface.
                    return gA4AnalyticsAsyncImpl;
                })
            .Bind<AnalyticsClient>().As(Lifetime.Singleton).To<AnalyticsClient>()
            .Root<AnalyticsClient>()
            .Bind<IAnalyticsClient>().As(Lifetime.Singleton).To<AnalyticsClient>(
                ctx =>
                {
                    // IAnalyticsClient resolves to the AnalyticsClient root singleton, so code
                    // that uses the root and code that uses the interface work with one client.
                    ctx.Inject(out AnalyticsClient analyticsClient);
                    return analyticsClient;
                })
            .Bind<IInstallConfigurationDataProvider>().As(Lifetime.Singleton).To<InstallConfigurationDataProvider>()
            .Bind<IAnalyticsService>().As(Lifetime.Singleton).To<AnalyticsService>()
            .Bind<IPackageWatcher>().As(Lifetime.Singleton).To<PackageWatcher>()
            .Bind<IFileWriteLockFactory>().As(Lifetime.Singleton).To<FileWriteLockFactory>()
            .Bind<IAutoInstallationsProvider>().As(Lifetime.Singleton).To<AutoInstallationsProvider>()
            .Root<IAutoInstallationsProvider>()
            .Bind<IPackageDependenciesProvider>().As(Lifetime.Singleton).To<PackageDependenciesProvider>()
            .Bind<IApplicationRecoveryAndRestart>().As(Lifetime.Singleton).To<ApplicationRecoveryAndRestart>()
            .Bind<IPackageInstaller>().As(Lifetime.Singleton).To<PackageInstaller>()
            .Bind<IPackageUpdater>().As(Lifetime.Singleton).To<PackageUpdater>()
            .Bind<IPackageInfoProvider>().As(Lifetime.Singleton).To<ProductionPackageInfoProvider>()
            .Bind<IAppResourcesProvider>().As(Lifetime.Singleton).To<AppResourcesProvider>()
            .Root<IAppResourcesProvider>()
            .Bind<IAppVersionProvider>().As(Lifetime.Singleton).To<AppVersionProvider>()
            .Root<IAppVersionProvider>()
            .Bind<IInstallationErrorTypeProvider>().As(Lifetime.Singleton).To<InstallationErrorTypeProvider>()
            .Bind<ISignaturePayloadReader>().As(Lifetime.Singleton).To<SignaturePayloadReader>()
            .Bind<IExePayloadReader>().As(Lifetime.Singleton).To<ExePayloadReader>()
            .Bind<IPayloadReader>().As(Lifetime.Singleton).To<FallbackPayloadReader>()
            .Bind<IPayloadInstallConfigurationDataSource>().As(Lifetime.Singleton).To<PayloadInstallConfigurationDataSource>()
            .Bind<IPayloadParser>().As(Lifetime.Singleton).To<JsonPayloadParser>()
            .Bind<IWebView2InstallationDetector>().As(Lifetime.Singleton).To<WebView2InstallationDetector>()
            .Bind<IExternalPackageInstallationDetector>().As(Lifetime.Singleton).To<ExternalPackageInstallationDetector>()
            .Bind<IExternalPackageInstallationManager>().As(Lifetime.Singleton).To<ExternalPackageInstallationManager>()
            .Bind<IExternalPackageInstaller>().As(Lifetime.Singleton).To<ExternalPackageInstaller>()
            .Bind<IComInstanceProvider>().As(Lifetime.Singleton).To<ComInstanceProvider>()
            .Bind<IWebView2Installer>().As(Lifetime.Singleton).To<WebView2Installer>()
            .Bind<IInstallationSourceUiDescriptorProvider>().As(Lifetime.Singleton).To<InstallationSourceUiDescriptorProvider>()
            .Bind<ISideLoadingPolicyChecker>().As(Lifetime.Singleton).To<SideLoadingPolicyChecker>()
            .Bind<IImageUrisProvider>().As(Lifetime.Singleton).To<ImageUrisProvider>()
            .Bind<IImageDownloader>().As(Lifetime.Singleton).To<ImageDownloader>()
            .Bind<IImageProvider>().As(Lifetime.Singleton).To<ImageProvider>()
            .Bind<IInstallationErrorInfoProvider>().As(Lifetime.Singleton).To<InstallationErrorInfoProvider>()
            .Root<IInstallationErrorInfoProvider>()
            .Bind<IUserFlowProvider>().As(Lifetime.Singleton).To<UserFlowProvider>()
            .Root<IUserFlowProvider>()
            .Bind<Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator>>().As(Lifetime.Singleton).To<Func<IReadOnlyList<InstallationSource>, IInstallationProgressAccumulator>>(
                ctx =>
                    (installationSources) =>
                    {
                        // The delegate itself is a singleton, but every call creates a new
                        // accumulator for the list it is given, so separate installation runs do
                        // not share progress state.
                        return new InstallationProgressAccumulator(installationSources);
                    })
            .Bind<IInstallationSourcesBuilder>().As(Lifetime.Singleton).To<InstallationSourcesBuilder>()
            .Bind<Func<InstallationSourceViewModelBase, AdditionalInstallationSourceViewModel>>()
            .As(Lifetime.Singleton)
            .To<Func<InstallationSourceViewModelBase, AdditionalInstallationSourceViewModel>>(ctx =>
                (installationSourceViewModelBase) =>
                {
                    // The descriptor provider is resolved per call inside the delegate; because it
                    // is a singleton, every additional view model shares one instance.
                    ctx.Inject(out IInstallationSourceUiDescriptorProvider installationViewModelUiAdapter);
                    // The additional view model wraps an existing view model rather than a source,
                    // so it can only be created after the base view model exists.
                    return new AdditionalInstallationSourceViewModel(
                        installationSourceViewModelBase,
                        installationViewModelUiAdapter
                    );
                })
        ;
}
