/*
 * Lazily builds the shared singleton services of the composition root: the install configuration
 * sources and manager, the providers built on them, the analytics client and service, an
 * executable runner, and the package installation chain. Each helper checks a singleton field on
 * _rootM06D02di. It builds any missing dependencies first, by calling a sibling helper, an
 * Ensure...Initialized method or an inline null check, then stores the new instance so later calls
 * reuse it. The logger adapter, telemetry and InstallConfigurationDataProvider are shared by many
 * helpers, so whichever helper runs first creates them. The install configuration manager is
 * reached only through Func delegates given to InstallConfigurationDataProvider, and each delegate
 * runs xn under _lockM06D02di. Analytics clients are recorded in _disposablesM06D02di as they are
 * created.
 */
using System;
using System.Runtime.CompilerServices;
using Quarefen.GA4Analytics;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.Configuration.Installer;
using QuareFen.Constants;
using QuareFen.Constants.Analytics;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Logging;
using QuareFen.PackageUpdater.Service;
using QuareFen.Packages;
using QuareFen.Platform;
using QuareFen.Telemetry;
using QuareFen.Windows;

// ReSharper disable RedundantNameQualifier

namespace QuareFen.AppCenter.DIConfig
{
    /// <summary>
    /// Provides instance composition
    /// </summary>
    internal partial class Composition : IDisposable
    {
        /// <summary>
        /// Builds the payload-backed install configuration source once. The fallback reader and
        /// JSON parser are ensured first, telemetry and the logger adapter are filled in if absent,
        /// and all four are passed to the constructor. It takes no lock of its own; in this file it
        /// is called only from xn, which already holds _lockM06D02di.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xl()
        {
            if (_rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 == null)
            {
                // The reader and parser fields must be non-null before the constructor call below
                // reads them; in this order both are set by the time it runs.
                EnsureFallbackPayloadReaderInitializedM06D02di();
                EnsureJsonPayloadParserInitializedM06D02di();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    // Telemetry is the process-wide MsTelemetry.Instance rather than a new object,
                    // so every service built in this file that takes telemetry receives the same
                    // instance.
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    // The adapter wraps the Microsoft logger, so that logger must be initialized
                    // before the adapter is constructed. The same two-step check recurs in most
                    // helpers below.
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83 = new PayloadInstallConfigurationDataSource(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonJsonPayloadParserM06D02di84, _rootM06D02di._singletonFallbackPayloadReaderM06D02di82);
            }
        }

        /// <summary>
        /// Builds the file-backed install configuration source from the logger adapter and the
        /// install configuration data file path constant, with the two numeric arguments passed as
        /// they are. Like xl, it is reached only from xn in this file.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xm()
        {
            if (_rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 == null)
            {
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                ILogger logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52 = new FileInstallConfigurationDataSource(logger, FilePathConstants.InstallConfigurationDataFilePath, 100, 100);
            }
        }

