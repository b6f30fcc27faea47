// ReSharper disable RedundantUsingDirective
using System.Runtime.CompilerServices;
using System;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.AppCenter.ViewModels;
using QuareFen.Configuration;
using QuareFen.Configuration.Installer;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Logging;
using QuareFen.Packages;
using QuareFen.Platform;
using QuareFen.Windows;
using QuareFen.Windows.Threading;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.DIConfig;
using System.Diagnostics.CodeAnalysis;
// ReSharper restore RedundantUsingDirective

#pragma warning disable CS0219, CS1591, CS1572, CS0612
#pragma warning disable IDE0060 // Remove unused parameter
#pragma warning disable SA1629
#nullable enable
namespace QuareFen.AppCenter.DIConfig {
    internal partial class Composition: System.IDisposable {
        /// <summary>
        /// Builds the GA4AnalyticsAsyncImpl singleton once and leaves it on the root in field 64,
        /// so callers such as ResolveUnityAnalyticsClientM06D02di read that field instead of using
        /// a return value. Its inputs are the logger adapter, the UIApplicationActivation singleton
        /// and a telemetry cache directory derived from the deployment type. Any dependency already
        /// set on the root is reused as is; only missing ones are created here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityGA4AnalyticsAsyncImplM06D02di() {
            // The whole body is skipped once field 64 is set, so repeated calls cost a single null
            // check and never rebuild the instance or recompute its cache path.
            if (this._rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64 is null) {
                if (this._rootM06D02di._singletonUIApplicationActivationM06D02di63 is null) {
                    // This object is created before the deployment type is examined, so on an
                    // unsupported deployment type it stays stored on the root even though the
                    // analytics object itself is never built.
                    this._rootM06D02di._singletonUIApplicationActivationM06D02di63 = new global::Quarefen.GA4Analytics.UIApplicationActivation();
                }
                global::QuareFen.Windows.IDeploymentContext unityDeploymentContext;
                global::QuareFen.Core.Contracts.Interfaces.ILogger unityILogger;
                global::Quarefen.GA4Analytics.IApplicationActivation unityIApplicationActivation;
                string unityApplicationFolderName;
                string unityAppDataPath;
                string unityTelemetryCacheDirectory;
                // The EnsureMicrosoftLoggerImplInitializedM06D02di call must come before the read
                // of field 30, because the adapter wraps whatever MicrosoftLoggerImpl that field
                // holds at that moment.
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.EnsureMicrosoftLoggerImplInitializedM06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                // The same DeploymentContext field is filled by the test configuration resolvers
                // when it is still null, so whichever method runs first supplies the one instance
                // they all read.
                if (this._rootM06D02di._singletonDeploymentContextM06D02di45 is null) {
                    this._rootM06D02di._singletonDeploymentContextM06D02di45 = new global::QuareFen.Windows.DeploymentContext();
                }
                unityDeploymentContext = this._rootM06D02di._singletonDeploymentContextM06D02di45;
                unityILogger = this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                unityIApplicationActivation = this._rootM06D02di._singletonUIApplicationActivationM06D02di63;
                // The folder name depends only on the deployment type and becomes the middle
                // segment of the cache path built below.
                unityApplicationFolderName = global::QuareFen.Windows.MsAppDataPathProvider.GetQuareFenFolderName(unityDeploymentContext.DeploymentType);
                // Picks the base data directory per deployment type: SideLoading uses the package
                // LocalCacheFolder plus a "Local" subfolder, Desktop uses the user's
                // LocalApplicationData folder, and any other value throws.
                if (unityDeploymentContext.DeploymentType == global::QuareFen.Platform.DeploymentType.SideLoading) {
                    // ApplicationData.Current is the Windows Runtime package storage API, and this
                    // branch is reached only for the SideLoading type.
                    unityAppDataPath = System.IO.Path.Combine(global::Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, "Local");
                } else if (unityDeploymentContext.DeploymentType == global::QuareFen.Platform.DeploymentType.Desktop) {
                    unityAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                } else {
                    // The exception leaves before field 64 is assigned, so the field stays null
                    // and each later call repeats the work above and throws again, while the
                    // activation object and logger adapter created earlier stay on the root.
                    throw new System.NotSupportedException();
                }
                unityTelemetryCacheDirectory = System.IO.Path.Combine(unityAppDataPath, unityApplicationFolderName, "AppCenter");
                // Assigned as the last step, after every constructor argument is prepared, so
                // within this method the field only turns non-null once the instance exists.
                this._rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64 = new global::QuareFen.AppCenter.Analytics.GA4AnalyticsAsyncImpl(unityTelemetryCacheDirectory, unityILogger, unityIApplicationActivation);
            }
        }
        /// <summary>
        /// Builds the AnalyticsClient singleton in field 65 and registers it for disposal. Its
        /// constructor takes the GA4 implementation, the test configuration, the install
        /// configuration data provider, the objects in fields 61 and 62 and the app version
        /// provider, each ensured or read from the root before construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityAnalyticsClientM06D02di() {
            // When field 65 is already set nothing runs, so the disposal registration at the end
            // also happens only once for this field.
            if (this._rootM06D02di._singletonAnalyticsClientM06D02di65 is null) {
                if (this._rootM06D02di._singletonAppVersionProviderM06D02di78 is null) {
                    this._rootM06D02di._singletonAppVersionProviderM06D02di78 = new global::QuareFen.AppCenter.AppVersionProvider();
                }
                // xu and xw are called here, ahead of the constructor further down that reads
                // fields 61 and 62 from the root; keep these calls before that construction.
                this.xu();
                this.xw();
                // The provider receives a delegate rather than a manager, so the install
                // configuration manager is only resolved when the provider invokes
                // GetInstallConfigurationManagerM06D02di. If ResolveUnityAnalyticsServiceM06D02di
                // ran first, field 67 is already set and this branch is skipped.
                if (this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 is null) {
                    global::System.Func<global::QuareFen.Configuration.Installer.IInstallConfigurationManager> managerFactory = new global::System.Func<global::QuareFen.Configuration.Installer.IInstallConfigurationManager>(this.GetInstallConfigurationManagerM06D02di);
                    this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider(managerFactory);
                }
                // Both calls must run before the constructor below, which reads field 47 for the
                // test configuration and field 64 for the GA4 implementation.
                this.EnsureITestConfigurationInitializedM06D02di();
                this.ResolveUnityGA4AnalyticsAsyncImplM06D02di();
                this._rootM06D02di._singletonAnalyticsClientM06D02di65 = new global::QuareFen.AppCenter.Analytics.AnalyticsClient(this._rootM06D02di._singletonGA4AnalyticsAsyncImplM06D02di64, this._rootM06D02di._singletonITestConfigurationM06D02di47, this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67, this._rootM06D02di._singletonNicknamesToGAConfigurationConverterM06D02di61, this._rootM06D02di._singletonAnalyticStreamToNicknamesConverterM06D02di62, this._rootM06D02di._singletonAppVersionProviderM06D02di78);
                // Stores the client at the current index of the root's disposable array and then
                // advances the index, so objects are recorded in creation order; the array needs a
                // free slot for every registration made this way.
                this._rootM06D02di._disposablesM06D02di[this._rootM06D02di._disposeIndexM06D02di++] = this._rootM06D02di._singletonAnalyticsClientM06D02di65;
            }
        }
        /// <summary>
        /// Calls xn and then returns the manager held in field 55. It serves as the factory
        /// delegate given to InstallConfigurationDataProvider, so it runs when that provider asks
        /// for the manager, not when the provider is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private global::QuareFen.Configuration.Installer.IInstallConfigurationManager GetInstallConfigurationManagerM06D02di() {
            this.xn();
            global::QuareFen.Configuration.Installer.IInstallConfigurationManager manager = this._rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return manager;
        }
        /// <summary>
        /// Builds the AnalyticsService singleton in field 68 from the logger adapter, the client in
        /// field 66, the configuration manager in field 59 and the install configuration data
        /// provider, preparing each in turn before the single construction at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityAnalyticsServiceM06D02di() {
            if (this._rootM06D02di._singletonAnalyticsServiceM06D02di68 is null) {
                // Creating the provider here, before ResolveUnityAnalyticsClientM06D02di runs,
                // means the client finds field 67 already set and shares this provider, which is
                // built with GetInstallConfigurationManager2M06D02di.
                if (this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 is null) {
                    global::System.Func<global::QuareFen.Configuration.Installer.IInstallConfigurationManager> managerFactory = new global::System.Func<global::QuareFen.Configuration.Installer.IInstallConfigurationManager>(this.GetInstallConfigurationManager2M06D02di);
                    this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67 = new QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider(managerFactory);
                }
                // xq is called before the constructor below reads field 59; nothing else in this
                // method sets that field.
                this.xq();
                // Field 66 is filled from field 65 after ResolveUnityAnalyticsClientM06D02di has
                // set it, so both fields hold the same AnalyticsClient object.
                if (this._rootM06D02di._singletonAnalyticsClientM06D02di66 is null) {
                    this.ResolveUnityAnalyticsClientM06D02di();
                    global::QuareFen.AppCenter.Analytics.AnalyticsClient analyticsClient = this._rootM06D02di._singletonAnalyticsClientM06D02di65;
                    this._rootM06D02di._singletonAnalyticsClientM06D02di66 = analyticsClient;
                    // Registers the object in field 66 at the next dispose index; when the call
                    // above also created field 65, that same object was registered there as well,
                    // so it takes two slots in the array.
                    this._rootM06D02di._disposablesM06D02di[this._rootM06D02di._disposeIndexM06D02di++] = this._rootM06D02di._singletonAnalyticsClientM06D02di66;
                }
                // Same inline adapter creation as in the GA4 resolver; the adapter must exist
                // before the constructor reads field 31.
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.EnsureMicrosoftLoggerImplInitializedM06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                this._rootM06D02di._singletonAnalyticsServiceM06D02di68 = new global::QuareFen.AppCenter.Analytics.AnalyticsService(this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, this._rootM06D02di._singletonAnalyticsClientM06D02di66, this._rootM06D02di._singletonConfigurationManagerM06D02di59, this._rootM06D02di._singletonInstallConfigurationDataProviderM06D02di67);
            }
        }
        /// <summary>
        /// Same body as GetInstallConfigurationManagerM06D02di; this copy is the delegate used when
        /// the data provider is first created through ResolveUnityAnalyticsServiceM06D02di.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private global::QuareFen.Configuration.Installer.IInstallConfigurationManager GetInstallConfigurationManager2M06D02di() {
            this.xn();
            global::QuareFen.Configuration.Installer.IInstallConfigurationManager manager = this._rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return manager;
        }
        /// <summary>
        /// Creates the logger adapter with double-checked locking: the outer null test keeps the
        /// common path free of the lock, and the inner test stops a thread that waited on
        /// _lockM06D02di from building a second adapter after another thread inside the lock
        /// already stored one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityQuareFenLoggerAdapterM06D02di() {
            if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                lock (this._lockM06D02di) {
                    if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                        this.EnsureMicrosoftLoggerImplInitializedM06D02di();
                        global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                        this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the test configuration singleton in field 47: a TestConfiguration over a
        /// ReloadingXDocumentProvider that loads from a path chosen by deployment type through the
        /// shared XDocumentLoader.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityTestConfigurationM06D02di() {
            if (this._rootM06D02di._singletonITestConfigurationM06D02di47 is null) {
                if (this._rootM06D02di._singletonXDocumentLoaderM06D02di46 is null) {
                    // The loader gets a NullLogger, not the adapter: the MicrosoftLoggerImpl
                    // behind the adapter is created from this very test configuration in
                    // ResolveUnityMicrosoftLoggerImpl2M06D02di, so this configuration has to exist
                    // before the real logger can.
                    this._rootM06D02di._singletonXDocumentLoaderM06D02di46 = new global::QuareFen.Configuration.XDocumentLoader(new global::QuareFen.Logging.NullLogger());
                }
                if (this._rootM06D02di._singletonDeploymentContextM06D02di45 is null) {
                    this._rootM06D02di._singletonDeploymentContextM06D02di45 = new global::QuareFen.Windows.DeploymentContext();
                }
                global::QuareFen.Windows.IDeploymentContext unityDeploymentContext = this._rootM06D02di._singletonDeploymentContextM06D02di45;
                global::QuareFen.Configuration.IXDocumentLoader unityIXDocumentLoader = this._rootM06D02di._singletonXDocumentLoaderM06D02di46;
                // The configuration path depends only on the deployment type, taken from the same
                // DeploymentContext singleton the analytics cache path uses.
                string unityConfigurationUri = global::QuareFen.Windows.TestConfigurationPathProvider.GetConfigurationPath(unityDeploymentContext.DeploymentType);
                // The third constructor argument is passed as null; the document provider is not
                // stored on the root and is reachable only through the TestConfiguration built
                // next.
                global::QuareFen.Configuration.IXDocumentProvider documentProvider = new global::QuareFen.Configuration.ReloadingXDocumentProvider(unityIXDocumentLoader, unityConfigurationUri, null);
                global::QuareFen.Configuration.ITestConfiguration testConfiguration = new global::QuareFen.Configuration.TestConfiguration(documentProvider);
                // Stored as the last step; the test configuration is not added to the disposable
                // array.
                this._rootM06D02di._singletonITestConfigurationM06D02di47 = testConfiguration;
            }
        }
        /// <summary>
        /// Creates the MicrosoftLoggerImpl in field 30 by passing the test configuration to the
        /// AppCenterLoggerFactory singleton, then registers the logger for disposal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityMicrosoftLoggerImpl2M06D02di() {
            if (this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 is null) {
                if (this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 is null) {
                    this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new global::QuareFen.AppCenter.AppCenterLoggerFactory();
                }
                // Must run before field 47 is read on the next line, because CreateLogger takes
                // that configuration as its input.
                this.ResolveUnityTestConfigurationM06D02di();
                global::QuareFen.Configuration.ITestConfiguration testConfiguration = this._rootM06D02di._singletonITestConfigurationM06D02di47;
                global::QuareFen.AppCenter.IAppCenterLoggerFactory unityIAppCenterLoggerFactory = this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = unityIAppCenterLoggerFactory.CreateLogger(testConfiguration);
                // The logger takes the next slot of the disposable array, and the index advances
                // past it.
                this._rootM06D02di._disposablesM06D02di[this._rootM06D02di._disposeIndexM06D02di++] = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }
        /// <summary>
        /// Returns a new AdditionalInstallationSourceViewModel on each call, wrapping the given
        /// view model with the shared UI descriptor provider; nothing is cached, and the provider
        /// is ensured first so field 91 is set when read.
        /// </summary>
        private global::QuareFen.AppCenter.ViewModels.AdditionalInstallationSourceViewModel CreateAdditionalInstallationSourceViewModelM06D02di(global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase installationSourceViewModelBase) {
            this.ResolveUnityInstallationSourceUiDescriptorProviderImplM06D02di();
            QuareFen.AppCenter.IInstallationSourceUiDescriptorProvider uiDescriptorProvider = this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91;
            return new global::QuareFen.AppCenter.ViewModels.AdditionalInstallationSourceViewModel(installationSourceViewModelBase, uiDescriptorProvider);
        }
        /// <summary>
        /// A third copy of the manager accessor: calls xn, then returns field 55.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private global::QuareFen.Configuration.Installer.IInstallConfigurationManager GetInstallConfigurationManager3M06D02di() {
            this.xn();
            global::QuareFen.Configuration.Installer.IInstallConfigurationManager manager = this._rootM06D02di._singletonInstallConfigurationManagerM06D02di55;
            return manager;
        }
        /// <summary>
        /// Chooses the view model type from the source's child count and builds it through a
        /// factory delegate cached on the root. Example: a source with 3 children goes through
        /// field 41 and yields a GroupInstallationSourceViewModel; a source with 0 children goes
        /// through field 40 and yields an InstallationSourceViewModel. Both results are returned
        /// typed as InstallationSourceViewModelBase.
        /// </summary>
        private global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase CreateInstallationSourceViewModelM06D02di(global::QuareFen.AppCenter.Installations.InstallationSource installationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase parentInstallationSourceViewModel) {
            global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.GroupInstallationSourceViewModel> groupFactory;
            global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase viewModel;
            // Children is dereferenced here, and Count above zero is the only test, so a source
            // whose list is empty gets the leaf view model.
            if (installationSource.Children.Count > 0) {
                // The delegate is created once under double-checked locking on _lockM06D02di and
                // reused for every later source with children; creating it only stores the lambda
                // and resolves no dependency.
                if (this._rootM06D02di._singletonFuncM06D02di41 is null) {
                    lock (this._lockM06D02di) {
                        if (this._rootM06D02di._singletonFuncM06D02di41 is null) {
                            // The lambda runs on each invocation after the lock has been released
                            // and resolves its dependencies at that moment, so each view model
                            // gets whatever the root holds when it is requested.
                            this._rootM06D02di._singletonFuncM06D02di41 = new global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.GroupInstallationSourceViewModel>((source, parent) => {
                                // yc is called ahead of the read of field 31, which supplies the
                                // logger.
                                this.yc();
                                global::QuareFen.Core.Contracts.Interfaces.ILogger unityILogger = this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                                // The child factory is read from field 42 on every invocation and
                                // handed to the view model as is.
                                global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase> childFactory = this._rootM06D02di._singletonFuncM06D02di42;
                                this.yj();
                                global::QuareFen.AppCenter.Installations.IInstallationsManager unityIInstallationsManager = this._rootM06D02di._singletonInstallationsManagerM06D02di33;
                                // A new MainThreadDispatcher is created for each view model, while
                                // every other dependency comes from a root field.
                                global::QuareFen.Core.Contracts.Interfaces.IDispatcher unityIDispatcher = new global::QuareFen.AppCenter.MainThreadDispatcher();
                                this.xt();
                                global::QuareFen.AppCenter.ProcessManagement.IExecutableRunner unityIExecutableRunner = this._rootM06D02di._singletonExecutableRunnerM06D02di34;
                                this.yk();
                                global::QuareFen.AppCenter.Installations.IPrioritizedInstallationsProvider unityIPrioritizedInstallationsProvider = this._rootM06D02di._singletonPrioritizedInstallationsProviderM06D02di37;
                                // Localization is created lazily under the same lock; .NET monitor
                                // locks are reentrant, so this nested lock also works when the
                                // calling thread already holds _lockM06D02di.
                                if (this._rootM06D02di._singletonLocalizationServiceM06D02di38 is null) {
                                    lock (this._lockM06D02di) {
                                        if (this._rootM06D02di._singletonLocalizationServiceM06D02di38 is null) {
                                            this._rootM06D02di._singletonLocalizationServiceM06D02di38 = new QuareFen.AppCenter.Localization.LocalizationService();
                                        }
                                    }
                                }
                                QuareFen.AppCenter.Localization.ILocalizationService unityILocalizationService = this._rootM06D02di._singletonLocalizationServiceM06D02di38;
                                this.ya();
                                global::QuareFen.AppCenter.Analytics.IAnalyticsService unityIAnalyticsService = this._rootM06D02di._singletonAnalyticsServiceM06D02di68;
                                if (this._rootM06D02di._singletonPackageWatcherM06D02di69 is null) {
                                    lock (this._lockM06D02di) {
                                        if (this._rootM06D02di._singletonPackageWatcherM06D02di69 is null) {
                                            this._rootM06D02di._singletonPackageWatcherM06D02di69 = new global::QuareFen.Packages.PackageWatcher();
                                        }
                                    }
                                }
                                global::QuareFen.Packages.IPackageWatcher unityIPackageWatcher = this._rootM06D02di._singletonPackageWatcherM06D02di69;
                                // Ensures field 91 before reading it; that method also creates the
                                // LocalizationService when missing, but by this point the block
                                // above has already set it.
                                this.ResolveUnityInstallationSourceUiDescriptorProviderImplM06D02di();
                                QuareFen.AppCenter.IInstallationSourceUiDescriptorProvider uiDescriptorProvider = this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91;
                                // The arguments run from the logger to the descriptor provider in
                                // a fixed order; the leaf factory below passes the same list in
                                // the same order.
                                return new global::QuareFen.AppCenter.ViewModels.GroupInstallationSourceViewModel(unityILogger, source, parent, childFactory, unityIInstallationsManager, unityIDispatcher, unityIExecutableRunner, unityIPrioritizedInstallationsProvider, unityILocalizationService, unityIAnalyticsService, unityIPackageWatcher, uiDescriptorProvider);
                            });
                        }
                    }
                }
                // Read after the lock block, so both the thread that created the delegate and
                // threads that found it already set use the stored instance.
                groupFactory = this._rootM06D02di._singletonFuncM06D02di41;
                viewModel = groupFactory.Invoke(installationSource, parentInstallationSourceViewModel);
            } else {
                // Same lazy pattern for sources without children, kept in field 40 and building an
                // InstallationSourceViewModel from the same dependencies as the group factory.
                if (this._rootM06D02di._singletonFuncM06D02di40 is null) {
                    lock (this._lockM06D02di) {
                        if (this._rootM06D02di._singletonFuncM06D02di40 is null) {
                            this._rootM06D02di._singletonFuncM06D02di40 = new global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModel>((source, parent) => {
                                this.yc();
                                global::QuareFen.Core.Contracts.Interfaces.ILogger unityILogger = this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                                global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase> childFactory = this._rootM06D02di._singletonFuncM06D02di42;
                                this.yj();
                                global::QuareFen.AppCenter.Installations.IInstallationsManager unityIInstallationsManager = this._rootM06D02di._singletonInstallationsManagerM06D02di33;
                                // As in the group factory, each leaf view model receives its own
                                // dispatcher.
                                global::QuareFen.Core.Contracts.Interfaces.IDispatcher unityIDispatcher = new global::QuareFen.AppCenter.MainThreadDispatcher();
                                this.xt();
                                global::QuareFen.AppCenter.ProcessManagement.IExecutableRunner unityIExecutableRunner = this._rootM06D02di._singletonExecutableRunnerM06D02di34;
                                this.yk();
                                global::QuareFen.AppCenter.Installations.IPrioritizedInstallationsProvider unityIPrioritizedInstallationsProvider = this._rootM06D02di._singletonPrioritizedInstallationsProviderM06D02di37;
                                if (this._rootM06D02di._singletonLocalizationServiceM06D02di38 is null) {
                                    lock (this._lockM06D02di) {
                                        if (this._rootM06D02di._singletonLocalizationServiceM06D02di38 is null) {
                                            this._rootM06D02di._singletonLocalizationServiceM06D02di38 = new QuareFen.AppCenter.Localization.LocalizationService();
                                        }
                                    }
                                }
                                QuareFen.AppCenter.Localization.ILocalizationService unityILocalizationService = this._rootM06D02di._singletonLocalizationServiceM06D02di38;
                                this.ya();
                                global::QuareFen.AppCenter.Analytics.IAnalyticsService unityIAnalyticsService = this._rootM06D02di._singletonAnalyticsServiceM06D02di68;
                                if (this._rootM06D02di._singletonPackageWatcherM06D02di69 is null) {
                                    lock (this._lockM06D02di) {
                                        if (this._rootM06D02di._singletonPackageWatcherM06D02di69 is null) {
                                            this._rootM06D02di._singletonPackageWatcherM06D02di69 = new global::QuareFen.Packages.PackageWatcher();
                                        }
                                    }
                                }
                                global::QuareFen.Packages.IPackageWatcher unityIPackageWatcher = this._rootM06D02di._singletonPackageWatcherM06D02di69;
                                this.ResolveUnityInstallationSourceUiDescriptorProviderImplM06D02di();
                                QuareFen.AppCenter.IInstallationSourceUiDescriptorProvider uiDescriptorProvider = this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91;
                                return new global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModel(unityILogger, source, parent, childFactory, unityIInstallationsManager, unityIDispatcher, unityIExecutableRunner, unityIPrioritizedInstallationsProvider, unityILocalizationService, unityIAnalyticsService, unityIPackageWatcher, uiDescriptorProvider);
                            });
                        }
                    }
                }
                global::System.Func<global::QuareFen.AppCenter.Installations.InstallationSource, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, global::QuareFen.AppCenter.ViewModels.InstallationSourceViewModel> sourceFactory = this._rootM06D02di._singletonFuncM06D02di40;
                // The delegate returns an InstallationSourceViewModel, which is assigned to the
                // base-typed variable shared with the group branch.
                viewModel = sourceFactory.Invoke(installationSource, parentInstallationSourceViewModel);
            }
            return viewModel;
        }
        /// <summary>
        /// Builds the UI descriptor provider in field 91 from the LocalizationService, using the
        /// same double-checked locking on _lockM06D02di.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityInstallationSourceUiDescriptorProviderImplM06D02di() {
            if (this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91 is null) {
                lock (this._lockM06D02di) {
                    if (this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91 is null) {
                        // The localization service is created here without a nested lock because
                        // _lockM06D02di is already held at this point.
                        if (this._rootM06D02di._singletonLocalizationServiceM06D02di38 is null) {
                            this._rootM06D02di._singletonLocalizationServiceM06D02di38 = new QuareFen.AppCenter.Localization.LocalizationService();
                        }
                        this._rootM06D02di._singletonInstallationSourceUiDescriptorProviderM06D02di91 = new global::QuareFen.AppCenter.InstallationSourceUiDescriptorProvider(this._rootM06D02di._singletonLocalizationServiceM06D02di38);
                    }
                }
            }
        }
        /// <summary>
        /// Same construction as ResolveUnityTestConfigurationM06D02di; this copy is the one
        /// ResolveUnityMicrosoftLoggerImpl3M06D02di calls, and whichever copy runs first fills
        /// field 47 for both.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityTestConfiguration2M06D02di() {
            if (this._rootM06D02di._singletonITestConfigurationM06D02di47 is null) {
                if (this._rootM06D02di._singletonXDocumentLoaderM06D02di46 is null) {
                    this._rootM06D02di._singletonXDocumentLoaderM06D02di46 = new global::QuareFen.Configuration.XDocumentLoader(new global::QuareFen.Logging.NullLogger());
                }
                if (this._rootM06D02di._singletonDeploymentContextM06D02di45 is null) {
                    this._rootM06D02di._singletonDeploymentContextM06D02di45 = new global::QuareFen.Windows.DeploymentContext();
                }
                global::QuareFen.Windows.IDeploymentContext unityDeploymentContext = this._rootM06D02di._singletonDeploymentContextM06D02di45;
                global::QuareFen.Configuration.IXDocumentLoader unityIXDocumentLoader = this._rootM06D02di._singletonXDocumentLoaderM06D02di46;
                string unityConfigurationUri = global::QuareFen.Windows.TestConfigurationPathProvider.GetConfigurationPath(unityDeploymentContext.DeploymentType);
                global::QuareFen.Configuration.IXDocumentProvider documentProvider = new global::QuareFen.Configuration.ReloadingXDocumentProvider(unityIXDocumentLoader, unityConfigurationUri, null);
                global::QuareFen.Configuration.ITestConfiguration testConfiguration = new global::QuareFen.Configuration.TestConfiguration(documentProvider);
                this._rootM06D02di._singletonITestConfigurationM06D02di47 = testConfiguration;
            }
        }
        /// <summary>
        /// Same as ResolveUnityMicrosoftLoggerImpl2M06D02di except that it prepares the test
        /// configuration through ResolveUnityTestConfiguration2M06D02di; the data store and payload
        /// readers below reach the logger through this copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityMicrosoftLoggerImpl3M06D02di() {
            if (this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 is null) {
                if (this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 is null) {
                    this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29 = new global::QuareFen.AppCenter.AppCenterLoggerFactory();
                }
                this.ResolveUnityTestConfiguration2M06D02di();
                global::QuareFen.Configuration.ITestConfiguration testConfiguration = this._rootM06D02di._singletonITestConfigurationM06D02di47;
                global::QuareFen.AppCenter.IAppCenterLoggerFactory unityIAppCenterLoggerFactory = this._rootM06D02di._singletonAppCenterLoggerFactoryM06D02di29;
                this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30 = unityIAppCenterLoggerFactory.CreateLogger(testConfiguration);
                this._rootM06D02di._disposablesM06D02di[this._rootM06D02di._disposeIndexM06D02di++] = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
            }
        }
        /// <summary>
        /// Builds the file-backed install configuration data store in field 53 from the logger
        /// adapter, a default data generator and the file path constant.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityFileInstallConfigurationDataStoreM06D02di56() {
            if (this._rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 is null) {
                // The generator is built from the default product/modules pair constant, stored
                // first in field 56 so later readers of that field get the same value.
                if (this._rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 is null) {
                    if (this._rootM06D02di._singletonDefaultProductModulesPairM06D02di56 is null) {
                        this._rootM06D02di._singletonDefaultProductModulesPairM06D02di56 = global::QuareFen.Constants.InstallConfigurationDataConstants.AppCenterDefaultProductModulesPair;
                    }
                    this._rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54 = new global::QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator(this._rootM06D02di._singletonDefaultProductModulesPairM06D02di56);
                }
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.ResolveUnityMicrosoftLoggerImpl3M06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                global::QuareFen.Core.Contracts.Interfaces.ILogger logger = this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31;
                global::QuareFen.Data.IInstallConfigurationDataGenerator dataGenerator = this._rootM06D02di._singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
                // The file path comes from FilePathConstants, and 100 and 10 are passed to the
                // constructor as given; unlike the logger, the store is not registered for
                // disposal.
                this._rootM06D02di._singletonFileInstallConfigurationDataStoreM06D02di53 = new global::QuareFen.Configuration.Installer.FileInstallConfigurationDataStore(logger, dataGenerator, global::QuareFen.Constants.FilePathConstants.InstallConfigurationDataFilePath, 100, 10);
            }
        }
        /// <summary>
        /// Builds the ExePayloadReader singleton in field 81 from the logger adapter and the
        /// telemetry singleton.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityExePayloadReaderM06D02di() {
            if (this._rootM06D02di._singletonExePayloadReaderM06D02di81 is null) {
                // The telemetry singleton is the static MsTelemetry.Instance, stored on the root
                // by whichever payload reader or parser needs it first.
                if (this._rootM06D02di._singletonITelemetryM06D02di32 is null) {
                    this._rootM06D02di._singletonITelemetryM06D02di32 = global::QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.ResolveUnityMicrosoftLoggerImpl3M06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                this._rootM06D02di._singletonExePayloadReaderM06D02di81 = new global::QuareFen.AppCenter.Payload.ExePayloadReader(this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, this._rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
        /// <summary>
        /// Builds the SignaturePayloadReader singleton in field 80 from the same logger adapter and
        /// telemetry singleton as the exe reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnitySignaturePayloadReaderM06D02di() {
            if (this._rootM06D02di._singletonSignaturePayloadReaderM06D02di80 is null) {
                if (this._rootM06D02di._singletonITelemetryM06D02di32 is null) {
                    this._rootM06D02di._singletonITelemetryM06D02di32 = global::QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.ResolveUnityMicrosoftLoggerImpl3M06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                this._rootM06D02di._singletonSignaturePayloadReaderM06D02di80 = new global::QuareFen.AppCenter.Payload.SignaturePayloadReader(this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, this._rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
        /// <summary>
        /// Builds the FallbackPayloadReader in field 82 over the signature and exe readers; both
        /// are resolved first so fields 80 and 81 are set when passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityFallbackPayloadReaderM06D02di() {
            if (this._rootM06D02di._singletonFallbackPayloadReaderM06D02di82 is null) {
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.ResolveUnityMicrosoftLoggerImpl3M06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                this.ResolveUnityExePayloadReaderM06D02di();
                this.ResolveUnitySignaturePayloadReaderM06D02di();
                // The signature reader is the first argument and the exe reader the second,
                // followed by the logger adapter.
                this._rootM06D02di._singletonFallbackPayloadReaderM06D02di82 = new global::QuareFen.AppCenter.Payload.FallbackPayloadReader(this._rootM06D02di._singletonSignaturePayloadReaderM06D02di80, this._rootM06D02di._singletonExePayloadReaderM06D02di81, this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31);
            }
        }
        /// <summary>
        /// Builds the JsonPayloadParser singleton in field 84 from the logger adapter and the
        /// telemetry singleton, each created first if missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResolveUnityJsonPayloadParserM06D02di() {
            if (this._rootM06D02di._singletonJsonPayloadParserM06D02di84 is null) {
                if (this._rootM06D02di._singletonITelemetryM06D02di32 is null) {
                    this._rootM06D02di._singletonITelemetryM06D02di32 = global::QuareFen.Telemetry.MsTelemetry.Instance;
                }
                if (this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 is null) {
                    this.ResolveUnityMicrosoftLoggerImpl3M06D02di();
                    global::QuareFen.Logging.MicrosoftLoggerImpl loggerImpl = this._rootM06D02di._singletonMicrosoftLoggerImplM06D02di30;
                    this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31 = new global::QuareFen.Logging.QuareFenLoggerAdapter(loggerImpl);
                }
                this._rootM06D02di._singletonJsonPayloadParserM06D02di84 = new global::QuareFen.AppCenter.Payload.JsonPayloadParser(this._rootM06D02di._singletonQuareFenLoggerAdapterM06D02di31, this._rootM06D02di._singletonITelemetryM06D02di32);
            }
        }
    }
}
#nullable disable
