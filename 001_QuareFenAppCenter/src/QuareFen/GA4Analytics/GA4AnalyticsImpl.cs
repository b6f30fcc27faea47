/*
 * The constructor hooks the activation timer, so each tick adds active time to a shared counter.
 * CreateEvent stamps an event and drains that counter; TrackRequest then serializes the event and
 * posts it synchronously. Shutdown undoes the constructor's hook and disposes the HttpClient, so
 * it must come after the last TrackRequest.
 */
namespace Quarefen.GA4Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json;
    using System.Threading;

    /// <summary>
    /// GA4 Measurement Protocol client: TrackRequest posts one event to
    /// {host}/mp/collect?measurement_id=...&amp;api_secret=... and waits for the answer. Each event
    /// carries the session (this instance's start) and the time the application was active since
    /// the previous event. A request without a client id uses the one kept in appDataFolder.
    /// </summary>
    public class GA4AnalyticsImpl : IAnalytics
    {
        /// <summary>
        /// Used as a prefix for "/mp/collect", so it has no trailing slash.
        /// </summary>
        public const string DefaultHost = "https://www.google-analytics.com";

        private const string LogTag = "GA4";
        private const string ClientIdFileName = "ga4_client_id";

        private readonly IApplicationActivation applicationActivation;
        private readonly string host;
        /// <summary>
        /// Lazy, so the file is read or written only when a request first arrives without its own
        /// client id.
        /// </summary>
        private readonly Lazy<string> clientId;
        private readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Unix seconds at construction; every event from this instance shares it as session_id.
        /// </summary>
        private readonly long sessionId = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        /// <summary>
        /// Started at construction, so the first tick counts the time since construction.
        /// </summary>
        private readonly Stopwatch sinceLastTick = Stopwatch.StartNew();
        /// <summary>
        /// Changed only through Interlocked, so the tick handler and CreateEvent can run on
        /// different threads.
        /// </summary>
        private long engagedMilliseconds;

        public event EventHandler<(string, string)> LogWriteRelease;

        public event EventHandler<(string, string)> LogWriteError;

        public GA4AnalyticsImpl(string appDataFolder, IApplicationActivation applicationActivation, string host = DefaultHost)
        {
            this.applicationActivation = applicationActivation;
            this.host = host;
            clientId = new Lazy<string>(() => LoadOrCreateClientId(appDataFolder));

            // Subscribing before StartTimer keeps the first tick from being missed.
            applicationActivation.TimerTick += OnTimerTick;
            applicationActivation.StartTimer();
        }

        public Event CreateEvent(string name, Dictionary<string, object> parameters = null)
        {
            // A passed-in dictionary is changed in place, and any existing session_id or
            // engagement_time_msec keys are overwritten.
            parameters ??= new Dictionary<string, object>();
            parameters["session_id"] = sessionId;
            // Drains the counter: after active ticks of 1200 and 800 ms, this event gets 2000 and
            // the next one starts again from 0.
            parameters["engagement_time_msec"] = Interlocked.Exchange(ref engagedMilliseconds, 0);
            // Milliseconds times 1000 gives microseconds at millisecond precision: 1234 ms becomes
            // 1234000.
            return new Event(name, parameters, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000);
        }

        /// <summary>
        /// Never throws: the outcome goes to LogWriteRelease or LogWriteError.
        /// </summary>
        public void TrackRequest(EventRequest eventRequest)
        {
            var name = eventRequest.Event.Name;
            try
            {
                // Only the two ids are escaped; host is used as given.
                var uri = $"{host}/mp/collect?measurement_id={Uri.EscapeDataString(eventRequest.MeasurementId)}&api_secret={Uri.EscapeDataString(eventRequest.ApiSecret)}";
                using var request = new HttpRequestMessage(HttpMethod.Post, uri)
                {
                    Content = new StringContent(CreateBody(eventRequest), Encoding.UTF8, "application/json"),
                };
                // The synchronous Send blocks the caller until the response arrives.
                using var response = httpClient.Send(request);
                if (response.IsSuccessStatusCode)
                {
                    LogWriteRelease?.Invoke(this, (LogTag, $"Sent {name} to {eventRequest.MeasurementId}"));
                }
                else
                {
                    // A non-success status does not throw; it is logged with its numeric code and
                    // reason.
                    LogWriteError?.Invoke(this, (LogTag, $"Sending {name} to {eventRequest.MeasurementId} failed: {(int)response.StatusCode} {response.ReasonPhrase}"));
                }
            }
            catch (Exception ex)
            {
                // This also catches serialization and file errors from the client id, and the
                // ObjectDisposedException that a send after Shutdown raises.
                LogWriteError?.Invoke(this, (LogTag, $"Sending {name} to {eventRequest.MeasurementId} failed: {ex.Message}"));
            }
        }

        public void Shutdown()
        {
            applicationActivation.TimerTick -= OnTimerTick;
            applicationActivation.StopTimer();
            httpClient.Dispose();
        }

        private string CreateBody(EventRequest eventRequest)
        {
            var body = new Dictionary<string, object>
            {
                ["client_id"] = string.IsNullOrEmpty(eventRequest.ClientId) ? clientId.Value : eventRequest.ClientId,
                ["timestamp_micros"] = eventRequest.Event.TimestampMicros,
                ["user_properties"] = eventRequest.UserProperties.ToDictionary(p => p.Key, p => new { value = p.Value }),
                ["events"] = new[] { new { name = eventRequest.Event.Name, @params = eventRequest.Event.Parameters } },
            };
            // user_id is left out entirely when it is empty.
            if (!string.IsNullOrEmpty(eventRequest.UserId))
            {
                body["user_id"] = eventRequest.UserId;
            }

            return JsonSerializer.Serialize(body);
        }

        private void OnTimerTick(object sender, bool isApplicationActive)
        {
            // The elapsed time is read and reset on every tick, so inactive intervals are dropped
            // rather than carried over: active 1000 ms then inactive 1000 ms adds only 1000.
            var elapsed = sinceLastTick.ElapsedMilliseconds;
            sinceLastTick.Restart();
            if (isApplicationActive)
            {
                Interlocked.Add(ref engagedMilliseconds, elapsed);
            }
        }

        /// <summary>
        /// A GA client id: a random number and the creation time in Unix seconds.
        /// </summary>
        private static string LoadOrCreateClientId(string appDataFolder)
        {
            var path = Path.Combine(appDataFolder, ClientIdFileName);
            if (File.Exists(path))
            {
                var stored = File.ReadAllText(path).Trim();
                // An empty or whitespace-only file is treated as missing, and a new id replaces
                // it.
                if (stored.Length > 0)
                {
                    return stored;
                }
            }

            // Random.Shared.Next() is non-negative, so the id reads as two dot-separated numbers.
            var created = $"{Random.Shared.Next()}.{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}";
            Directory.CreateDirectory(appDataFolder);
            File.WriteAllText(path, created);
            return created;
        }
    }
}
