/*
 * Builds GA4 analytics events, adds install, device and app details to them, and passes one
 * request per target measurement configuration to the injected analytics service. Single-stream
 * events go to a default configuration resolved from the primary nickname in the install data.
 * Multi-stream events map their streams to nicknames and then to configurations. Install data and
 * OS details load lazily on first use and are shared by every event and request after that.
 * Dispose shuts the analytics service down once.
 */
using Quarefen.GA4Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.Configuration;
using QuareFen.Constants.Analytics;
using QuareFen.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace QuareFen.AppCenter.Analytics
{
    internal class AnalyticsClient : IAnalyticsClient, IDisposable
    {
        /// <summary>
        /// Holds OS name, version, architecture and language, computed by GetOSInfo when the first
        /// request is built and reused afterwards.
        /// </summary>
        private readonly Lazy<OSInformation> osInfoLazy;
        private readonly Lazy<GA4Configuration> defaultAppCenterConfigurationLazy;

        private readonly IAnalytics analytics;
        private readonly ITestConfiguration testConfiguration;
        /// <summary>
        /// Defers reading the install data until the first event or default configuration needs it,
        /// so the provider is not called at construction.
        /// </summary>
        private readonly Lazy<Data.InstallConfigurationData> installConfigurationDataLazy;
        private readonly NicknamesToGAConfigurationConverter nicknamesToGAConverter;
        private readonly AnalyticStreamToNicknamesConverter streamToNicknamesConverter;
        private readonly IAppVersionProvider appVersionProvider;        
        private readonly string appVersion;
        /// <summary>
        /// Cache for DefaultConfiguration; it stays null while no configuration resolves.
        /// </summary>
        private GA4Configuration defaultConfiguration = null;
        private bool disposed;

        public AnalyticsClient(IAnalytics analytics,
            ITestConfiguration testConfiguration,
            IInstallConfigurationDataProvider installConfigurationDataProvider,
            NicknamesToGAConfigurationConverter nicknamesToGAConverter,
            AnalyticStreamToNicknamesConverter streamToNicknamesConverter,
            IAppVersionProvider appVersionProvider)
        {
            this.analytics = analytics;
            this.testConfiguration = testConfiguration;
            this.installConfigurationDataLazy = new Lazy<Data.InstallConfigurationData>(
                installConfigurationDataProvider.GetInstallConfigurationData);
            this.nicknamesToGAConverter = nicknamesToGAConverter;
            this.streamToNicknamesConverter = streamToNicknamesConverter;
            this.appVersionProvider = appVersionProvider;
            osInfoLazy = new Lazy<OSInformation>(GetOSInfo);
            // The app version is read once here and reused as the app_version parameter of every
            // event.
            appVersion = appVersionProvider.AppVersion.ToString();
        }

        public GA4Configuration DefaultConfiguration
        {
            get
            {
                // A null result is not cached, so each access retries the conversion until a
                // configuration resolves.
                if (defaultConfiguration == null)
                {
                    // Converts the single primary nickname and keeps the first configuration, or
                    // null when the converter returns none.
                    defaultConfiguration = nicknamesToGAConverter.Convert(new string[] { installConfigurationDataLazy.Value.GA4QuareFenPrimary }).FirstOrDefault();
                    
                }
                return defaultConfiguration;
            }
        }

        private OSInformation OSInfo => osInfoLazy.Value;
        
        public void SendAnalytic(AnalyticEvent analyticEvent)
        {
            // The event is built before the configuration check, so it is created even when
            // nothing is sent.
            var myEvent = CreateEventInternal(analyticEvent.Action, analyticEvent.Params);
                        
            if(DefaultConfiguration != null)
            {
                var request = CreateRequest(DefaultConfiguration, myEvent);
                analytics.TrackRequest(request);
            }
        }

        public void SendAnalytic(AppCenterEvents.MultiStreamAnalyticEvent analyticEvent)
        {
            var myEvent = CreateEventInternal(analyticEvent.Action, analyticEvent.Params);

            // Streams become nicknames and nicknames become GA4 configurations. Each configuration
            // gets its own request carrying the same event, and an empty result sends nothing.
            var nicknames = streamToNicknamesConverter.Convert(analyticEvent.AnalyicStreams);
            var configurations = nicknamesToGAConverter.Convert(nicknames);

            foreach(var configuration in configurations)
            {
                var request = CreateRequest(configuration, myEvent);
                analytics.TrackRequest(request);
            }
        }

        public Event CreateEventInternal(string action, IReadOnlyDictionary<string, object> eventParameters)
        {
            // Copies the caller's parameters into a new dictionary. Add throws ArgumentException
            // if they already contain any of the keys added below, such as "module" or "iid".
            Dictionary<string, object> parameters = eventParameters.ToDictionary(x => x.Key, x => x.Value);
            parameters.Add("module", "Installer");
            parameters.Add("device_id", MsDeviceId.GetDeviceId());
            parameters.Add("application_id", "com.quarefen.windows.appx.appcenter");
            parameters.Add("app_version", appVersion);

            parameters.Add("download_web_site", installConfigurationDataLazy.Value.DownloadWebSite);
            parameters.Add("download_page_path", installConfigurationDataLazy.Value.DownloadPagePath);
            parameters.Add("install_data_auto_generated", installConfigurationDataLazy.Value.IsAutoGenerated);
            parameters.Add("iid", installConfigurationDataLazy.Value.InstallerId);

            // debug_mode is added only when the test configuration holds GA4DebugView and it reads
            // true; a missing or false value leaves it out.
            if (testConfiguration.TryReadValue("GA4DebugView", out bool Value) && Value == true)
            {
                parameters.Add("debug_mode", 1);
            }

            var myEvent = analytics.CreateEvent(action, parameters);

            return myEvent;
        }

        /// <summary>
        /// Pairs a configuration's measurement id and API secret with the account and analytics ids
        /// from the install data, and attaches the OS details as properties.
        /// </summary>
        private EventRequest CreateRequest(GA4Configuration ga4Configuration, Event myEvent) => 
            new EventRequest(ga4Configuration.MeasurementId, ga4Configuration.ApiSecret,
                installConfigurationDataLazy.Value.AccountId, installConfigurationDataLazy.Value.AnalyticsId, myEvent)
            .AddProperty("language", OSInfo.Language)
            .AddProperty("os", OSInfo.Name)
            .AddProperty("os_version", OSInfo.Version)
            .AddProperty("os_system_type", OSInfo.Architecture);

        private OSInformation GetOSInfo()
        {
            // Any platform other than Windows or Linux is reported as "OSX".
            var name = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "Windows" :
                RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "Linux" : "OSX";
            var version = Environment.OSVersion.Version.ToString();
            // X64 and Arm64 count as 64-bit; every other architecture is reported as 32-bit.
            var architecture = RuntimeInformation.OSArchitecture is Architecture.X64 or Architecture.Arm64 ? "64-bit" : "32-bit";
            // A culture name such as "en-US"; the invariant culture yields an empty name.
            var language = System.Globalization.CultureInfo.CurrentCulture.Name;

            return new OSInformation(name, version, architecture, language);
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls shut the analytics service down only once.
            if (!disposed)
            {
                analytics.Shutdown();
                disposed = true;
            }
        }

        private record OSInformation(string Name, string Version, string Architecture, string Language);
    }
}
