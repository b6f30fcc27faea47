/*
 * Lazily builds and caches singleton services for installations, install configuration, logging
 * and payload reading inside a partial Composition class that implements IDisposable. Most methods
 * check a shared field on _rootM06D02di, create the object and any missing dependencies only when
 * that field is null, and store it back, so later calls reuse the same instance. The builders for
 * the installations manager, the prioritized provider and the install configuration manager use
 * double-checked locking on _lockM06D02di, while the other builders shown here take no lock.
 * Instances that need disposal are appended to _disposablesM06D02di as they are created. The yo–yu
 * group and the yz–zf group take the same steps on the same fields, so whichever runs first
 * supplies the shared instances.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;



namespace QuareFen.AppCenter.DIConfig
{
    #pragma warning disable

    internal partial class Composition : IDisposable
    {
        /// <summary>
        /// Builds the installations manager once. The unlocked null check lets every call after the
        /// first skip the lock. The second check under _lockM06D02di stops a thread that waited on
        /// the lock from building a second manager. C# lock uses Monitor, which is reentrant, so
        /// nested builders that take the same lock on this thread do not block. The manager field
        /// is assigned last: if any step throws, it stays null and the next call retries, skipping
        /// dependencies that were already stored.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yj()
        {
            if (_rootM06D02di._singletonInstallationsManagerM06D02di33 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallationsManagerM06D02di33 == null)
                    {
                        if (_rootM06D02di._singletonInstallationSourcesBuilderM06D02di99 == null)
                        {
                            _rootM06D02di._singletonInstallationSourcesBuilderM06D02di99 = new QuareFen.AppCenter.Installations.InstallationSourcesBuilder();
                        }
                        if (_rootM06D02di._singletonFuncM06D02di98 == null)
                        {
                            // The delegate captures no state, so one factory instance is shared
                            // while each invocation builds a new InstallationProgressAccumulator
                            // over the list it is given.
                            _rootM06D02di._singletonFuncM06D02di98 = delegate (System.Collections.Generic.IReadOnlyList<QuareFen.AppCenter.Installations.InstallationSource> installationSources)
                            {
                                return new QuareFen.AppCenter.Installations.InstallationProgressAccumulator(installationSources);
                            }
                            ;
                        }
                        // yg, ya, yh and yc run here under the lock before the constructor. The
                        // constructor reads the logger adapter, sources provider, analytics and
                        // package installer fields, which this method does not assign itself.
                        yg();
                        ya();
                        if (_rootM06D02di._singletonActionQueueM06D02di36 == null)
                        {
                            _rootM06D02di._singletonActionQueueM06D02di36 = new QuareFen.AppCenter.Installations.ActionQueue();
                            // Registration happens only on the path that creates the queue. With
                            // _disposeIndexM06D02di at 4, the queue lands in slot 4 and the index
                            // becomes 5; later calls find the field set and add nothing.
                            _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonActionQueueM06D02di36;
                        }
                        yh();
                        yc();
                        _rootM06D02di._singletonInstallationsManagerM06D02di33 = new QuareFen.AppCenter.Installations.InstallationsManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonInstallationSourcesProviderM06D02di35, _rootM06D02di._singletonActionQueueM06D02di36, _rootM06D02di._singletonAnalyticsServiceM06D02di68, _rootM06D02di._singletonPackageInstallerM06D02di74, _rootM06D02di._singletonFuncM06D02di98, _rootM06D02di._singletonInstallationSourcesBuilderM06D02di99);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the prioritized installations provider once, with the same double-checked locking
        /// as yj. The data provider it depends on is created here only if it has not been stored
        /// yet, and it is handed a delegate rather than a manager instance.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yk()
        {
            if (_rootM06D02di._singletonPrioritizedInstallationsProviderM06D02di37 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonPrioritizedInstallationsProviderM06D02di37 == null)
                    {
                        if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                        {
                            // Wrapping yl in a Func defers the xn call and the read of the manager
                            // field until the data provider invokes it. Constructing the provider
                            // here therefore does not itself run xn, and each invocation reads the
                            // field afresh.
                            global::System.Func<QuareFen.Configuration.Installer.IInstallConfigurationManager> func = new global::System.Func<QuareFen.Configuration.Installer.IInstallConfigurationManager>(yl);
                            _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider(func);
                        }
                        // yc runs before the constructor reads the logger adapter field, which
                        // this method does not assign.
                        yc();
                        // Only the logger adapter and the data provider reach this constructor;
                        // the install configuration manager is reached later, through the
                        // delegate.
                        _rootM06D02di._singletonPrioritizedInstallationsProviderM06D02di37 = new QuareFen.AppCenter.Installations.PrioritizedInstallationsProvider(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
                    }
                }
            }
        }

        /// <summary>
        /// Runs xn and then returns whatever the shared manager field holds. Nothing here checks
        /// that value, so the result is null if the field is still unset afterwards.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private QuareFen.Configuration.Installer.IInstallConfigurationManager yl()
        {
            xn();
            QuareFen.Configuration.Installer.IInstallConfigurationManager local = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return local;
        }

        /// <summary>
        /// Runs yx, which leaves the shared manager field set unless construction throws, and then
        /// returns that instance. Every call after the first therefore yields the same object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private QuareFen.Configuration.Installer.IInstallConfigurationManager ym()
        {
            yx();
            QuareFen.Configuration.Installer.IInstallConfigurationManager local = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return local;
        }

        /// <summary>
        /// Takes the same two steps as ym and returns the same shared instance.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private QuareFen.Configuration.Installer.IInstallConfigurationManager yn()
        {
            yx();
            QuareFen.Configuration.Installer.IInstallConfigurationManager local = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return local;
        }

        /// <summary>
        /// Builds the shared test configuration once and takes no lock of its own. Among the
        /// methods here, it is reached only through yp, which yx reaches while holding
        /// _lockM06D02di. A deployment context supplies the DeploymentType, from which the
        /// configuration path is derived for a ReloadingXDocumentProvider to read.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yo()
        {
            if (_rootM06D02di._singletonITestConfigurationM06D02di47 == null)
            {
                if (_rootM06D02di._singletonXDocumentLoaderM06D02di46 == null)
                {
                    // The loader gets a NullLogger because the logger chain depends on this
                    // configuration. yp needs the test configuration before it can create the
                    // logger, so the adapter cannot exist yet.
                    _rootM06D02di._singletonXDocumentLoaderM06D02di46 = new QuareFen.Configuration.XDocumentLoader(new QuareFen.Logging.NullLogger());
                }
                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new QuareFen.Windows.DeploymentContext();
                }
                QuareFen.Windows.IDeploymentContext call = _rootM06D02di._singletonDeploymentContextM06D02di45;
                QuareFen.Configuration.IXDocumentLoader call2 = _rootM06D02di._singletonXDocumentLoaderM06D02di46;
                // GetConfigurationPath is keyed on DeploymentType, so the path follows whichever
                // deployment context was stored first.
                string call3 = QuareFen.Windows.TestConfigurationPathProvider.GetConfigurationPath(call.DeploymentType);
                // default(TimeSpan?) passes null for the interval argument, which leaves its
                // handling to ReloadingXDocumentProvider.
                QuareFen.Configuration.IXDocumentProvider call4 = new QuareFen.Configuration.ReloadingXDocumentProvider(call2, call3, default(TimeSpan?));
                QuareFen.Configuration.ITestConfiguration call5 = new QuareFen.Configuration.TestConfiguration(call4);
                _rootM06D02di._singletonITestConfigurationM06D02di47 = call5;
            }
        }

        /// <summary>
        /// Creates the shared logger once from the test configuration. yo runs first because
        /// CreateLogger takes that configuration as its input.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yp()
        {
            if (_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 == null)
            {
                if (_rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 == null)
                {
                    _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new AppCenterLoggerFactory();
                }
                yo();
                QuareFen.Configuration.ITestConfiguration call = _rootM06D02di._singletonITestConfigurationM06D02di47;
                IAppCenterLoggerFactory factory = _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = factory.CreateLogger(call);
                // Registration happens only on the creating path, so the logger occupies exactly
                // one disposal slot however many builders later reach it.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }

        /// <summary>
        /// Builds the file-backed configuration data store once, together with its default data
        /// generator and the product-modules pair that seeds that generator.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yq()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 == null)
            {
                if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                {
                    if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                    {
                        // The pair comes from a constant, so the field holds the same value
                        // whichever builder sets it first.
                        _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                    }
                    _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                }
                QuareFen.Core.Contracts.Interfaces.ILogger call;
                QuareFen.Data.IInstallConfigurationDataGenerator call2;
                // If the adapter is missing, yp is called and its logger wrapped. When the logger
                // already exists but the adapter does not, yp skips creation and the existing
                // logger is wrapped. Every builder below repeats this step, so the first one to
                // run creates the single adapter that the rest reuse.
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                call = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                call2 = _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
                // The store receives the same file path constant as the data source built in yw,
                // with 100 and 10 as its last two arguments where yw passes 100 and 100.
                _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataStore(call, call2, QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
            }
        }

        /// <summary>
        /// Builds the exe payload reader once from the logger adapter and the telemetry singleton.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yr()
        {
            if (_rootM06D02di._singletonExePayloadReaderM06D02di81 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    // Telemetry is taken from the static MsTelemetry.Instance rather than
                    // constructed, and it is stored so later builders reuse the same reference.
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                _rootM06D02di._singletonExePayloadReaderM06D02di81 = new QuareFen.AppCenter.Payload.ExePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the signature payload reader once, using the same dependency steps as yr.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void ys()
        {
            if (_rootM06D02di._singletonSignaturePayloadReaderM06D02di80 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                _rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new QuareFen.AppCenter.Payload.SignaturePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the fallback payload reader once, on top of the signature and exe readers. The
        /// adapter is ensured first, so yr and ys find it set, and both readers and the fallback
        /// receive the same adapter instance.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yt()
        {
            if (_rootM06D02di._singletonFallbackPayloadReaderM06D02di82 == null)
            {
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call);
                }
                yr();
                ys();
                _rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new QuareFen.AppCenter.Payload.FallbackPayloadReader(_rootM06D02di._singletonSignaturePayloadReaderM06D02di80, _rootM06D02di._singletonExePayloadReaderM06D02di81, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Builds the JSON payload parser once from the logger adapter and telemetry.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yu()
        {
            if (_rootM06D02di._singletonJsonPayloadParserM06D02di84 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                _rootM06D02di._singletonJsonPayloadParserM06D02di84 = new QuareFen.AppCenter.Payload.JsonPayloadParser(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the payload-based configuration data source once. yt and yu must run before the
        /// constructor, because it reads the fallback reader and parser fields that they fill. When
        /// those fields are already set, each call costs only a null check.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yv()
        {
            if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
            {
                yt();
                yu();
                // If yu ran its body, telemetry and the adapter are both already set, so these two
                // checks do nothing.
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call);
                }
                _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new QuareFen.AppCenter.Configuration.PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
            }
        }

        /// <summary>
        /// Builds the file-backed configuration data source once. It reads the same file path as
        /// the store from yq, with 100 and 100 as the trailing arguments.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yw()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
            {
                QuareFen.Core.Contracts.Interfaces.ILogger call;
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    yp();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                call = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataSource(call, QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
            }
        }

        /// <summary>
        /// Builds the install configuration manager once, under double-checked locking on
        /// _lockM06D02di. It first fills the whole dependency tree: generator, store, payload
        /// source, file source and logger adapter.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yx()
        {
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        // The generator is created here before yq runs, so yq finds it set, and
                        // the store and the manager share one generator instance.
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }
                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }
                        // All three must run before the constructor reads their fields. Each sets
                        // the adapter before building its own object, so the adapter check below
                        // does nothing whenever any of them ran its body.
                        yq();
                        yv();
                        yw();
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            yp();
                            QuareFen.Logging.MicrosoftLoggerImpl call = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call);
                        }
                        // Arguments are, in order: logger adapter, file source, payload source,
                        // file store and generator. A failure in any earlier step leaves the
                        // manager field null, so the next caller retries.
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new QuareFen.AppCenter.Configuration.InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
        }

        /// <summary>
        /// Runs zi and then returns whatever the shared manager field holds, without checking it
        /// for null.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private QuareFen.Configuration.Installer.IInstallConfigurationManager yy()
        {
            zi();
            QuareFen.Configuration.Installer.IInstallConfigurationManager local = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return local;
        }

        /// <summary>
        /// Takes the same steps as yo on the same fields. Whichever of the two runs first creates
        /// the test configuration, deployment context and loader, and the other finds them set.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void yz()
        {
            if (_rootM06D02di._singletonITestConfigurationM06D02di47 == null)
            {
                if (_rootM06D02di._singletonXDocumentLoaderM06D02di46 == null)
                {
                    _rootM06D02di._singletonXDocumentLoaderM06D02di46 = new QuareFen.Configuration.XDocumentLoader(new QuareFen.Logging.NullLogger());
                }
                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new QuareFen.Windows.DeploymentContext();
                }
                QuareFen.Windows.IDeploymentContext call = _rootM06D02di._singletonDeploymentContextM06D02di45;
                QuareFen.Configuration.IXDocumentLoader call2 = _rootM06D02di._singletonXDocumentLoaderM06D02di46;
                string call3 = QuareFen.Windows.TestConfigurationPathProvider.GetConfigurationPath(call.DeploymentType);
                QuareFen.Configuration.IXDocumentProvider call4 = new QuareFen.Configuration.ReloadingXDocumentProvider(call2, call3, default(TimeSpan?));
                QuareFen.Configuration.ITestConfiguration call5 = new QuareFen.Configuration.TestConfiguration(call4);
                _rootM06D02di._singletonITestConfigurationM06D02di47 = call5;
            }
        }

        /// <summary>
        /// Mirrors yp but reaches the test configuration through yz. Both check
        /// _singletonMicrosoftLoggerImplM06D02di30, so only the first to run creates and registers
        /// the logger, and it is never registered for disposal twice by these two.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void za()
        {
            if (_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 == null)
            {
                if (_rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 == null)
                {
                    _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new AppCenterLoggerFactory();
                }
                yz();
                QuareFen.Configuration.ITestConfiguration call = _rootM06D02di._singletonITestConfigurationM06D02di47;
                IAppCenterLoggerFactory factory = _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = factory.CreateLogger(call);
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }

        /// <summary>
        /// Mirrors yq, with za in place of yp for the logger step. The store, generator and pair
        /// fields are the same ones that yq and yx fill.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void zb()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 == null)
            {
                if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                {
                    if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                    {
                        _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                    }
                    _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                }
                QuareFen.Core.Contracts.Interfaces.ILogger call;
                QuareFen.Data.IInstallConfigurationDataGenerator call2;
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                call = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                call2 = _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
                _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataStore(call, call2, QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
            }
        }

        /// <summary>
        /// Mirrors yr, with za supplying the logger when the adapter is missing.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void zc()
        {
            if (_rootM06D02di._singletonExePayloadReaderM06D02di81 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                _rootM06D02di._singletonExePayloadReaderM06D02di81 = new QuareFen.AppCenter.Payload.ExePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Mirrors ys, with za supplying the logger when the adapter is missing.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void zd()
        {
            if (_rootM06D02di._singletonSignaturePayloadReaderM06D02di80 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    QuareFen.Logging.MicrosoftLoggerImpl call3 = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call3);
                }
                _rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new QuareFen.AppCenter.Payload.SignaturePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Mirrors yt. The adapter is ensured before zc and zd run, so the signature reader, exe
        /// reader and fallback reader all receive the same adapter.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void ze()
        {
            if (_rootM06D02di._singletonFallbackPayloadReaderM06D02di82 == null)
            {
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    QuareFen.Logging.MicrosoftLoggerImpl call = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call);
                }
                zc();
                zd();
                _rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new QuareFen.AppCenter.Payload.FallbackPayloadReader(_rootM06D02di._singletonSignaturePayloadReaderM06D02di80, _rootM06D02di._singletonExePayloadReaderM06D02di81, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Mirrors yu, with za as the logger step. If yu has already run, the outer check finds the
        /// parser set and nothing happens.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void zf()
        {
            if (_rootM06D02di._singletonJsonPayloadParserM06D02di84 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    QuareFen.Logging.MicrosoftLoggerImpl call = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(call);
                }
                _rootM06D02di._singletonJsonPayloadParserM06D02di84 = new QuareFen.AppCenter.Payload.JsonPayloadParser(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
    }
}
