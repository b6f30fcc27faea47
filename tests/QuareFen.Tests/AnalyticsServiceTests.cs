/*
 * Checks AnalyticsService end to end through the real AnalyticsClient. RecordingAnalytics stands
 * in for GA4 and turns each tracked event into one string: the action followed by key=value pairs.
 * The first test calls every Send method in a fixed order and compares the whole recorded list, so
 * an added, missing or reordered event fails it. The second test shows that with no
 * AppCenterConfiguration set, nothing reaches the recorder. Create is shared: InstallationsTests
 * builds its manager's analytics from it and reads the same string list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarefen.GA4Analytics;
using QuareFen.AppCenter;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Installations;
using QuareFen.Configuration;
using QuareFen.Constants.Analytics;
using QuareFen.Data;
using QuareFen.Logging;
using Xunit;
using LaunchType = QuareFen.AppCenter.Analytics.AppCenterEvents.LaunchType;

namespace QuareFen.Tests;

/// <summary>
/// AnalyticsService through the real AnalyticsClient; a recording IAnalytics stands in for GA4.
/// </summary>
public class AnalyticsServiceTests
{
    [Fact]
    public void EachEventCarriesItsActionAndParameters()
    {
        // AutoInitial is what makes launch_type and the first start_type read auto_initial below.
        var (service, events) = Create(LaunchType.AutoInitial);
        var sources = InstallationsTests.Sources("mobioffice");
        // Sources for mobioffice list ElranexOffice, then ElranexDrive. The office's children
        // start with ElranexDocs and put the PDF Reader fifth, so index 4 is the module that
        // reports as mobipdf.
        var (office, drive) = (sources[0], sources[1]);
        var (docs, pdfReader) = (office.Children[0], office.Children[4]);

        service.SendInstallerBootstrapperStartAnalytic();
        service.SendInstallerBootstrapperSuccessAnalytic();
        service.SendInstallerMainLaunchAnalytic();
        service.SendAnotherInstanceRunningAnalytic();
        // A snapshot of the office with only Docs selected, plus the drive, yields the selection
        // string used below: products mobioffice,mobidrive and optional module documents.
        var (products, modules) = service.GetProductsAndOptionalModules(new[] { new InstallationSourceSnapshot(office, new[] { docs }), drive });
        // The last argument picks start_type: true gives auto_initial, false gives user.
        service.SendInstallerMainStartAnalytic(sources, products, modules, true);
        service.SendInstallerMainStartAnalytic(sources, products, modules, false);
        // Without sources neither start nor success is sent.
        service.SendInstallerMainStartAnalytic(Array.Empty<InstallationSource>(), products, modules, true);
        service.SendInstallerMainSuccessAnalytic(sources, products, modules, 42);
        service.SendInstallerMainErrorAnalytic(42, -2147009287, "failed");
        service.SendInstallerMainSelectionCancelAnalytic();
        // true reports cancel_type=exit_installer and false reports return_to_selection.
        service.SendInstallerMainCancelAnalytic(42, true);
        service.SendInstallerMainCancelAnalytic(42, false);
        service.SendProductInstallSuccessAnalytic(office, 42, "1.2.3.4");
        service.SendProductInstallSuccessAnalytic(drive, 42, "1.2.3.4");
        service.SendModuleInstallSuccessAnalytic(docs, 42, "1.2.3.4");
        service.SendModuleInstallSuccessAnalytic(pdfReader, 42, "1.2.3.4");
        // Once per run, and only for the products themselves; the first product names install_success.
        service.SendInstallSuccessElranexOfficeAnalyticIfNeeded(docs);
        service.SendInstallSuccessElranexOfficeAnalyticIfNeeded(office);
        service.SendInstallSuccessElranexOfficeAnalyticIfNeeded(office);
        service.SendInstallSuccessAnalyticIfNeeded(drive);
        service.SendInstallSuccessAnalyticIfNeeded(office);
        service.SendInstallerAppLaunchAnalytic(docs, false);
        service.SendInstallerAppLaunchAnalytic(drive, true);
        // ElranexOffice has no app of its own to launch.
        service.SendInstallerAppLaunchAnalytic(office, true);

        // launch comes from the configuration data that Create sets up, not from the sources
        // passed in; selection comes from GetProductsAndOptionalModules above.
        var launch = "products=mobioffice optional_modules=documents,mail launch_type=auto_initial boostrapper_type=embedded";
        var selection = "products=mobioffice,mobidrive optional_modules=documents";
        // One entry per sending call above, in call order; the calls expected to send nothing
        // leave no entry.
        Assert.Equal(new[]
        {
            "installer_bootstrapper_start " + launch,
            "installer_bootstrapper_success execution_time_ms=0",
            "installer_main_launch other_instance_running=0 " + launch,
            "installer_main_launch other_instance_running=1 " + launch,
            $"installer_main_start {selection} start_type=auto_initial",
            $"installer_main_start {selection} start_type=user",
            $"installer_main_success execution_time_ms=42 {selection}",
            "installer_main_error execution_time_ms=42 error_code=-2147009287 error_message=failed",
            "installer_main_selection_cancel",
            "installer_main_cancel execution_time_ms=42 cancel_type=exit_installer",
            "installer_main_cancel execution_time_ms=42 cancel_type=return_to_selection",
            "install_success_mobioffice_main execution_time_ms=42 package_version=1.2.3.4",
            "install_success_mobidrive execution_time_ms=42 package_version=1.2.3.4",
            "install_success_mobidocs execution_time_ms=42 package_version=1.2.3.4",
            "install_success_mobipdf execution_time_ms=42 package_version=1.2.3.4",
            "install_success_mobioffice",
            "install_success",
            "installer_app_launch_mobidocs launch_type=user",
            "installer_app_launch_mobidrive launch_type=auto",
        }, events);
    }

    [Fact]
    public void AnEventSentBeforeTheConfigurationIsSetIsLoggedNotThrown()
    {
        // A fresh ConfigurationManager is passed, so Create skips SetConfiguration and the service
        // has no launch type or tracking id.
        var (service, events) = Create(LaunchType.User, configuration: new ConfigurationManager());

        service.SendModuleInstallSuccessAnalytic(InstallationsTests.Sources("mobioffice")[0].Children[0], 42, "1.2.3.4");

        // The failure goes to the NullLogger; that the test gets this far shows the send did not
        // throw.
        Assert.Empty(events);
    }

    /// <summary>
    /// The service as the composition builds it; each event is listed as its action and its own
    /// parameters (those before the ones AnalyticsClient adds), the tracking id checked apart.
    /// </summary>
    internal static (AnalyticsService, List<string>) Create(LaunchType launchType, InstallConfigurationData data = null, ConfigurationManager configuration = null)
    {
        // Used only when the caller passes no data: its products and modules fill the launch
        // parameters, and quarefen is the nickname of the QuareFen stream.
        data ??= new() { Products = new[] { "mobioffice" }, OptionalModules = new[] { "documents", "mail" }, GA4QuareFenPrimary = "quarefen" };
        var provider = new InstallationsTests.DataProvider(data);
        // Only a missing configuration gets one set, with tracking id track-1 and silent off, so a
        // manager the caller left unset stays unset.
        if (configuration == null)
        {
            configuration = new ConfigurationManager();
            configuration.SetConfiguration(new AppCenterConfiguration(launchType, "track-1", false));
        }
        var analytics = new RecordingAnalytics();
        // NoTestConfiguration reads no keys, so the client and the nickname converter see no test
        // overrides.
        var client = new AnalyticsClient(analytics, new NoTestConfiguration(), provider,
            new NicknamesToGAConfigurationConverter(new EnvironmentContext(new NoTestConfiguration()), new NullLogger(), DefaultAnalyticsConfigurations.AppCenter),
            new AnalyticStreamToNicknamesConverter(provider), new AppVersionProvider());
        return (new AnalyticsService(new NullLogger(), client, configuration, provider), analytics.Events);
    }

    private sealed class RecordingAnalytics : IAnalytics
    {
        /// <summary>
        /// Filled by TrackRequest, one string per request, in the order the requests arrive.
        /// </summary>
        public List<string> Events { get; } = new();

        /// <summary>
        /// Subscriptions are dropped, so nothing is ever logged through these events.
        /// </summary>
        public event EventHandler<(string, string)> LogWriteRelease { add { } remove { } }

        public event EventHandler<(string, string)> LogWriteError { add { } remove { } }

        public Event CreateEvent(string name, Dictionary<string, object> parameters = null) => new(name, parameters, 0);

        public void TrackRequest(EventRequest eventRequest)
        {
            // Parameters up to the first module key are the event's own; that key and all after it
            // are what AnalyticsClient appends.
            var parameters = eventRequest.Event.Parameters.TakeWhile(p => p.Key != "module").ToList();
            // Single throws unless exactly one tracking_id is among them, and that one must be
            // track-1.
            Assert.Equal("track-1", parameters.Single(p => p.Key == "tracking_id").Value);
            // tracking_id is dropped and the rest follow the name, e.g. installer_main_cancel
            // execution_time_ms=42 cancel_type=exit_installer.
            Events.Add(string.Join(" ", parameters.Where(p => p.Key != "tracking_id").Select(p => $"{p.Key}={p.Value}").Prepend(eventRequest.Event.Name)));
        }

        public void Shutdown()
        {
        }
    }

    private sealed class NoTestConfiguration : ITestConfiguration
    {
        /// <summary>
        /// Every read fails and leaves value at its default.
        /// </summary>
        public bool TryReadValue<T>(string key, out T value)
        {
            value = default;
            return false;
        }

        /// <summary>
        /// Forwards to the overload above, so it too fails every read.
        /// </summary>
        public bool TryReadValue<T>(string key, IValueConverter<T> valueConverter, out T value) => TryReadValue(key, out value);
    }
}
