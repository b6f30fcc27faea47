/*
 * Builds and hands out the application's services. One resolver class per exposed root type
 * forwards each request to a root property, and most root properties build their object graph
 * under _lockM06D02di the first time they are read. Built objects are cached in singleton fields
 * of _rootM06D02di, which every root and helper reads and fills, so a dependency created for one
 * root is reused by the next. The Ensure helpers and GetInstallConfigurationManager create missing
 * fields in dependency order. They record disposable objects in _disposablesM06D02di at
 * _disposeIndexM06D02di and then advance the index.
 */
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Link;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.Payload;
using QuareFen.AppCenter.ViewModels;
using QuareFen.Configuration;
using QuareFen.Configuration.Installer;
using QuareFen.Constants;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using QuareFen.Logging;
using QuareFen.Telemetry;
using QuareFen.Windows;
using Pure.DI;
using System;
using System.Runtime.CompilerServices;

namespace QuareFen.AppCenter.DIConfig
{
    internal partial class Composition : IDisposable
    {
        /// <summary>
        /// Fallback resolver for any type T. Both methods throw InvalidOperationException, whose
        /// message joins the two message constants with the type name; the tagged form also quotes
        /// the tag. Each subclass below overrides both methods for one root type.
        /// </summary>
        private class ResolverM06D02di<T>: IResolver<Composition, T>
        {
            /// <summary>
            /// A static field of a generic class exists once per closed type, so each T gets its
            /// own resolver instance here.
            /// </summary>
            public static IResolver<Composition, T> Value = new ResolverM06D02di<T>();

            public virtual T Resolve(Composition composite)
            {
                throw new InvalidOperationException($"{CannotResolveMessageM06D02di}{OfTypeMessageM06D02di}{typeof(T)}.");
            }
        
            public virtual T ResolveByTag(Composition composite, object tag)
            {
                throw new InvalidOperationException($"{CannotResolveMessageM06D02di}\"{tag}\" {OfTypeMessageM06D02di}{typeof(T)}.");
            }
        }

        /// <summary>
        /// Bootstrapper requests go to RootM06D02di11, which builds the Bootstrapper once under the
        /// lock and returns the cached one afterwards.
        /// </summary>
        private sealed class ResolverM06D02di_0000 : ResolverM06D02di<QuareFen.AppCenter.Bootstrapper>
        {
            public override Bootstrapper Resolve(Composition composition)
            {
                return composition.RootM06D02di11;
            }
        
            /// <summary>
            /// Only the untagged registration exists. A null tag resolves exactly like Resolve, and
            /// any other tag falls through to the base method and throws. Every resolver below
            /// repeats this pattern.
            /// </summary>
            public override Bootstrapper ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di11;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// ILogger requests go to RootM06D02di10, which calls CreateILoggerM06D02di on every
        /// request, without taking the lock and without caching at this level.
        /// </summary>
        private sealed class ResolverM06D02di_0001 : ResolverM06D02di<QuareFen.Core.Contracts.Interfaces.ILogger>
        {
            public override ILogger Resolve(Composition composition)
            {
                return composition.RootM06D02di10;
            }
        
            public override ILogger ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di10;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// ITelemetry requests likewise call CreateITelemetryM06D02di each time, with no lock or
        /// cache at this level.
        /// </summary>
        private sealed class ResolverM06D02di_0002 : ResolverM06D02di<QuareFen.Telemetry.ITelemetry>
        {
            public override ITelemetry Resolve(Composition composition)
            {
                return composition.RootM06D02di9;
            }
        
            public override ITelemetry ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di9;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// ILocalizationService requests return the one LocalizationService kept in
        /// _singletonLocalizationServiceM06D02di38.
        /// </summary>
        private sealed class ResolverM06D02di_0003 : ResolverM06D02di<QuareFen.AppCenter.Localization.ILocalizationService>
        {
            public override ILocalizationService Resolve(Composition composition)
            {
                return composition.RootM06D02di8;
            }
        
