/*
 * Acts as the Pure.DI composition for the app center, holding the singletons of its configuration,
 * logging, payload, analytics, installation, package and view-model services and handing them out
 * through the Resolve overloads, by type or by type plus tag. Generic calls go straight to a
 * resolver cached per type argument, while calls with a runtime Type search a static hashed table
 * of type-to-resolver pairs. All four Resolve overloads pass this composition to the resolver, so
 * everything resolved from one instance shares its singleton fields. A type with no entry in the
 * table ends in an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.IO;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.Payload;
using QuareFen.AppCenter.ProcessManagement;
using QuareFen.AppCenter.Resources;
using QuareFen.AppCenter.ViewModels;
using QuareFen.Configuration;
using QuareFen.Configuration.Installer;
using QuareFen.Constants;
using QuareFen.Constants.Analytics;
using QuareFen.Logging;
using Microsoft.Extensions.Logging;
using QuareFen.Packages;
using QuareFen.PackageUpdater.Service;
using QuareFen.Telemetry;
using Quarefen.GA4Analytics;
using QuareFen.Windows;
using Pure.DI;
using static Pure.DI.Lifetime;

namespace QuareFen.AppCenter.DIConfig
{
    [ExcludeFromCodeCoverage]
    partial class Composition : IDisposable
    {
        /// <summary>
        /// Set to this instance in the constructor, so it always refers to the composition the
        /// fields belong to.
        /// </summary>
        private readonly Composition _rootM06D02di;
        /// <summary>
        /// A private object created once per composition and never replaced, available as a lock
        /// target for this instance's state.
        /// </summary>
        private readonly object _lockM06D02di;
        /// <summary>
        /// Created with room for six entries in the constructor and kept together with the index
        /// below, which counts the entries filled so far.
        /// </summary>
        private object[] _disposablesM06D02di;
        private int _disposeIndexM06D02di;
        
        /// <summary>
        /// Each nullable field from here on is a slot for one singleton of its declared type, held
        /// per composition instance rather than statically, so two compositions never share these
        /// objects.
        /// </summary>
        UserFlowProvider? _singletonUserFlowProviderM06D02di97;
        QuareFen.AppCenter.Configuration.InstallConfigurationDataProvider? _singletonInstallConfigurationDataProviderM06D02di67;
        QuareFen.AppCenter.Configuration.InstallConfigurationManager? _singletonInstallConfigurationManagerM06D02di55;
        QuareFen.Logging.QuareFenLoggerAdapter? _singletonQuareFenLoggerAdapterM06D02di31;
        QuareFen.Configuration.Installer.FileInstallConfigurationDataSource? _singletonFileInstallConfigurationDataSourceM06D02di52;
        QuareFen.AppCenter.Configuration.PayloadInstallConfigurationDataSource? _singletonPayloadInstallConfigurationDataSourceM06D02di83;
        QuareFen.Configuration.Installer.FileInstallConfigurationDataStore? _singletonFileInstallConfigurationDataStoreM06D02di53;
        QuareFen.Configuration.Installer.DefaultInstallConfigurationDataGenerator? _singletonDefaultInstallConfigurationDataGeneratorM06D02di54;
        QuareFen.Constants.DefaultProductModulesPair? _singletonDefaultProductModulesPairM06D02di56;
        QuareFen.Logging.MicrosoftLoggerImpl? _singletonMicrosoftLoggerImplM06D02di30;
        QuareFen.Configuration.ITestConfiguration? _singletonITestConfigurationM06D02di47;
        AppCenterLoggerFactory? _singletonAppCenterLoggerFactoryM06D02di29;
        QuareFen.Windows.DeploymentContext? _singletonDeploymentContextM06D02di45;
        QuareFen.Configuration.XDocumentLoader? _singletonXDocumentLoaderM06D02di46;
        QuareFen.Telemetry.ITelemetry? _singletonITelemetryM06D02di32;
        QuareFen.AppCenter.Payload.JsonPayloadParser? _singletonJsonPayloadParserM06D02di84;
        QuareFen.AppCenter.Payload.FallbackPayloadReader? _singletonFallbackPayloadReaderM06D02di82;
        QuareFen.AppCenter.Payload.SignaturePayloadReader? _singletonSignaturePayloadReaderM06D02di80;
        QuareFen.AppCenter.Payload.ExePayloadReader? _singletonExePayloadReaderM06D02di81;
        InstallationErrorInfoProvider? _singletonInstallationErrorInfoProviderM06D02di96;
        QuareFen.AppCenter.Localization.LocalizationService? _singletonLocalizationServiceM06D02di38;
        AppVersionProvider? _singletonAppVersionProviderM06D02di78;
        AppResourcesProvider? _singletonAppResourcesProviderM06D02di77;
        QuareFen.AppCenter.Installations.AutoInstallationsProvider? _singletonAutoInstallationsProviderM06D02di71;
        QuareFen.AppCenter.Configuration.ConfigurationManager? _singletonConfigurationManagerM06D02di59;
        /// <summary>
        /// A second slot of the same ConfigurationManager type as the field above, and a third
        /// follows further down; as separate fields, each can hold its own instance.
        /// </summary>
        QuareFen.AppCenter.Configuration.ConfigurationManager? _singletonConfigurationManagerM06D02di58;
        QuareFen.AppCenter.Analytics.AnalyticsClient? _singletonAnalyticsClientM06D02di65;
        QuareFen.AppCenter.Analytics.GA4AnalyticsAsyncImpl? _singletonGA4AnalyticsAsyncImplM06D02di64;
        QuareFen.AppCenter.Analytics.NicknamesToGAConfigurationConverter? _singletonNicknamesToGAConfigurationConverterM06D02di61;
        QuareFen.AppCenter.Analytics.AnalyticStreamToNicknamesConverter? _singletonAnalyticStreamToNicknamesConverterM06D02di62;
        EnvironmentContext? _singletonEnvironmentContextM06D02di48;
        QuareFen.Constants.Analytics.DefaultAnalyticsConfiguration? _singletonDefaultAnalyticsConfigurationM06D02di57;
        Quarefen.GA4Analytics.UIApplicationActivation? _singletonUIApplicationActivationM06D02di63;
        QuareFen.AppCenter.ViewModels.MainWindowViewModel? _singletonMainWindowViewModelM06D02di39;
        QuareFen.AppCenter.Installations.InstallationsManager? _singletonInstallationsManagerM06D02di33;
        /// <summary>
        /// Factory delegates are cached like objects: this one takes an InstallationSource and an
        /// InstallationSourceViewModelBase and returns an InstallationSourceViewModelBase.
        /// </summary>
        System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase>? _singletonFuncM06D02di42;
        QuareFen.AppCenter.Analytics.AnalyticsService? _singletonAnalyticsServiceM06D02di68;
        QuareFen.AppCenter.Installations.ActionQueue? _singletonActionQueueM06D02di36;
        QuareFen.Packages.PackageWatcher? _singletonPackageWatcherM06D02di69;
        QuareFen.AppCenter.ProcessManagement.ExecutableRunner? _singletonExecutableRunnerM06D02di34;
        QuareFen.AppCenter.Installations.InstallationErrorTypeProvider? _singletonInstallationErrorTypeProviderM06D02di79;
        ImageProvider? _singletonImageProviderM06D02di95;
        System.Func<System.Collections.Generic.IReadOnlyList<QuareFen.AppCenter.Installations.InstallationSource>, QuareFen.AppCenter.Installations.IInstallationProgressAccumulator>? _singletonFuncM06D02di98;
        System.Func<QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.AdditionalInstallationSourceViewModel>? _singletonFuncM06D02di100;
        InstallationSourceUiDescriptorProvider? _singletonInstallationSourceUiDescriptorProviderM06D02di91;
        ImageDownloader? _singletonImageDownloaderM06D02di94;
        ImageUrisProvider? _singletonImageUrisProviderM06D02di93;
        QuareFen.AppCenter.Installations.SideLoadingPolicyChecker? _singletonSideLoadingPolicyCheckerM06D02di92;
        /// <summary>
        /// A second AnalyticsClient slot, distinct from the earlier field of the same type, so the
        /// two can hold different instances.
        /// </summary>
        QuareFen.AppCenter.Analytics.AnalyticsClient? _singletonAnalyticsClientM06D02di66;
        System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.GroupInstallationSourceViewModel>? _singletonFuncM06D02di41;
        System.Func<QuareFen.AppCenter.Installations.InstallationSource, QuareFen.AppCenter.ViewModels.InstallationSourceViewModelBase, QuareFen.AppCenter.ViewModels.InstallationSourceViewModel>? _singletonFuncM06D02di40;
        QuareFen.AppCenter.Installations.PrioritizedInstallationsProvider? _singletonPrioritizedInstallationsProviderM06D02di37;
        QuareFen.AppCenter.Installations.InstallationSourcesProvider? _singletonInstallationSourcesProviderM06D02di35;
        QuareFen.AppCenter.Installations.PackageInstaller? _singletonPackageInstallerM06D02di74;
        QuareFen.AppCenter.Installations.InstallationSourcesBuilder? _singletonInstallationSourcesBuilderM06D02di99;
        QuareFen.PackageUpdater.Service.PackageDependenciesProvider? _singletonPackageDependenciesProviderM06D02di72;
        QuareFen.Packages.AppInstallerDownloader? _singletonAppInstallerDownloaderM06D02di50;
        QuareFen.Windows.UpdateUriProvider? _singletonUpdateUriProviderM06D02di49;
        QuareFen.Packages.ExternalPackageInstallationManager? _singletonExternalPackageInstallationManagerM06D02di87;
        QuareFen.Packages.ExternalPackageInstallationDetector? _singletonExternalPackageInstallationDetectorM06D02di86;
        QuareFen.Packages.ExternalPackageInstaller? _singletonExternalPackageInstallerM06D02di88;
        QuareFen.Packages.ComInstanceProvider? _singletonComInstanceProviderM06D02di89;
        QuareFen.Packages.WebView2Installer? _singletonWebView2InstallerM06D02di90;
        QuareFen.Packages.WebView2InstallationDetector? _singletonWebView2InstallationDetectorM06D02di85;
        QuareFen.Windows.UpdateChannelTypeProvider? _singletonUpdateChannelTypeProviderM06D02di51;
        QuareFen.AppCenter.Installations.ProductionPackageInfoProvider? _singletonProductionPackageInfoProviderM06D02di76;
        Bootstrapper? _singletonBootstrapperM06D02di26;

        QuareFen.AppCenter.Configuration.ConfigurationManager? _singletonConfigurationManagerM06D02di60;
        QuareFen.AppCenter.IO.FileWriteLockFactory? _singletonFileWriteLockFactoryM06D02di70;

        /// <summary>
        /// Static, so the length of each bucket and the table below are shared by every composition
        /// instance.
        /// </summary>
        private static readonly uint _bucketSizeM06D02di;
        /// <summary>
        /// Laid out as 22 consecutive buckets of _bucketSizeM06D02di pairs each, so the table holds
        /// 22 times that many entries and a bucket's start is its number times the bucket size.
        /// </summary>
        private static readonly Pair<IResolver<Composition, object>>[] _bucketsM06D02di;

        /// <summary>
        /// Joined with the next constant and the type name to give messages such as "Cannot resolve
        /// composition root of type Foo."
        /// </summary>
        private const string CannotResolveMessageM06D02di = "Cannot resolve composition root ";
        private const string OfTypeMessageM06D02di = "of type ";

        public Composition()
        {
            // Storing the composition as its own root gives resolvers one fixed reference for
            // singleton state.
            _rootM06D02di = this;
            _lockM06D02di = new object();
            _disposablesM06D02di = new object[6];
        }

        /// <summary>
        /// ResolverM06D02di&lt;T&gt;.Value is a static field per type argument, so this path does
        /// no table lookup at all.
        /// </summary>
        public T Resolve<T>()
        {
            return ResolverM06D02di<T>.Value.Resolve(this);
        }

        /// <summary>
        /// Same per-type resolver as above, but the tag is passed on to ResolveByTag to pick among
        /// tagged bindings.
        /// </summary>
        public T Resolve<T>(object tag)
        {
            return ResolverM06D02di<T>.Value.ResolveByTag(this, tag);
        }

        /// <summary>
        /// Used when the type is only known at run time; the lookup cost is one hash plus a scan of
        /// a single bucket.
        /// </summary>
        public object Resolve(Type type)
        {
            return FindResolverM06D02di(type).Resolve(this);
        }

        /// <summary>
        /// Looks up the same resolver as the untagged overload; only the final call differs,
        /// passing the tag through.
        /// </summary>
        public object Resolve(Type type, object tag)
        {
            return FindResolverM06D02di(type).ResolveByTag(this, tag);
        }

        /// <summary>
        /// Looks the type up in its bucket of the table the static constructor built.
        /// </summary>
        private static IResolver<Composition, object> FindResolverM06D02di(Type type)
        {
            // The hash is cast to uint before the modulo so a negative hash code still gives a
            // bucket from 0 to 21. For example, with a bucket size of 2 and a hash that leaves 5
            // after % 22, the scan starts at entry 10.
            var index = (int)(_bucketSizeM06D02di * ((uint)type.TypeHandle.GetHashCode() % 22));
            // Continuing that example, finish is 12, so only entries 10 and 11 are examined.
            var finish = index + _bucketSizeM06D02di;
            for (; index < finish; index++)
            {
                // Taken by reference so the pair is read in place in the array rather than copied
                // out.
                ref var pair = ref _bucketsM06D02di[index];
                // Type equality decides the match; a type whose hash lands in this bucket but is
                // not stored in it falls through the loop.
                if (pair.Key == type)
                {
                    return pair.Value;
                }
            }

            // Reached when no pair in the bucket matches, so any type without a registered
            // resolver fails here with the message built from the two constants.
            throw new InvalidOperationException($"{CannotResolveMessageM06D02di}{OfTypeMessageM06D02di}{type}.");
        }
    }
}
