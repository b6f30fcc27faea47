/*
 * Lazily builds and caches the singleton graph behind the install-configuration manager and the
 * user-flow provider, storing every object in a field of the shared root object `_rootM06D02di`.
 * Each builder tests its own field for null, builds any missing dependency first by calling
 * sibling builders, and then constructs its object, so once a field is set later calls reuse it.
 * Two parallel chains fill the same fields, zg/zh/zi and zl through zs, and whichever runs first
 * wins. Only creation of the install-configuration manager takes `_lockM06D02di`, and zt hands
 * that creation off as a deferred factory.
 */
namespace QuareFen.AppCenter.DIConfig
{
    using QuareFen.AppCenter.Configuration;
    using QuareFen.AppCenter.Payload;
    using QuareFen.Configuration;
    using QuareFen.Configuration.Installer;
    using QuareFen.Constants;
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Data;
    using QuareFen.Logging;
    using QuareFen.Telemetry;
    using QuareFen.Windows;
    using System;
    using System.Runtime.CompilerServices;

    internal partial class Composition : IDisposable
    {
        /// <summary>
        /// Builds the payload-based install configuration data source from the logger adapter,
        /// telemetry, JSON parser and fallback reader fields, taking the logger from the path that
        /// calls za rather than zk.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zg()
        {
            // Once this field is set the whole method is a no-op, so the calls below run only for
            // the first build.
            if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
            {
                ze();
                zf();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                // The parser and fallback reader are read straight from their fields and are not
                // null-checked here.
                _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new QuareFen.AppCenter.Configuration.PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
            }
        }

        /// <summary>
        /// Builds the file-backed install configuration data source, creating the logger adapter
        /// through za first when it is still missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zh()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
            {
                ILogger logger;
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    za();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                // Shares the path constant with the data store built in zl, so source and store
                // point at the same file.
                _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataSource(logger, FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
            }
        }

        /// <summary>
        /// Creates the install configuration manager under a double-checked lock. The outer check
        /// skips the lock once the manager exists, and the inner check stops a second thread that
        /// waited on the lock from building it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zi()
        {
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                // The builders called inside this block take no lock of their own, so here they
                // run under this one.
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        // The generator is created before zb, zg and zh run, so any of them that
                        // needs it finds the field already set and reuses the same instance.
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }

                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }

                        zb();
                        zg();
                        zh();
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            za();
                            var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                        }

                        // Every argument is read from a root field filled by the steps above.
                        // Changing their order can leave a field null at this point.
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new QuareFen.AppCenter.Configuration.InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the test configuration: pick the configuration path for the current deployment
        /// type, wrap it in a reloading XML document provider, and cache only the resulting
        /// ITestConfiguration.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zj()
        {
            if (_rootM06D02di._singletonITestConfigurationM06D02di47 == null)
            {
                if (_rootM06D02di._singletonXDocumentLoaderM06D02di46 == null)
                {
                    // The loader gets a NullLogger because the real logger is created in zk from
                    // this test configuration, so it cannot exist yet.
                    _rootM06D02di._singletonXDocumentLoaderM06D02di46 = new QuareFen.Configuration.XDocumentLoader(new QuareFen.Logging.NullLogger());
                }

                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new QuareFen.Windows.DeploymentContext();
                }

                IDeploymentContext deploymentContext = _rootM06D02di._singletonDeploymentContextM06D02di45;
                IXDocumentLoader documentLoader = _rootM06D02di._singletonXDocumentLoaderM06D02di46;
                // The path depends on the deployment type that DeploymentContext reports, so the
                // context must be created before this line.
                var configurationPath = QuareFen.Windows.TestConfigurationPathProvider.GetConfigurationPath(deploymentContext.DeploymentType);
                // The reload interval is passed as a null TimeSpan?. The document provider itself
                // is not cached and lives only inside the test configuration.
                IXDocumentProvider documentProvider = new QuareFen.Configuration.ReloadingXDocumentProvider(documentLoader, configurationPath, default(Nullable<TimeSpan>));
                ITestConfiguration testConfiguration = new QuareFen.Configuration.TestConfiguration(documentProvider);
                _rootM06D02di._singletonITestConfigurationM06D02di47 = testConfiguration;
            }
        }

        /// <summary>
        /// Creates the underlying logger from the logger factory and the test configuration, and
        /// registers it for disposal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zk()
        {
            if (_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 == null)
            {
                if (_rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 == null)
                {
                    _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new AppCenterLoggerFactory();
                }

                // zj must run first because CreateLogger needs the test configuration.
                zj();
                var testConfiguration = _rootM06D02di._singletonITestConfigurationM06D02di47;
                IAppCenterLoggerFactory loggerFactory = _rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = loggerFactory.CreateLogger(testConfiguration);
                // Appends to the disposables array at the current index and then advances it. The
                // array needs a free slot, and the null check above keeps this to one registration
                // while the field stays set.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }

        /// <summary>
        /// Builds the file-backed install configuration data store from the logger adapter, the
        /// default-data generator and the shared data-file path.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zl()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 == null)
            {
                // Reuses the generator if zi, zs or an earlier call already made it, so the store
                // and the manager share one instance.
                if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                {
                    if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                    {
                        _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                    }

                    _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                }

                ILogger logger;
                IInstallConfigurationDataGenerator generator;
                // This and the later builders create the adapter through zk, where the first chain
                // uses za.
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                generator = _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
                // Same path as the data sources but a last argument of 10 instead of 100.
                _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataStore(logger, generator, FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
            }
        }

        /// <summary>
        /// Builds the EXE payload reader from the logger adapter and the shared telemetry instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zm()
        {
            if (_rootM06D02di._singletonExePayloadReaderM06D02di81 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    // Telemetry is the static MsTelemetry.Instance, taken rather than constructed,
                    // so it is never added to the disposables array.
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                _rootM06D02di._singletonExePayloadReaderM06D02di81 = new QuareFen.AppCenter.Payload.ExePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the signature payload reader. Its dependencies are the same as in zm, so it also
        /// fills telemetry and the logger adapter when they are missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zn()
        {
            if (_rootM06D02di._singletonSignaturePayloadReaderM06D02di80 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                _rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new QuareFen.AppCenter.Payload.SignaturePayloadReader(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the fallback payload reader on top of the signature and EXE readers.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zo()
        {
            if (_rootM06D02di._singletonFallbackPayloadReaderM06D02di82 == null)
            {
                // Creating the adapter first means zm and zn find it set and skip their own zk
                // path.
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                zm();
                zn();
                // The signature reader is passed first and the EXE reader second, so swapping
                // these arguments changes which reader the fallback receives in each position.
                _rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new QuareFen.AppCenter.Payload.FallbackPayloadReader(_rootM06D02di._singletonSignaturePayloadReaderM06D02di80, _rootM06D02di._singletonExePayloadReaderM06D02di81, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Builds the JSON payload parser from the logger adapter and telemetry.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zp()
        {
            if (_rootM06D02di._singletonJsonPayloadParserM06D02di84 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                _rootM06D02di._singletonJsonPayloadParserM06D02di84 = new QuareFen.AppCenter.Payload.JsonPayloadParser(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Same product as zg, the payload install configuration data source, but it builds the
        /// fallback reader and JSON parser itself through zo and zp before reading them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zq()
        {
            if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
            {
                zo();
                zp();
                // zo and zp usually leave telemetry and the adapter set already. These re-checks
                // still ensure the constructor below never gets a field that was left null.
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = QuareFen.Telemetry.MsTelemetry.Instance;
                }

                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new QuareFen.AppCenter.Configuration.PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
            }
        }

        /// <summary>
        /// Same as zh, the file install configuration data source, except that a missing adapter is
        /// built through zk.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zr()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
            {
                ILogger logger;
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    zk();
                    var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                }

                logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new QuareFen.Configuration.Installer.FileInstallConfigurationDataSource(logger, FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
            }
        }

        /// <summary>
        /// Same double-checked, locked creation of the install configuration manager as zi, using
        /// the zl, zq and zr chain for the data store, payload source and file source.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zs()
        {
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                // Nested builders such as zk write other root fields and the disposables array
                // while this lock is held.
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }

                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }

                        // The store is built before the payload and file sources. All three are
                        // then passed into the manager below together with the generator created
                        // just above.
                        zl();
                        zq();
                        zr();
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            zk();
                            var microsoftLogger = _rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFen.Logging.QuareFenLoggerAdapter(microsoftLogger);
                        }

                        // Whichever of zi or zs runs first sets this field. After that, the null
                        // checks turn the other into a no-op.
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new QuareFen.AppCenter.Configuration.InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the user-flow provider on an install configuration data provider that gets a
        /// factory for the manager instead of the manager itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void zt()
        {
            if (_rootM06D02di._singletonUserFlowProviderM06D02di97 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    // Binding zu as a Func defers the locked manager build, with all of its file
                    // and payload dependencies, until the data provider invokes it.
                    global::System.Func<QuareFen.Configuration.Installer.IInstallConfigurationManager> managerFactory = new global::System.Func<QuareFen.Configuration.Installer.IInstallConfigurationManager>(this.zu);
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider(managerFactory);
                }

                // If the data provider field was already set, it is reused together with whatever
                // factory it was built with.
                _rootM06D02di._singletonUserFlowProviderM06D02di97 = new UserFlowProvider(_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Factory passed to the data provider: makes sure the manager exists through zs, then
        /// returns the cached instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private QuareFen.Configuration.Installer.IInstallConfigurationManager zu()
        {
            // Calls after the first find the manager set and return at the outer check without
            // taking the lock.
            zs();
            QuareFen.Configuration.Installer.IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }
    }
}