            public override ILocalizationService ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di8;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// MainWindowViewModel requests return the cached view model. Its first request builds a
        /// large part of the application graph.
        /// </summary>
        private sealed class ResolverM06D02di_0004 : ResolverM06D02di<QuareFen.AppCenter.ViewModels.MainWindowViewModel>
        {
            public override MainWindowViewModel Resolve(Composition composition)
            {
                return composition.RootM06D02di7;
            }
        
            public override MainWindowViewModel ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di7;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// AnalyticsClient requests return _singletonAnalyticsClientM06D02di65, read after xy()
        /// runs under the lock.
        /// </summary>
        private sealed class ResolverM06D02di_0005 : ResolverM06D02di<QuareFen.AppCenter.Analytics.AnalyticsClient>
        {
            public override AnalyticsClient Resolve(Composition composition)
            {
                return composition.RootM06D02di6;
            }
        
            public override AnalyticsClient ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di6;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// IAutoInstallationsProvider requests return
        /// _singletonAutoInstallationsProviderM06D02di71, read after xr() runs under the lock.
        /// </summary>
        private sealed class ResolverM06D02di_0006 : ResolverM06D02di<QuareFen.AppCenter.Installations.IAutoInstallationsProvider>
        {
            public override IAutoInstallationsProvider Resolve(Composition composition)
            {
                return composition.RootM06D02di5;
            }
        
            public override IAutoInstallationsProvider ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di5;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// IAppResourcesProvider requests return an AppResourcesProvider created with its
        /// parameterless constructor on the first request.
        /// </summary>
        private sealed class ResolverM06D02di_0007 : ResolverM06D02di<QuareFen.AppCenter.Link.IAppResourcesProvider>
        {
            public override IAppResourcesProvider Resolve(Composition composition)
            {
                return composition.RootM06D02di4;
            }
        
            public override IAppResourcesProvider ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di4;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// IAppVersionProvider requests return an AppVersionProvider created with its parameterless
        /// constructor on the first request.
        /// </summary>
        private sealed class ResolverM06D02di_0008 : ResolverM06D02di<QuareFen.AppCenter.IAppVersionProvider>
        {
            public override IAppVersionProvider Resolve(Composition composition)
            {
                return composition.RootM06D02di3;
            }
        
            public override IAppVersionProvider ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di3;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// IInstallationErrorInfoProvider requests go to RootM06D02di2, which combines the
        /// localization service with the user flow provider field.
        /// </summary>
        private sealed class ResolverM06D02di_0009 : ResolverM06D02di<QuareFen.AppCenter.IInstallationErrorInfoProvider>
        {
            public override IInstallationErrorInfoProvider Resolve(Composition composition)
            {
                return composition.RootM06D02di2;
            }
        
            public override IInstallationErrorInfoProvider ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di2;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        /// <summary>
        /// IUserFlowProvider requests return _singletonUserFlowProviderM06D02di97, read after xo()
        /// runs under the lock.
        /// </summary>
        private sealed class ResolverM06D02di_0010 : ResolverM06D02di<QuareFen.AppCenter.IUserFlowProvider>
        {
            public override IUserFlowProvider Resolve(Composition composition)
            {
                return composition.RootM06D02di1;
            }
        
            public override IUserFlowProvider ResolveByTag(Composition composition, object tag)
            {
                if (tag is null)
                    return composition.RootM06D02di1;
            
                return base.ResolveByTag(composition, tag);
            }
        }

        // Roots

        private Bootstrapper RootM06D02di11
        {
            get
            {
                // The null check and the creation both sit inside the lock, so two concurrent
                // first reads cannot build two Bootstrappers. After that, reads only take the lock
                // and return the cached instance.
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonBootstrapperM06D02di26 == null)
                    {
                        // The action queue is passed to the constructor as an instance, not as a
                        // factory, so it must exist before the constructor call below.
                        EnsureActionQueueM06D02di();
                        ya();
                        // IConfigurationStorage is the ConfigurationManager that IConfigurationProvider reads.
                        _rootM06D02di._singletonConfigurationManagerM06D02di60 = _rootM06D02di._singletonConfigurationManagerM06D02di59;
                        // Logger, telemetry and the file write lock factory are passed as method
                        // groups, so the Bootstrapper receives delegates it can call later. The
                        // action queue, the configuration manager and the analytics service are
                        // passed as already-built singletons.
                        _rootM06D02di._singletonBootstrapperM06D02di26 = new Bootstrapper(CreateILoggerM06D02di, CreateITelemetryM06D02di, _rootM06D02di._singletonActionQueueM06D02di36, _rootM06D02di._singletonConfigurationManagerM06D02di60, _rootM06D02di._singletonAnalyticsServiceM06D02di68, CreateFileWriteLockFactoryM06D02di);
                    }

                    return _rootM06D02di._singletonBootstrapperM06D02di26;
                }
            }
        }