        /// <summary>
        /// Builds the install configuration manager with double-checked locking. The unlocked null
        /// test skips the lock once the manager exists. The second test inside the lock stops two
        /// threads that both saw null from building it twice. Every dependency the manager takes
        /// (default data generator, file store, payload source, file source and logger adapter) is
        /// created inside the lock before the constructor runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xn()
        {
            if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonInstallConfigurationManagerM06D02di55 == null)
                    {
                        // The default data generator needs the default product/modules pair. That
                        // pair is taken from the AppCenter constant the first time it is needed
                        // and then kept in its own slot.
                        if (_rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 == null)
                        {
                            if (_rootM06D02di._singletonDefaultProductModulesPairM06D02di56 == null)
                            {
                                _rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                            }
                            _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new DefaultInstallConfigurationDataGenerator(_rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                        }
                        // The file store, the payload source (xl) and the file source (xm) are
                        // ensured in that order. Each of their fields must be non-null before the
                        // manager constructor below reads them.
                        EnsureFileInstallConfigurationDataStoreInitializedM06D02di();
                        xl();
                        xm();
                        // The adapter normally exists already after xl and xm. This check makes
                        // sure of it before the constructor call.
                        if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                        {
                            EnsureMicrosoftLoggerImplInitializedM06D02di();
                            _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                        }
                        _rootM06D02di._singletonInstallConfigurationManagerM06D02di55 = new InstallConfigurationManager(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonFileInstallConfigurationDataSourceM06D02di52, _rootM06D02di._singletonPayloadInstallConfigurationDataSourceM06D02di83, _rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53, _rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the user flow provider on top of the shared InstallConfigurationDataProvider. If
        /// no other helper has created that provider yet, it is created here with xp as its manager
        /// factory.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xo()
        {
            if (_rootM06D02di._singletonUserFlowProviderM06D02di97 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    // Only a delegate is created here. The manager itself is built by xn when the
                    // provider invokes the delegate, not when the provider is constructed.
                    Func<IInstallConfigurationManager> managerFactory = xp;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                _rootM06D02di._singletonUserFlowProviderM06D02di97 = new UserFlowProvider(_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Manager factory passed to the data provider. Each call runs xn, which builds the manager
        /// on the first call only, then returns the cached field. Repeated calls therefore return
        /// the same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager xp()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }

        /// <summary>
        /// Stores one ConfigurationManager in two singleton slots. Field 58 receives the concrete
        /// instance, and field 59 is set to that same object, so the services that read field 59
        /// share the instance created for field 58.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xq()
        {
            if (_rootM06D02di._singletonConfigurationManagerM06D02di59 == null)
            {
                if (_rootM06D02di._singletonConfigurationManagerM06D02di58 == null)
                {
                    _rootM06D02di._singletonConfigurationManagerM06D02di58 = new ConfigurationManager();
                }
                ConfigurationManager configurationManager = _rootM06D02di._singletonConfigurationManagerM06D02di58;
                _rootM06D02di._singletonConfigurationManagerM06D02di59 = configurationManager;
            }
        }

        /// <summary>
        /// Builds the auto-installations provider from the configuration manager (through xq) and
        /// the shared install configuration data provider. If this helper creates the data provider
        /// first, its factory is xs.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xr()
        {
            if (_rootM06D02di._singletonAutoInstallationsProviderM06D02di71 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    // The factory choice matters only for whichever helper creates the provider
                    // first. Every factory in this file has the same body, so the result is the
                    // same either way.
                    Func<IInstallConfigurationManager> managerFactory = xs;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                xq();
                _rootM06D02di._singletonAutoInstallationsProviderM06D02di71 = new AutoInstallationsProvider(_rootM06D02di._singletonConfigurationManagerM06D02di59, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Same behaviour as xp: it runs xn to build the manager once under the lock and returns
        /// the cached instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager xs()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }

        /// <summary>
        /// Builds the executable runner from the logger adapter and the shared telemetry instance,
        /// creating either one first if it is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xt()
        {
            if (_rootM06D02di._singletonExecutableRunnerM06D02di34 == null)
            {
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                _rootM06D02di._singletonExecutableRunnerM06D02di34 = new ExecutableRunner(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
            }
        }

        /// <summary>
        /// Builds the converter from analytic streams to nicknames, which depends only on the
        /// shared install configuration data provider. xv is the factory if the provider is created
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xu()
        {
            if (_rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    Func<IInstallConfigurationManager> managerFactory = xv;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                _rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62 = new AnalyticStreamToNicknamesConverter(_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Identical to xp: it defers to xn and returns the single manager instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager xv()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }

        /// <summary>
        /// Builds the converter from nicknames to GA configuration. Its inputs are the AppCenter
        /// default analytics configuration, the logger adapter and an environment context.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xw()
        {
            if (_rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61 == null)
            {
                if (_rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57 == null)
                {
                    _rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57 = DefaultAnalyticsConfigurations.AppCenter;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                if (_rootM06D02di._singletonEnvironmentContextM06D02di48 == null)
                {
                    // The environment context wraps the test configuration, so the test
                    // configuration must be initialized before the context is constructed.
                    EnsureITestConfigurationInitializedM06D02di();
                    _rootM06D02di._singletonEnvironmentContextM06D02di48 = new EnvironmentContext(_rootM06D02di._singletonITestConfigurationM06D02di47);
                }
                _rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61 = new NicknamesToGAConfigurationConverter(_rootM06D02di._singletonEnvironmentContextM06D02di48, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonDefaultAnalyticsConfigurationM06D02di57);
            }
        }

        /// <summary>
        /// Builds the GA4 analytics backend. Its constructor takes a data folder path, computed
        /// here from the deployment type, together with the logger adapter and a UI application
        /// activation object.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xx()
        {
            if (_rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64 == null)
            {
                if (_rootM06D02di._singletonUIApplicationActivationM06D02di63 == null)
                {
                    _rootM06D02di._singletonUIApplicationActivationM06D02di63 = new UIApplicationActivation();
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                if (_rootM06D02di._singletonDeploymentContextM06D02di45 == null)
                {
                    _rootM06D02di._singletonDeploymentContextM06D02di45 = new DeploymentContext();
                }
                IDeploymentContext deploymentContext = _rootM06D02di._singletonDeploymentContextM06D02di45;
                ILogger logger = _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                IApplicationActivation applicationActivation = _rootM06D02di._singletonUIApplicationActivationM06D02di63;
                // The folder name depends only on the deployment type. It is resolved before the
                // branch so that both supported layouts share it.
                string folderName = MsAppDataPathProvider.GetQuareFenFolderName(deploymentContext.DeploymentType);
                string basePath;
                // Sideloaded deployments use the Windows.Storage local cache folder with a "Local"
                // subfolder. Desktop deployments use the user's LocalApplicationData folder. Any
                // other type throws NotSupportedException. The GA4 field then stays null, although
                // the activation and deployment context slots set above remain filled.
                if (deploymentContext.DeploymentType == DeploymentType.SideLoading)
                {
                    basePath = global::System.IO.Path.Combine(global::Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, "Local");
                }
                else
                {
                    if (deploymentContext.DeploymentType != DeploymentType.Desktop)
                    {
                        throw new NotSupportedException();
                    }
                    basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                }
                // Example: for Desktop, the path is LocalApplicationData, then the folder name,
                // then "AppCenter", joined by Path.Combine. For sideloading, the same two segments
                // follow the cache folder's "Local" subfolder.
                string dataPath = global::System.IO.Path.Combine(basePath, folderName, "AppCenter");
                _rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64 = new GA4AnalyticsAsyncImpl(dataPath, logger, applicationActivation);
            }
        }

        /// <summary>
        /// Builds the AnalyticsClient stored in slot 65. Its dependencies are ensured in this
        /// order: version provider, stream converter (xu), GA configuration converter (xw), data
        /// provider, test configuration and GA4 backend (xx). Each is then read from its field in
        /// the constructor call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void xy()
        {
            if (_rootM06D02di._singletonAnalyticsClientM06D02di65 == null)
            {
                if (_rootM06D02di._singletonAppVersionProviderM06D02di78 == null)
                {
                    _rootM06D02di._singletonAppVersionProviderM06D02di78 = new AppVersionProvider();
                }
                // xu may itself create the shared data provider with xv as its factory. In that
                // case the null check below finds it already set and skips creation.
                xu();
                xw();
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    Func<IInstallConfigurationManager> managerFactory = xz;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                EnsureITestConfigurationInitializedM06D02di();
                // xx can throw NotSupportedException for an unsupported deployment type. The
                // client is then never constructed and nothing is added to the disposables array.
                xx();
                _rootM06D02di._singletonAnalyticsClientM06D02di65 = new AnalyticsClient(_rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64, _rootM06D02di._singletonITestConfigurationM06D02di47, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67, _rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61, _rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62, _rootM06D02di._singletonAppVersionProviderM06D02di78);
                // Writes the client into the disposables array at the current index and then
                // advances the index, so each registration takes the next slot.
                _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonAnalyticsClientM06D02di65;
            }
        }

        /// <summary>
        /// Same pattern as the other factories: it runs xn, then returns the manager singleton.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager xz()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }

        /// <summary>
        /// Builds the AnalyticsService from the logger adapter, the analytics client in slot 66,
        /// the configuration manager (through xq) and the shared install configuration data
        /// provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ya()
        {
            if (_rootM06D02di._singletonAnalyticsServiceM06D02di68 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    Func<IInstallConfigurationManager> managerFactory = yb;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                xq();
                // Slot 66 reuses the client that xy builds in slot 65 and does not create another
                // one. The same instance is also recorded in the disposables array under this
                // slot, which takes another index.
                if (_rootM06D02di._singletonAnalyticsClientM06D02di66 == null)
                {
                    xy();
                    AnalyticsClient analyticsClient = _rootM06D02di._singletonAnalyticsClientM06D02di65;
                    _rootM06D02di._singletonAnalyticsClientM06D02di66 = analyticsClient;
                    _rootM06D02di._disposablesM06D02di[_rootM06D02di._disposeIndexM06D02di++] = _rootM06D02di._singletonAnalyticsClientM06D02di66;
                }
                if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                {
                    EnsureMicrosoftLoggerImplInitializedM06D02di();
                    _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                }
                _rootM06D02di._singletonAnalyticsServiceM06D02di68 = new AnalyticsService(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonAnalyticsClientM06D02di66, _rootM06D02di._singletonConfigurationManagerM06D02di59, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Another manager factory with the same body as xp. Any one of them yields the single
        /// instance guarded by xn's lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager yb()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }

        /// <summary>
        /// Creates the shared logger adapter under _lockM06D02di with the double null check used by
        /// xn. The package-installation helpers below call this method rather than repeating the
        /// inline check used by the earlier helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void yc()
        {
            if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
            {
                lock (_lockM06D02di)
                {
                    if (_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 == null)
                    {
                        EnsureMicrosoftLoggerImplInitializedM06D02di();
                        _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new QuareFenLoggerAdapter(_rootM06D02di._singletonMicrosoftLoggerImplM06D02di30);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the external package installer from a COM instance provider, a WebView2
        /// installer, telemetry and the logger adapter. yc is called again before each sub-object.
        /// Once the adapter exists, those calls return at the first null test without taking the
        /// lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void yd()
        {
            if (_rootM06D02di._singletonExternalPackageInstallerM06D02di88 == null)
            {
                yc();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }
                if (_rootM06D02di._singletonWebView2InstallerM06D02di90 == null)
                {
                    yc();
                    _rootM06D02di._singletonWebView2InstallerM06D02di90 = new WebView2Installer(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
                }
                if (_rootM06D02di._singletonComInstanceProviderM06D02di89 == null)
                {
                    yc();
                    _rootM06D02di._singletonComInstanceProviderM06D02di89 = new ComInstanceProvider(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
                }
                _rootM06D02di._singletonExternalPackageInstallerM06D02di88 = new ExternalPackageInstaller(_rootM06D02di._singletonComInstanceProviderM06D02di89, _rootM06D02di._singletonWebView2InstallerM06D02di90, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Builds the external package installation detector, which wraps a WebView2 installation
        /// detector. That detector is built from the logger adapter and telemetry if it does not
        /// exist yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ye()
        {
            if (_rootM06D02di._singletonExternalPackageInstallationDetectorM06D02di86 == null)
            {
                if (_rootM06D02di._singletonWebView2InstallationDetectorM06D02di85 == null)
                {
                    if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                    {
                        _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                    }
                    yc();
                    _rootM06D02di._singletonWebView2InstallationDetectorM06D02di85 = new WebView2InstallationDetector(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                }
                _rootM06D02di._singletonExternalPackageInstallationDetectorM06D02di86 = new ExternalPackageInstallationDetector(_rootM06D02di._singletonWebView2InstallationDetectorM06D02di85);
            }
        }

        /// <summary>
        /// Builds the external package installation manager. It pairs the installer from yd with
        /// the detector from ye, and both helpers must run before the constructor reads their
        /// fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void yf()
        {
            if (_rootM06D02di._singletonExternalPackageInstallationManagerM06D02di87 == null)
            {
                yc();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }
                yd();
                ye();
                _rootM06D02di._singletonExternalPackageInstallationManagerM06D02di87 = new ExternalPackageInstallationManager(_rootM06D02di._singletonExternalPackageInstallationDetectorM06D02di86, _rootM06D02di._singletonExternalPackageInstallerM06D02di88, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Builds the package installer, the top of the installation chain. It pulls in the
        /// external package installation manager (yf, which runs yd and ye), an update URI
        /// provider, an AppInstaller downloader and a package dependencies provider, each created
        /// only if its slot is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void yg()
        {
            if (_rootM06D02di._singletonPackageInstallerM06D02di74 == null)
            {
                yc();
                if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                {
                    _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                }
                yf();
                // The update URI provider combines the test configuration with an update channel
                // type provider created for "AppCenter". The channel provider keeps its own slot,
                // so it is created only once.
                if (_rootM06D02di._singletonUpdateUriProviderM06D02di49 == null)
                {
                    if (_rootM06D02di._singletonUpdateChannelTypeProviderM06D02di51 == null)
                    {
                        _rootM06D02di._singletonUpdateChannelTypeProviderM06D02di51 = new UpdateChannelTypeProvider("AppCenter");
                    }
                    EnsureITestConfigurationInitializedM06D02di();
                    _rootM06D02di._singletonUpdateUriProviderM06D02di49 = new UpdateUriProvider(_rootM06D02di._singletonITestConfigurationM06D02di47, _rootM06D02di._singletonUpdateChannelTypeProviderM06D02di51);
                }
                if (_rootM06D02di._singletonAppInstallerDownloaderM06D02di50 == null)
                {
                    _rootM06D02di._singletonAppInstallerDownloaderM06D02di50 = new AppInstallerDownloader("QuareFen-Installer/1.0");
                }
                // The dependencies provider takes the logger adapter and telemetry. Both are
                // re-ensured here even though earlier steps in this method normally set them.
                if (_rootM06D02di._singletonPackageDependenciesProviderM06D02di72 == null)
                {
                    if (_rootM06D02di._singletonITelemetryM06D02di32 == null)
                    {
                        _rootM06D02di._singletonITelemetryM06D02di32 = MsTelemetry.Instance;
                    }
                    yc();
                    _rootM06D02di._singletonPackageDependenciesProviderM06D02di72 = new PackageDependenciesProvider(_rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, _rootM06D02di._singletonITelemetryM06D02di32);
                }
                _rootM06D02di._singletonPackageInstallerM06D02di74 = new PackageInstaller(_rootM06D02di._singletonPackageDependenciesProviderM06D02di72, _rootM06D02di._singletonAppInstallerDownloaderM06D02di50, _rootM06D02di._singletonUpdateUriProviderM06D02di49, _rootM06D02di._singletonExternalPackageInstallationManagerM06D02di87, _rootM06D02di._singletonITelemetryM06D02di32, _rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }

        /// <summary>
        /// Builds the installation sources provider from the production package info provider and
        /// the shared install configuration data provider. yi is the data provider's factory if the
        /// data provider is created here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void yh()
        {
            if (_rootM06D02di._singletonInstallationSourcesProviderM06D02di35 == null)
            {
                if (_rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 == null)
                {
                    Func<IInstallConfigurationManager> managerFactory = yi;
                    _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new InstallConfigurationDataProvider(managerFactory);
                }
                if (_rootM06D02di._singletonProductionPackageInfoProviderM06D02di76 == null)
                {
                    _rootM06D02di._singletonProductionPackageInfoProviderM06D02di76 = new ProductionPackageInfoProvider();
                }
                _rootM06D02di._singletonInstallationSourcesProviderM06D02di35 = new InstallationSourcesProvider(_rootM06D02di._singletonProductionPackageInfoProviderM06D02di76, _rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }

        /// <summary>
        /// Last of the identical manager factories: it calls xn and returns the one manager
        /// instance it produced.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IInstallConfigurationManager yi()
        {
            xn();
            IInstallConfigurationManager result = _rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return result;
        }
    }
}
