/*
 * Runs the GA4 clients against LoopbackServer, whose handler ReceiveAsync records every posted
 * request as its query string and parsed JSON body. The first test sends events through
 * AnalyticsClient into GA4AnalyticsImpl and checks which measurement ids they reach and what the
 * Measurement Protocol body carries. The second test shows GA4AnalyticsAsyncImpl draining its
 * queue before Shutdown returns. The theory and the last fact follow streams to nicknames to GA4
 * configurations for each environment. Each instance owns a temp folder, for the XML test
 * configurations and the stored client id, and a server; Dispose removes both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Quarefen.GA4Analytics;
using QuareFen.AppCenter;
using QuareFen.AppCenter.Analytics;
using QuareFen.AppCenter.Configuration;
using QuareFen.Configuration;
using QuareFen.Constants;
using QuareFen.Constants.Analytics;
using QuareFen.Data;
using QuareFen.Logging;
using Xunit;
using Streams = QuareFen.AppCenter.Analytics.AppCenterEvents.AnalyticStreams;

namespace QuareFen.Tests;

/// <summary>
/// GA4AnalyticsImpl posts to a loopback HttpListener standing in for the GA4 host.
/// </summary>
public sealed class AnalyticsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder and server.
    /// </summary>
    private readonly string directory = Path.Combine(Path.GetTempPath(), "quarefen-tests-" + Guid.NewGuid());
    private readonly LoopbackServer server;
    /// <summary>
    /// Written from listener callbacks, hence the lock in ReceiveAsync; the tests read it after
    /// sending ends.
    /// </summary>
    private readonly List<(string Query, JsonElement Body)> received = new();
    private readonly string host;

    /// <summary>
    /// AnalyticsId, AccountId and InstallerId show up in the body as client_id, user_id and iid;
    /// the GA4 fields are the nicknames each stream maps to.
    /// </summary>
    private readonly InstallConfigurationData data = new()
    {
        Products = new[] { "mobioffice" },
        OptionalModules = new[] { "documents", "mail" },
        AnalyticsId = "12.34",
        AccountId = "account-1",
        InstallerId = "installer-1",
        GA4QuareFenPrimary = "quarefen",
        GA4QuareFenSecondary = "pdfextra",
        GA4ElranexOfficePrimary = "officesuite",
        GA4ElranexPdfPrimary = "pdfextra",
        GA4ElranexDrivePrimary = "unknown",
    };

    public AnalyticsTests()
    {
        Directory.CreateDirectory(directory);
        server = new LoopbackServer(ReceiveAsync);
        host = server.Host;
    }

    public void Dispose()
    {
        server.Dispose();
        Directory.Delete(directory, true);
    }

    [Fact]
    public void EventsReachGA4AsMeasurementProtocolRequests()
    {
        var activation = new Activation();
        // The folder is where the client id used for requests without one is kept; host takes the
        // place of the GA4 host.
        var ga4 = new GA4AnalyticsImpl(directory, activation, host);
        // Test environment with debug view on: measurement ids end in _TEST and each event gets
        // debug_mode=1.
        var client = new AnalyticsClient(ga4, Configuration("Test", debugView: true), new Provider(data), NicknamesConverter("Test"),
            new AnalyticStreamToNicknamesConverter(new Provider(data)), new AppVersionProvider());

        client.SendAnalytic(AppCenterEvents.InstallerBootstrapperStart.Create(data.Products, data.OptionalModules, AppCenterEvents.LaunchType.AutoInitial, "track-1"));
        client.SendAnalytic(AppCenterEvents.InstallSuccess.Create("track-1", AppCenterEvents.InstallSuccess.ProductType.ElranexOffice));
        // Sent straight to GA4 with no client id and its own measurement id G-X, bypassing
        // AnalyticsClient.
        ga4.TrackRequest(new EventRequest("G-X", "secret", null, null, ga4.CreateEvent("no_client")));
        // Disposing the client is what stops the activation timer checked next.
        client.Dispose();

        // Started is set only if a TimerTick handler was attached when StartTimer ran, so it also
        // shows that the GA4 client subscribed first.
        Assert.True(activation.Started && activation.Stopped);
        // install_success goes to the QuareFen streams (primary and secondary) and the product's.
        Assert.Equal(
            new[] { "QUAREFEN_TEST", "QUAREFEN_TEST", "PDFEXTRA_TEST", "OFFICESUITE_TEST" }.Select(s => $"YOUR_GA4_{s}_MEASUREMENT_ID").Append("G-X"),
            received.Select(r => HttpUtility.ParseQueryString(r.Query)["measurement_id"]));
        // Five requests in send order: the bootstrapper start at 0, install_success at 1 to 3, and
        // the direct request at 4. Both query values come from the QuareFen test configuration.
        Assert.Equal("?measurement_id=YOUR_GA4_QUAREFEN_TEST_MEASUREMENT_ID&api_secret=YOUR_GA4_QUAREFEN_TEST_API_SECRET", received[0].Query);

        var start = received[0].Body;
        Assert.Equal("12.34", start.GetProperty("client_id").GetString());
        Assert.Equal("account-1", start.GetProperty("user_id").GetString());
        // Only the presence of a value for os is checked, not its content.
        Assert.True(start.GetProperty("user_properties").GetProperty("os").TryGetProperty("value", out _));
        var startEvent = start.GetProperty("events").EnumerateArray().Single();
        Assert.Equal("installer_bootstrapper_start", startEvent.GetProperty("name").GetString());
        var parameters = startEvent.GetProperty("params");
        // Besides the event's own four parameters, the list holds what AnalyticsClient adds:
        // tracking_id, module and iid.
        foreach (var (key, value) in new[] { ("products", "mobioffice"), ("optional_modules", "documents,mail"), ("launch_type", "auto_initial"),
            ("boostrapper_type", "embedded"), ("tracking_id", "track-1"), ("module", "Installer"), ("iid", "installer-1") })
        {
            Assert.Equal(value, parameters.GetProperty(key).GetString());
        }
        Assert.Equal(1, parameters.GetProperty("debug_mode").GetInt32());
        // Both are checked only for presence, since their values vary from run to run.
        Assert.True(parameters.TryGetProperty("session_id", out _) && parameters.TryGetProperty("engagement_time_msec", out _));

        Assert.Equal("install_success", received[1].Body.GetProperty("events")[0].GetProperty("name").GetString());
        // A request without a client id uses the one kept in the data folder.
        Assert.Equal(File.ReadAllText(Path.Combine(directory, "ga4_client_id")), received[4].Body.GetProperty("client_id").GetString());
    }

    [Fact]
    public void QueuedEventsAreSentBeforeShutdownReturns()
    {
        // Each request is held 200 ms before it is recorded, so sending is still under way when
        // Shutdown is called.
        using var slowServer = new LoopbackServer(async context =>
        {
            await Task.Delay(200);
            await ReceiveAsync(context);
        });
        var ga4 = new GA4AnalyticsAsyncImpl(directory, new NullLogger(), new Activation(), slowServer.Host);

        foreach (var name in new[] { "first", "second", "third" })
        {
            // TrackRequest only queues here; the server need not have seen anything when the loop
            // ends.
            ga4.TrackRequest(new EventRequest("G-X", "secret", "client", null, ga4.CreateEvent(name)));
        }
        ga4.Shutdown();

        // All three arrived, in queue order, by the time Shutdown returned.
        Assert.Equal(new[] { "first", "second", "third" }, received.Select(r => r.Body.GetProperty("events")[0].GetProperty("name").GetString()));
    }

    /// <summary>
    /// Each case gives the streams as flags, then the measurement ids expected in order. Production
    /// and Experimental give ids without _TEST. ElranexDrive's nickname in the data is unknown, and
    /// in Test that ends in the QuareFen configuration.
    /// </summary>
    [Theory]
    [InlineData("Production", (int)(Streams.QuareFen | Streams.ElranexPdf), "QUAREFEN", "PDFEXTRA")]
    [InlineData("Test", (int)Streams.ElranexOffice, "OFFICESUITE_TEST")]
    [InlineData("Experimental", (int)Streams.ElranexPdf, "PDFEXTRA")]
    [InlineData("Test", (int)Streams.ElranexDrive, "QUAREFEN_TEST")]
    public void StreamsMapToTheGA4ConfigurationsOfTheEnvironment(string environment, int streams, params string[] expected)
    {
        // Nicknames come from the GA4 fields of data; for example, ElranexOffice gives
        // officesuite.
        var nicknames = new AnalyticStreamToNicknamesConverter(new Provider(data)).Convert((Streams)streams);

        // Each nickname resolves to its configuration for the environment written into the
        // TestConfiguration file.
        var configurations = NicknamesConverter(environment).Convert(nicknames);

        Assert.Equal(expected.Select(e => $"YOUR_GA4_{e}_MEASUREMENT_ID"), configurations.Select(c => c.MeasurementId));
    }

    [Fact]
    public void ProductionWithoutAConfigurationGivesNone()
    {
        // A default configuration that has a Test entry only.
        var testOnly = new DefaultAnalyticsConfiguration("TestOnly", new Dictionary<EnvironmentType, GA4Configuration> { [EnvironmentType.Test] = new("G-T", "secret", "test") });

        var converter = new NicknamesToGAConfigurationConverter(new EnvironmentContext(Configuration("Production", false)), new NullLogger(), testOnly);

        // Production has no entry, so the converter returns nothing and does not throw.
        Assert.Empty(converter.Convert(new[] { "unknown" }));
    }

    /// <summary>
    /// Debug view is off, and the AppCenter default configurations are the ones under test.
    /// </summary>
    private NicknamesToGAConfigurationConverter NicknamesConverter(string environment) =>
        new(new EnvironmentContext(Configuration(environment, false)), new NullLogger(), DefaultAnalyticsConfigurations.AppCenter);

    private TestConfiguration Configuration(string environment, bool debugView)
    {
        // The file name comes from both arguments, so equal calls rewrite the same file.
        var path = Path.Combine(directory, $"{environment}-{debugView}.xml");
        File.WriteAllText(path, $"<TestConfiguration><Environment>{environment}</Environment><GA4DebugView>{debugView}</GA4DebugView></TestConfiguration>");
        return new TestConfiguration(new ReloadingXDocumentProvider(new XDocumentLoader(new NullLogger()), path));
    }

    /// <summary>
    /// Clone copies the root element so that it outlives the JsonDocument disposed at the end of
    /// the using block.
    /// </summary>
    private async Task ReceiveAsync(HttpListenerContext context)
    {
        using (var document = await JsonDocument.ParseAsync(context.Request.InputStream))
        {
            lock (received)
            {
                received.Add((context.Request.Url.Query, document.RootElement.Clone()));
            }
        }

        // A 2xx status with no body, so the sender sees success.
        context.Response.StatusCode = 204;
    }

    private sealed class Provider(InstallConfigurationData data) : IInstallConfigurationDataProvider
    {
        public InstallConfigurationData GetInstallConfigurationData() => data;
    }

    private sealed class Activation : IApplicationActivation
    {
        public bool Started { get; private set; }

        public bool Stopped { get; private set; }

        public event EventHandler<bool> TimerTick;

        /// <summary>
        /// Records whether a handler was attached when the timer started, not merely that it
        /// started.
        /// </summary>
        public void StartTimer() => Started = TimerTick != null;

        public void StopTimer() => Stopped = true;
    }
}