        /// <summary>
        /// Nothing is cached here. Each read calls the factory method, so whether callers share one
        /// logger depends on CreateILoggerM06D02di.
        /// </summary>
        private ILogger RootM06D02di10 => CreateILoggerM06D02di();

        private ITelemetry RootM06D02di9 => CreateITelemetryM06D02di();

        private ILocalizationService RootM06D02di8
        {
            get
            {
                lock (_lockM06D02di)
                {
                    // EnsureLocalizationServiceM06D02di has no lock of its own, so it is called
                    // while _lockM06D02di is held.
                    EnsureLocalizationServiceM06D02di();
                    return _rootM06D02di._singletonLocalizationServiceM06D02di38;
                }
            }
        }

        private MainWindowViewModel RootM06D02di7
        {
            get
            {
                lock (_lockM06D02di)
                {
                    // The view model is built only on the first read. Each dependency is prepared
                    // before the constructor call, because that call reads all of them straight
                    // from the shared fields.
                    if (_rootM06D02di._singletonMainWindowViewModelM06D02di39 == null)
                    {
                        // The installations manager brings the action queue, the accumulator factory and
                        // the analytics service with it.
                        yj();
                        xt();
                        xq();
                        xr();
                        xo();
                        // The package watcher and the error type provider are created here only
                        // when an earlier root has not created them yet. The side-loading policy
                        // checker goes into its own field first, because the provider's
                        // constructor takes it.
                        if (_rootM06D02di._singletonPackageWatcherM06D02di69 == null)
                        {
                            _rootM06D02di._singletonPackageWatcherM06D02di69 = new QuareFen.Packages.PackageWatcher();
                        }
                        if (_rootM06D02di._singletonInstallationErrorTypeProviderM06D02di79 == null)
                        {
                            if (_rootM06D02di._singletonSideLoadingPolicyCheckerM06D02di92 == null)
                            {
                                _rootM06D02di._singletonSideLoadingPolicyCheckerM06D02di92 = new SideLoadingPolicyChecker(CreateILoggerM06D02di(), CreateITelemetryM06D02di());
                            }
                            _rootM06D02di._singletonInstallationErrorTypeProviderM06D02di79 = new InstallationErrorTypeProvider(_rootM06D02di._singletonSideLoadingPolicyCheckerM06D02di92);
                        }
                        EnsureImageProviderM06D02di();
                        // The view model factories are the composition's own methods: the group or leaf
                        // view model of a source, and the additional-app row around one.
                        _rootM06D02di._singletonFuncM06D02di42 ??= CreateInstallationSourceViewModelM06D02di;
                        _rootM06D02di._singletonFuncM06D02di100 ??= CreateAdditionalInstallationSourceViewModelM06D02di;
                        // The constructor takes sixteen arguments in order. MainThreadDispatcher
                        // is the only one created with new inline, and since this line runs once,
                        // the view model keeps a single dispatcher.
                        _rootM06D02di._singletonMainWindowViewModelM06D02di39 = new MainWindowViewModel(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonInstallationsManagerM06D02di33, _rootM06D02di._singletonFuncM06D02di42, new MainThreadDispatcher(), _rootM06D02di._singletonAnalyticsServiceM06D02di68, _rootM06D02di._singletonActionQueueM06D02di36, _rootM06D02di._singletonPackageWatcherM06D02di69, CreateITelemetryM06D02di(), _rootM06D02di._singletonExecutableRunnerM06D02di34, _rootM06D02di._singletonConfigurationManagerM06D02di59, _rootM06D02di._singletonAutoInstallationsProviderM06D02di71, _rootM06D02di._singletonInstallationErrorTypeProviderM06D02di79, _rootM06D02di._singletonImageProviderM06D02di95, _rootM06D02di._singletonUserFlowProviderM06D02di97, _rootM06D02di._singletonFuncM06D02di98, _rootM06D02di._singletonFuncM06D02di100);
                    }

                    return _rootM06D02di._singletonMainWindowViewModelM06D02di39;
                }
            }
        }

