/*
 * Builds, caches and tears down the app's shared service graph. Each service is made or fetched
 * the first time it is needed, stored in a singleton field on the composition that _rootM06D02di
 * refers to, and reused after that. The static constructor registers resolvers for eleven entry
 * types and packs them into a lookup keyed by type. The Create methods return finished services.
 * The Ensure helpers fill a field only while it is still null, building its dependencies first
 * through one another. Dispose takes the list of recorded disposables, clears the singleton fields
 * it names, and then disposes the recorded objects newest first.
 */
namespace QuareFen.AppCenter.DIConfig
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Channels;
    using QuareFen.AppCenter;
    using QuareFen.AppCenter.Analytics;
    using QuareFen.AppCenter.Configuration;
    using QuareFen.AppCenter.Installations;
    using QuareFen.AppCenter.IO;
    using QuareFen.AppCenter.Link;
    using QuareFen.AppCenter.Localization;
    using QuareFen.AppCenter.Payload;
    using QuareFen.AppCenter.ProcessManagement;
    using QuareFen.AppCenter.ViewModels;
    using QuareFen.Configuration;
    using QuareFen.Configuration.Installer;
    using QuareFen.Constants;
    using QuareFen.Constants.Analytics;
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Logging;
    using QuareFen.Packages;
    using QuareFen.PackageUpdater.Service;
    using QuareFen.Telemetry;
    using QuareFen.Windows;
    using Pure.DI;
    using Quarefen.GA4Analytics;

    internal partial class Composition: IDisposable
    {
        #pragma warning disable 169
        /// <summary>
        /// Releases everything the composition has recorded as disposable. Under the lock it swaps
        /// the tracking array and count for a fresh six-slot array and a zero index. It also resets
        /// each singleton field named here to null. The disposal itself runs after the lock is
        /// released, so no Dispose call runs while other threads are blocked on _lockM06D02di.
        /// </summary>
        public void Dispose()
        {
            // These locals hold the values captured under the lock, so the loop below works on a
            // snapshot that no concurrent registration can change.
            int disposablesCount;
            object[] disposables;
            lock (_lockM06D02di)
            {
                // _disposeIndexM06D02di is both the count of recorded objects and the next free
                // slot. Resetting it to zero means later registrations start writing at slot 0 of
                // the new array.
                disposablesCount = _disposeIndexM06D02di;
                _disposeIndexM06D02di = 0;
                disposables = _disposablesM06D02di;
                // A fresh array replaces the old one rather than clearing it. The old array, still
                // referenced by the local, is what gets disposed below.
                _disposablesM06D02di = new object[6];
                // Nulling the cached singletons makes any later Ensure or Create call on this
                // instance build the object again instead of handing out one that may already be
                // disposed.
                _singletonUserFlowProviderM06D02di97 = default(UserFlowProvider?);
                _singletonInstallConfigurationDataProviderM06D02di67 = default(QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider?);
                _singletonInstallConfigurationManagerM06D02di55 = default(InstallConfigurationManager?);
                _singletonQuareFenLoggerAdapterM06D02di31 = default(QuareFenLoggerAdapter?);
                _singletonFileInstallConfigurationDataSourceM06D02di52 = default(FileInstallConfigurationDataSource?);
                _singletonPayloadInstallConfigurationDataSourceM06D02di83 = default(PayloadInstallConfigurationDataSource?);
                _singletonFileInstallConfigurationDataStoreM06D02di53 = default(FileInstallConfigurationDataStore?);
                _singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = default(DefaultInstallConfigurationDataGenerator?);
                _singletonDefaultProductModulesPairM06D02di56 = default(QuareFen.Constants.DefaultProductModulesPair?);
                _singletonMicrosoftLoggerImplM06D02di30 = default(MicrosoftLoggerImpl?);
                _singletonITestConfigurationM06D02di47 = default(ITestConfiguration?);
                _singletonAppCenterLoggerFactoryM06D02di29 = default(AppCenterLoggerFactory?);
                _singletonDeploymentContextM06D02di45 = default(DeploymentContext?);
                _singletonXDocumentLoaderM06D02di46 = default(XDocumentLoader?);
                _singletonITelemetryM06D02di32 = default(ITelemetry?);
                _singletonJsonPayloadParserM06D02di84 = default(JsonPayloadParser?);
                _singletonFallbackPayloadReaderM06D02di82 = default(FallbackPayloadReader?);
                _singletonSignaturePayloadReaderM06D02di80 = default(SignaturePayloadReader?);
                _singletonExePayloadReaderM06D02di81 = default(ExePayloadReader?);
                _singletonInstallationErrorInfoProviderM06D02di96 = default(InstallationErrorInfoProvider?);
                _singletonLocalizationServiceM06D02di38 = default(QuareFen.AppCenter.Localization.LocalizationService?);
                _singletonAppVersionProviderM06D02di78 = default(AppVersionProvider?);
                _singletonAppResourcesProviderM06D02di77 = default(AppResourcesProvider?);
                _singletonAutoInstallationsProviderM06D02di71 = default(QuareFen.AppCenter.Installations.AutoInstallationsProvider?);
                _singletonConfigurationManagerM06D02di59 = default(ConfigurationManager?);
                _singletonConfigurationManagerM06D02di58 = default(ConfigurationManager?);
                _singletonAnalyticsClientM06D02di65 = default(AnalyticsClient?);
                _singletonGA4AnalyticsAsyncImplM06D02di64 = default(GA4AnalyticsAsyncImpl?);
                _singletonNicknamesToGAConfigurationConverterM06D02di61 = default(NicknamesToGAConfigurationConverter?);
                _singletonAnalyticStreamToNicknamesConverterM06D02di62 = default(AnalyticStreamToNicknamesConverter?);
                _singletonEnvironmentContextM06D02di48 = default(EnvironmentContext?);
                _singletonDefaultAnalyticsConfigurationM06D02di57 = default(QuareFen.Constants.Analytics.DefaultAnalyticsConfiguration?);
                _singletonUIApplicationActivationM06D02di63 = default(UIApplicationActivation?);
                _singletonMainWindowViewModelM06D02di39 = default(MainWindowViewModel?);
                _singletonInstallationsManagerM06D02di33 = default(InstallationsManager?);
                _singletonFuncM06D02di42 = default(System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase>?);
                _singletonAnalyticsServiceM06D02di68 = default(AnalyticsService?);
                _singletonActionQueueM06D02di36 = default(ActionQueue?);
                _singletonPackageWatcherM06D02di69 = default(PackageWatcher?);
                _singletonExecutableRunnerM06D02di34 = default(ExecutableRunner?);
                _singletonInstallationErrorTypeProviderM06D02di79 = default(QuareFen.AppCenter.Installations.InstallationErrorTypeProvider?);
                _singletonImageProviderM06D02di95 = default(ImageProvider?);
                _singletonFuncM06D02di98 = default(System.Func<System.Collections.Generic.IReadOnlyList<QuareFen.AppCenter.Installations.InstallationSource>, QuareFen.AppCenter.Installations.IInstallationProgressAccumulator>?);
                _singletonFuncM06D02di100 = default(System.Func<QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.AdditionalInstallationSourceViewModel>?);
                _singletonInstallationSourceUiDescriptorProviderM06D02di91 = default(InstallationSourceUiDescriptorProvider?);
                _singletonImageDownloaderM06D02di94 = default(ImageDownloader?);
                _singletonImageUrisProviderM06D02di93 = default(ImageUrisProvider?);
                _singletonSideLoadingPolicyCheckerM06D02di92 = default(SideLoadingPolicyChecker?);
                _singletonAnalyticsClientM06D02di66 = default(AnalyticsClient?);
                _singletonFuncM06D02di41 = default(System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.GroupInstallationSourceViewModel>?);
                _singletonFuncM06D02di40 = default(System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.InstallationSourceViewModel>?);
                _singletonPrioritizedInstallationsProviderM06D02di37 = default(PrioritizedInstallationsProvider?);
                _singletonInstallationSourcesProviderM06D02di35 = default(InstallationSourcesProvider?);
                _singletonPackageInstallerM06D02di74 = default(PackageInstaller?);
                _singletonInstallationSourcesBuilderM06D02di99 = default(InstallationSourcesBuilder?);
                _singletonPackageDependenciesProviderM06D02di72 = default(PackageDependenciesProvider?);
                _singletonAppInstallerDownloaderM06D02di50 = default(AppInstallerDownloader?);
                _singletonUpdateUriProviderM06D02di49 = default(QuareFen.Windows.UpdateUriProvider?);
                _singletonExternalPackageInstallationManagerM06D02di87 = default(ExternalPackageInstallationManager?);
                _singletonExternalPackageInstallationDetectorM06D02di86 = default(ExternalPackageInstallationDetector?);
                _singletonExternalPackageInstallerM06D02di88 = default(ExternalPackageInstaller?);
                _singletonComInstanceProviderM06D02di89 = default(ComInstanceProvider?);
                _singletonWebView2InstallerM06D02di90 = default(WebView2Installer?);
                _singletonWebView2InstallationDetectorM06D02di85 = default(WebView2InstallationDetector?);
                _singletonUpdateChannelTypeProviderM06D02di51 = default(UpdateChannelTypeProvider?);
                _singletonProductionPackageInfoProviderM06D02di76 = default(QuareFen.AppCenter.Installations.ProductionPackageInfoProvider?);
                _singletonBootstrapperM06D02di26 = default(Bootstrapper)!;
                _singletonConfigurationManagerM06D02di60 = default(ConfigurationManager?);
                _singletonFileWriteLockFactoryM06D02di70 = default(FileWriteLockFactory?);
            }

            // Walks the snapshot backwards: with a count of 3 it visits indices 2, 1 and 0.
            // Objects are therefore disposed in reverse order of registration, so a later object
            // that depends on an earlier one is released first.
            while (disposablesCount-- > 0)
            {
                // Slots that hold something that is not IDisposable are skipped rather than
                // treated as an error.
                if (disposables[disposablesCount] is not IDisposable d)
                {
                    continue;
                }

                // Every exception from an individual Dispose is caught and dropped, so one failing
                // object does not stop the remaining ones from being released.
                try
                {
                    d.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }
        #pragma warning restore 169
        
        /// <summary>
        /// Runs once per type before first use. It stores one resolver instance per supported type
        /// in the generic static holder ResolverM06D02di&lt;T&gt;.Value, which gives a direct
        /// per-type lookup when the type is known at compile time.
        /// </summary>
        static Composition()
        {
            // There are eleven registrations, _0000 through _0010. The same instances are reused
            // in the bucket table below, so both lookup paths resolve through identical resolver
            // objects.
            ResolverM06D02di<Bootstrapper>.Value = new ResolverM06D02di_0000();
            ResolverM06D02di<QuareFen.Core.Contracts.Interfaces.ILogger>.Value = new ResolverM06D02di_0001();
            ResolverM06D02di<ITelemetry>.Value = new ResolverM06D02di_0002();
            ResolverM06D02di<QuareFen.AppCenter.Localization.ILocalizationService>.Value = new ResolverM06D02di_0003();
            ResolverM06D02di<MainWindowViewModel>.Value = new ResolverM06D02di_0004();
            ResolverM06D02di<QuareFen.AppCenter.Analytics.AnalyticsClient>.Value = new ResolverM06D02di_0005();
            ResolverM06D02di<IAutoInstallationsProvider>.Value = new ResolverM06D02di_0006();
            ResolverM06D02di<IAppResourcesProvider>.Value = new ResolverM06D02di_0007();
            ResolverM06D02di<IAppVersionProvider>.Value = new ResolverM06D02di_0008();
            ResolverM06D02di<IInstallationErrorInfoProvider>.Value = new ResolverM06D02di_0009();
            ResolverM06D02di<IUserFlowProvider>.Value = new ResolverM06D02di_0010();
            // Builds the lookup used when the type is only known at run time, as a System.Type.
            // Pure.DI's Buckets.Create spreads the eleven type/resolver pairs over 22 buckets and
            // reports the size of each bucket through _bucketSizeM06D02di, which a lookup needs in
            // order to index into _bucketsM06D02di.
            _bucketsM06D02di = Pure.DI.Buckets<IResolver<Composition, object?>>.Create(22, out _bucketSizeM06D02di, new []
            {
                new Pair<IResolver<Composition, object?>>(typeof (Bootstrapper), ResolverM06D02di<Bootstrapper>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (QuareFen.Core.Contracts.Interfaces.ILogger), ResolverM06D02di<QuareFen.Core.Contracts.Interfaces.ILogger>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (ITelemetry), ResolverM06D02di<ITelemetry>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (QuareFen.AppCenter.Localization.ILocalizationService), ResolverM06D02di<QuareFen.AppCenter.Localization.ILocalizationService>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (MainWindowViewModel), ResolverM06D02di<MainWindowViewModel>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (QuareFen.AppCenter.Analytics.AnalyticsClient), ResolverM06D02di<QuareFen.AppCenter.Analytics.AnalyticsClient>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (IAutoInstallationsProvider), ResolverM06D02di<IAutoInstallationsProvider>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (IAppResourcesProvider), ResolverM06D02di<IAppResourcesProvider>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (IAppVersionProvider), ResolverM06D02di<IAppVersionProvider>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (IInstallationErrorInfoProvider), ResolverM06D02di<IInstallationErrorInfoProvider>.Value!),
                new Pair<IResolver<Composition, object?>>(typeof (IUserFlowProvider), ResolverM06D02di<IUserFlowProvider>.Value!)
            });
        }

        /// <summary>
        /// Returns the one shared file write lock factory, creating it on first call together with
        /// its telemetry and logger dependencies.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IFileWriteLockFactory CreateFileWriteLockFactoryM06D02di()
        {
            // This first null check without the lock is the fast path: once the factory exists,
            // callers read it without ever taking _lockM06D02di.
            if (_rootM06D02di._singletonFileWriteLockFactoryM06D02di70 == null)
            {
                lock (_lockM06D02di)
                {
                    // The second check, inside the lock, covers two threads that both passed the
                    // first test. Only the first of them to get the lock builds the factory; the
                    // other finds the field already set.
                    if (_rootM06D02di._singletonFileWriteLockFactoryM06D02di70 == null)
                    {
                        // Telemetry is not constructed here. The shared MsTelemetry.Instance is
                        // cached in the field, so it is never recorded for disposal.
                        if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                        {
                            _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                        }

                        // The logger adapter wraps the logger implementation, so that
                        // implementation, and through it the test configuration, must be built
                        // first. This same three-step block recurs in most Ensure helpers below,
                        // and whichever runs first creates the adapter for all of them.
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            EnsureMicrosoftLoggerImplInitializedM06D02di();
                            var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                        }

                        // Both dependencies are guaranteed non-null at this point by the two
                        // blocks above.
                        _rootM06D02di._singletonFileWriteLockFactoryM06D02di70 = new FileWriteLockFactory(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                    }
                }
            }

            // The null-forgiving operator is valid because either the fast-path check or the
            // locked block has set the field by this point.
            return _rootM06D02di._singletonFileWriteLockFactoryM06D02di70!;
        }
        
        /// <summary>
        /// Returns the shared telemetry object, caching MsTelemetry.Instance in the singleton field
        /// on first use under the same double-checked lock as the other Create methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private ITelemetry CreateITelemetryM06D02di()
        {
            if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                    {
                        _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                    }
                }
            }

            return _rootM06D02di._singletonITelemetryM06D02di32!;
        }
        
        /// <summary>
        /// Returns the shared logger adapter. Unlike the Ensure helpers, this method contains no
        /// code that builds the adapter, so the field must already hold a value when the return
        /// statement runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private QuareFen.Core.Contracts.Interfaces.ILogger CreateILoggerM06D02di()
        {
            yc();
            return _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31!;
        }
        
        /// <summary>
        /// Builds the test configuration that the logger and the environment context are created
        /// from. It takes no lock itself; in this file it is reached from locked code through
        /// EnsureMicrosoftLoggerImplInitializedM06D02di, and also from
        /// EnsureNicknamesToGAConfigurationConverterInitializedM06D02di.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureITestConfigurationInitializedM06D02di()
        {
            if (_rootM06D02di._singletonITestConfigurationM06D02di47 == null)
            {
                if (_rootM06D02di._singletonXDocumentLoaderM06D02di46 == null)
                {
                    // The document loader gets a NullLogger instead of the shared adapter. The
                    // adapter is built from a logger that itself needs this test configuration, so
                    // using it here would make the construction circular.
                    _rootM06D02di._singletonXDocumentLoaderM06D02di46 = new XDocumentLoader(new NullLogger());
                }

                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new DeploymentContext();
                }

                var deploymentContext = _rootM06D02di._singletonDeploymentContextM06D02di45;
                var fileSystem = _rootM06D02di._singletonXDocumentLoaderM06D02di46!;
                // The configuration file path is chosen from the deployment type of the
                // DeploymentContext, so different deployment types can read different test
                // configuration files.
                var testConfigPath = TestConfigurationPathProvider.GetConfigurationPath(deploymentContext.DeploymentType);
                // The XML provider is given the loader and the chosen path, and passes a null
                // TimeSpan for its last argument.
                var xDocumentProvider = new ReloadingXDocumentProvider(fileSystem, testConfigPath, default(TimeSpan?));
                var testConfig = new TestConfiguration(xDocumentProvider);
                _rootM06D02di._singletonITestConfigurationM06D02di47 = testConfig;
            }
        }
        
        /// <summary>
        /// Creates the logger implementation from the logger factory and the test configuration. It
        /// is the only object this file records for disposal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureMicrosoftLoggerImplInitializedM06D02di()
        {
            if (_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 == null)
            {
                if (_rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 == null)
                {
                    _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new AppCenterLoggerFactory();
                }

                // The test configuration must exist before CreateLogger is called, because it is
                // passed in as the logger's configuration.
                EnsureITestConfigurationInitializedM06D02di();
                var testConfiguration = _rootM06D02di._singletonITestConfigurationM06D02di47!;
                var loggerFactory = _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29!;
                _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = loggerFactory.CreateLogger(testConfiguration);
                // Records the logger in the disposables array and advances the index, so Dispose
                // will release it. The array has six slots after each reset, and this write does
                // not check that bound.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }
        
        /// <summary>
        /// Builds the file-backed install configuration store. It needs the default data generator
        /// and the logger adapter, and creates each of them if it does not exist yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureFileInstallConfigurationDataStoreInitializedM06D02di()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 == null)
            {
                // The generator depends on the default product/modules pair. That pair is taken
                // from a shared constant,
                // InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair, rather
                // than constructed.
                if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                {
                    if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                    {
                        _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                    }

                    _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                var logger_ = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31!;
                var installConfigurationDataGenerator = _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54!;
                // The store writes to the same file path constant that the file data source below
                // reads from. The literal arguments 100 and 10 are passed as given.
                _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new FileInstallConfigurationDataStore(logger_, installConfigurationDataGenerator, FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
            }
        }
        
        /// <summary>
        /// Builds the reader for executable-embedded payloads from the shared logger adapter and
        /// telemetry, creating either one if it is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureExePayloadReaderInitializedM06D02di()
        {
            if (_rootM06D02di._singletonExePayloadReaderM06D02di81 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                // Telemetry and the logger adapter are both ensured just above, so the constructor
                // never receives a null dependency through this path.
                _rootM06D02di._singletonExePayloadReaderM06D02di81 = new ExePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
        
        /// <summary>
        /// Builds the signature-based payload reader. It has the same two dependencies as the exe
        /// reader and the same lazy setup for each.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureSignaturePayloadReaderInitializedM06D02di()
        {
            if (_rootM06D02di._singletonSignaturePayloadReaderM06D02di80 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                // Caches the reader so that EnsureFallbackPayloadReaderInitializedM06D02di can
                // pass this same instance on.
                _rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new SignaturePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
        
        /// <summary>
        /// Builds the fallback payload reader, which combines the signature reader and the exe
        /// reader. Both readers are ensured before construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureFallbackPayloadReaderInitializedM06D02di()
        {
            if (_rootM06D02di._singletonFallbackPayloadReaderM06D02di82 == null)
            {
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                // The order of these two calls does not matter, since each fills only its own
                // field. Both must finish before the constructor below reads the two fields.
                EnsureExePayloadReaderInitializedM06D02di();
                EnsureSignaturePayloadReaderInitializedM06D02di();
                // The argument order is signature reader, then exe reader, then logger. This
                // differs from the order in which the readers were ensured above.
                _rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new FallbackPayloadReader(_rootM06D02di._singletonSignaturePayloadReaderM06D02di80, _rootM06D02di._singletonExePayloadReaderM06D02di81, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }
        
        /// <summary>
        /// Builds the JSON payload parser from the shared logger adapter and telemetry, creating
        /// either one if it is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureJsonPayloadParserInitializedM06D02di()
        {
            if (_rootM06D02di._singletonJsonPayloadParserM06D02di84 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                _rootM06D02di._singletonJsonPayloadParserM06D02di84 = new JsonPayloadParser(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
        
        /// <summary>
        /// Builds the install configuration source that reads from the payload. It draws on the
        /// fallback reader chain to obtain the payload and on the JSON parser to interpret it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsurePayloadInstallConfigurationDataSourceInitializedM06D02di()
        {
            if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
            {
                // Ensuring the fallback reader first also creates the logger adapter and telemetry
                // along the way. The later null checks in this method then usually find those
                // fields already set.
                EnsureFallbackPayloadReaderInitializedM06D02di();
                EnsureJsonPayloadParserInitializedM06D02di();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                // All four dependencies are shared singletons, so the exe and signature readers
                // inside the fallback reader are the same instances that other consumers of those
                // fields receive.
                _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
            }
        }
        
        /// <summary>
        /// Builds the file-backed install configuration source from the logger adapter and the
        /// install configuration data file path.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureFileInstallConfigurationDataSourceInitializedM06D02di()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
            {
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                var logger_ = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31!;
                // This reads the same path that FileInstallConfigurationDataStore writes. The
                // literal arguments 100 and 100 are passed as given.
                _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new FileInstallConfigurationDataSource(logger_, FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
            }
        }
        
        /// <summary>
        /// Assembles the install configuration manager from its file source, payload source, file
        /// store and default generator. It is the entry point that takes the lock for this whole
        /// branch of the graph.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureInstallConfigurationManagerInitializedM06D02di()
        {
            // Double-checked locking: the unlocked test skips the lock once the manager exists,
            // and the locked test inside guarantees only one thread builds it.
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        // The generator is ensured here even though the store helper below would
                        // also create it. Either way it ends up as one shared instance, because
                        // each path fills the field only while it is null.
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }

                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }

                        // These three helpers take no lock of their own. Calling them here, inside
                        // _lockM06D02di, keeps their check-then-create steps from running on two
                        // threads at once.
                        EnsureFileInstallConfigurationDataStoreInitializedM06D02di();
                        EnsurePayloadInstallConfigurationDataSourceInitializedM06D02di();
                        EnsureFileInstallConfigurationDataSourceInitializedM06D02di();
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            EnsureMicrosoftLoggerImplInitializedM06D02di();
                            var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                        }

                        // The manager receives the file data source, the payload data source, the
                        // file store and the generator. The store and the generator are the same
                        // instances the store helper used, so every part works against one
                        // generator.
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
        }
        
        /// <summary>
        /// Ensures the configuration manager exposed through field 59. It contains no locking of
        /// its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureConfigurationManagerInitializedM06D02di()
        {
            if (_rootM06D02di._singletonConfigurationManagerM06D02di59 == null)
            {
                // The underlying ConfigurationManager is created once and cached in field 58.
                if (_rootM06D02di._singletonConfigurationManagerM06D02di58 == null)
                {
                    _rootM06D02di._singletonConfigurationManagerM06D02di58 = new ConfigurationManager();
                }

                var configurationManager = _rootM06D02di._singletonConfigurationManagerM06D02di58;
                // Field 59 is set to the same object as field 58, so both fields expose a single
                // ConfigurationManager instance rather than two separate ones.
                _rootM06D02di._singletonConfigurationManagerM06D02di59 = configurationManager;
            }
        }
        
        /// <summary>
        /// Builds the converter that turns analytic streams into nicknames. It is built on an
        /// install configuration data provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureAnalyticStreamToNicknamesConverterInitializedM06D02di()
        {
            if (_rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    // The provider receives a delegate to
                    // CreateIInstallConfigurationManagerM06D02di instead of the manager itself.
                    // Building the manager and its locked dependency chain is therefore deferred
                    // until the provider first invokes the delegate.
                    Func<IInstallConfigurationManager> func001 = CreateIInstallConfigurationManagerM06D02di;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(func001);
                }

                // The data provider is a shared singleton, so any other consumer of field 67 gets
                // the same deferred manager access.
                _rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62 = new AnalyticStreamToNicknamesConverter(_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }
        
        /// <summary>
        /// Returns the install configuration manager, building it under the lock on first use. This
        /// is the method the delegate above wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager CreateIInstallConfigurationManagerM06D02di()
        {
            EnsureInstallConfigurationManagerInitializedM06D02di();
            return _rootM06D02di._singletonInstallConfigurationManagerM06D02di55!;
        }
        
        /// <summary>
        /// Builds the converter from nicknames to the GA configuration. It combines an environment
        /// context, the logger adapter and the default analytics configuration.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureNicknamesToGAConfigurationConverterInitializedM06D02di()
        {
            if (_rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61 == null)
            {
                if (_rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57 == null)
                {
                    // The default analytics configuration is taken from the shared
                    // DefaultAnalyticsConfigurations.AppCenter value rather than constructed.
                    _rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57 = DefaultAnalyticsConfigurations.AppCenter;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    var logger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30!;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(logger);
                }

                // The environment context is built from the test configuration, so it is created
                // together with that configuration if neither exists yet.
                if (_rootM06D02di._singletonEnvironmentContextM06D02di48 == null)
                {
                    EnsureITestConfigurationInitializedM06D02di();
                    _rootM06D02di._singletonEnvironmentContextM06D02di48 = new EnvironmentContext(_rootM06D02di._singletonITestConfigurationM06D02di47!);
                }

                // The constructor takes the environment context first, then the logger adapter,
                // then the default analytics configuration. All three fields are non-null by this
                // point.
                _rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61 = new NicknamesToGAConfigurationConverter(_rootM06D02di._singletonEnvironmentContextM06D02di48, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57);
            }
        }
    }
}