        private AnalyticsClient RootM06D02di6
        {
            get
            {
                lock (_lockM06D02di)
                {
                    // The field is read after xy() while the lock is still held, so another
                    // thread's first read cannot interleave between the call and the read.
                    xy();
                    return _rootM06D02di._singletonAnalyticsClientM06D02di65;
                }
            }
        }

        private IAutoInstallationsProvider RootM06D02di5
        {
            get
            {
                lock (_lockM06D02di)
                {
                    xr();
                    return _rootM06D02di._singletonAutoInstallationsProviderM06D02di71;
                }
            }
        }

        private IAppResourcesProvider RootM06D02di4
        {
            get
            {
                lock (_lockM06D02di)
                {
                    // ??= creates the provider only on the first read, and holding the lock keeps
                    // two simultaneous first reads from creating two providers.
                    return _rootM06D02di._singletonAppResourcesProviderM06D02di77 ??= new AppResourcesProvider();
                }
            }
        }

        private IAppVersionProvider RootM06D02di3
        {
            get
            {
                lock (_lockM06D02di)
                {
                    return _rootM06D02di._singletonAppVersionProviderM06D02di78 ??= new AppVersionProvider();
                }
            }
        }

        private IInstallationErrorInfoProvider RootM06D02di2
        {
            get
            {
                lock (_lockM06D02di)
                {
                    // Order matters here. The localization service and xo() run before the
                    // constructor, which takes _singletonLocalizationServiceM06D02di38 and
                    // _singletonUserFlowProviderM06D02di97 as those calls left them.
                    if (_rootM06D02di._singletonInstallationErrorInfoProviderM06D02di96 == null)
                    {
                        EnsureLocalizationServiceM06D02di();
                        xo();
                        _rootM06D02di._singletonInstallationErrorInfoProviderM06D02di96 = new InstallationErrorInfoProvider(_rootM06D02di._singletonLocalizationServiceM06D02di38, _rootM06D02di._singletonUserFlowProviderM06D02di97);
                    }

                    return _rootM06D02di._singletonInstallationErrorInfoProviderM06D02di96;
                }
            }
        }

        private IUserFlowProvider RootM06D02di1
        {
            get
            {
                lock (_lockM06D02di)
                {
                    xo();
                    return _rootM06D02di._singletonUserFlowProviderM06D02di97;
                }
            }
        }

        private void EnsureLocalizationServiceM06D02di()
        {
            // This helper has no lock of its own. Both callers shown, RootM06D02di8 and
            // RootM06D02di2, call it while holding _lockM06D02di, which keeps the check and the
            // creation together.
            if (_rootM06D02di._singletonLocalizationServiceM06D02di38 == null)
            {
                _rootM06D02di._singletonLocalizationServiceM06D02di38 = new LocalizationService();
            }
        }

        private void EnsureActionQueueM06D02di()
        {
            if (_rootM06D02di._singletonActionQueueM06D02di36 == null)
            {
                _rootM06D02di._singletonActionQueueM06D02di36 = new ActionQueue();
                // The queue is stored in the disposables array at the current index, and the index
                // then advances. The surrounding null check keeps it from being recorded twice.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonActionQueueM06D02di36;
            }
        }

        /// <summary>
        /// The slideshow images: the banner URIs of the environment and the first product, the
        /// downloader, and the provider that loops over them. Downloader and provider are disposed
        /// with the composition.
        /// </summary>
        private void EnsureImageProviderM06D02di()
        {
            if (_rootM06D02di._singletonImageProviderM06D02di95 == null)
            {
                if (_rootM06D02di._singletonImageDownloaderM06D02di94 == null)
                {
                    // The downloader is recorded in the disposables array right after creation,
                    // before the provider, so the array holds the two in creation order.
                    _rootM06D02di._singletonImageDownloaderM06D02di94 = new ImageDownloader();
                    _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonImageDownloaderM06D02di94;
                }
                if (_rootM06D02di._singletonImageUrisProviderM06D02di93 == null)
                {
                    // The EnvironmentContext constructor reads the test configuration field, so
                    // the configuration is prepared first.
                    EnsureITestConfigurationInitializedM06D02di();
                    if (_rootM06D02di._singletonEnvironmentContextM06D02di48 == null)
                    {
                        _rootM06D02di._singletonEnvironmentContextM06D02di48 = new EnvironmentContext(_rootM06D02di._singletonITestConfigurationM06D02di47);
                    }
                    if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                    {
                        // xp is stored as a delegate, so the data provider receives a factory and
                        // xp is not called here.
                        Func<IInstallConfigurationManager> managerFactory = xp;
                        _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                    }
                    _rootM06D02di._singletonImageUrisProviderM06D02di93 = new ImageUrisProvider(CreateILoggerM06D02di(), CreateITelemetryM06D02di(), _rootM06D02di._singletonEnvironmentContextM06D02di48, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
                }
                _rootM06D02di._singletonImageProviderM06D02di95 = new ImageProvider(CreateILoggerM06D02di(), _rootM06D02di._singletonImageDownloaderM06D02di94, _rootM06D02di._singletonImageUrisProviderM06D02di93);
                // Recording happens only inside the outer null check, so later calls add nothing
                // to the array.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonImageProviderM06D02di95;
            }
        }

        // Singletons
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager GetInstallConfigurationManager()
        {
            // The field is checked once without the lock as the fast path after creation, and
            // again inside the lock so that two threads that both saw null build only one manager.
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                lock(_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                // The default product and modules pair comes from
                                // InstallConfigurationDataConstants. It seeds the default data
                                // generator, which both the file store and the manager receive.
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }
                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }
                        if (_rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 == null)
                        {
                            if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                            {
                                if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                                {
                                    _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                                }
                                _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                            }
                            ILogger logger;
                            // The logger adapter wraps the Microsoft logger, cast to
                            // Microsoft.Extensions.Logging.ILogger. Every branch below repeats the
                            // same null check, so whichever branch runs first creates the adapter
                            // and the others reuse it.
                            if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                            {
                                EnsureMicrosoftLoggerExists();
                                MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                            }
                            logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                            IInstallConfigurationDataGenerator dataGenerator = _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
                            // The store and the file data source below both use
                            // FilePathConstants.InstallConfigurationDataFilePath, so they work on
                            // the same file. The store is given 100 and 10, while the source is
                            // given 100 and 100.
                            _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new FileInstallConfigurationDataStore(logger, dataGenerator, QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
                        }
                        if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
                        {
                            // The fallback reader's constructor takes the SignaturePayloadReader,
                            // the ExePayloadReader and the logger adapter, so all three are
                            // created before it.
                            if (_rootM06D02di._singletonFallbackPayloadReaderM06D02di82 == null)
                            {
                                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                                {
                                    EnsureMicrosoftLoggerExists();
                                    MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                                }
                                if (_rootM06D02di._singletonExePayloadReaderM06D02di81 == null)
                                {
                                    if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                                    {
                                        // Telemetry here is the static MsTelemetry.Instance. It is
                                        // stored in _singletonITelemetryM06D02di32 so every
                                        // payload component receives the same object.
                                        _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                                    }
                                    if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                                    {
                                        EnsureMicrosoftLoggerExists();
                                        MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                        _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                                    }
                                    _rootM06D02di._singletonExePayloadReaderM06D02di81 = new ExePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                                }
                                if (_rootM06D02di._singletonSignaturePayloadReaderM06D02di80 == null)
                                {
                                    if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                                    {
                                        _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                                    }
                                    if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                                    {
                                        EnsureMicrosoftLoggerExists();
                                        MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                        _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                                    }
                                    _rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new SignaturePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                                }
                                _rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new FallbackPayloadReader(_rootM06D02di._singletonSignaturePayloadReaderM06D02di80, _rootM06D02di._singletonExePayloadReaderM06D02di81, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
                            }
                            if (_rootM06D02di._singletonJsonPayloadParserM06D02di84 == null)
                            {
                                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                                {
                                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                                }
                                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                                {
                                    EnsureMicrosoftLoggerExists();
                                    MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                                }
                                _rootM06D02di._singletonJsonPayloadParserM06D02di84 = new JsonPayloadParser(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                            }
                            if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                            {
                                _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                            }
                            if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                            {
                                EnsureMicrosoftLoggerExists();
                                MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                            }
                            // The payload data source combines the JSON parser and the fallback
                            // reader, both built in the blocks just above.
                            _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
                        }
                        if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
                        {
                            ILogger dataSourceLogger;
                            if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                            {
                                EnsureMicrosoftLoggerExists();
                                MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                                _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                            }
                            dataSourceLogger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                            _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new FileInstallConfigurationDataSource(dataSourceLogger, QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
                        }
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            EnsureMicrosoftLoggerExists();
                            MicrosoftLoggerImpl microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter((Microsoft.Extensions.Logging.ILogger)microsoftLogger);
                        }
                        // The manager takes the file data source, the payload data source, the
                        // file store and the default generator. Each of the four is created above
                        // whenever it is missing, so none is null at this point.
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
            // After the first build, this read needs no lock, because the field is assigned only
            // while it is null.
            IInstallConfigurationManager manager = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return manager;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureTestConfigurationExists()
        {
            // Builds the test configuration from an XML document whose path
            // TestConfigurationPathProvider chooses from the deployment type.
            if (_rootM06D02di._singletonITestConfigurationM06D02di47 == null)
            {
                if (_rootM06D02di._singletonXDocumentLoaderM06D02di46 == null)
                {
                    // The loader gets a NullLogger rather than the application logger, because
                    // EnsureMicrosoftLoggerExists needs this configuration before it can build
                    // that logger.
                    _rootM06D02di._singletonXDocumentLoaderM06D02di46 = new XDocumentLoader((ILogger)(new NullLogger()));
                }
                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new DeploymentContext();
                }
                IDeploymentContext deploymentContext = _rootM06D02di._singletonDeploymentContextM06D02di45;
                IXDocumentLoader documentLoader = _rootM06D02di._singletonXDocumentLoaderM06D02di46;
                string configurationPath = TestConfigurationPathProvider.GetConfigurationPath(deploymentContext.DeploymentType);
                // default(TimeSpan?) passes null for the provider's TimeSpan? argument.
                IXDocumentProvider documentProvider = new ReloadingXDocumentProvider(documentLoader, configurationPath, default(TimeSpan?));
                ITestConfiguration testConfiguration = new TestConfiguration(documentProvider);
                // The field is assigned only after the configuration is fully built, so the check
                // at the top sees either no configuration or a complete one.
                _rootM06D02di._singletonITestConfigurationM06D02di47 = testConfiguration;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureMicrosoftLoggerExists()
        {
            // Like the other helpers, this takes no lock; its callers shown here run inside
            // GetInstallConfigurationManager's locked section.
            if (_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 == null)
            {
                if (_rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 == null)
                {
                    _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new AppCenterLoggerFactory();
                }
                // The logger is created from the test configuration, so that configuration has to
                // exist first.
                EnsureTestConfigurationExists();
                ITestConfiguration testConfiguration = _rootM06D02di._singletonITestConfigurationM06D02di47;
                IAppCenterLoggerFactory loggerFactory = _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = loggerFactory.CreateLogger(testConfiguration);
                // This line runs only while _singletonMicrosoftLoggerImplM06D02di30 is null, so
                // the logger is recorded in the disposables array once.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }
    }
}
