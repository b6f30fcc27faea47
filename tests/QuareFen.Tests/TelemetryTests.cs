/*
 * Sends real Sentry envelopes from the telemetry wrapper to a LoopbackServer and asserts on their
 * raw text. The constructor starts the server and builds a DSN that points at its port.
 * ReceiveAsync decodes each request body, unzipping it when the gzip header is set, and adds it to
 * the envelopes list. Received searches that list under the same lock, because requests arrive on
 * the listener's threads. Each test sends inside a TelemetryRuntime using block and checks the
 * envelopes only after the block has ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using QuareFen.Logging;
using QuareFen.Telemetry;
using QuareFen.Telemetry.SentryIO;
using Xunit;

namespace QuareFen.Tests
{
    /// <summary>
    /// Sentry sends to a loopback HttpListener standing in for the Sentry host. The telemetry's
    /// state is process-wide, so each test uses its own messages.
    /// </summary>
    public class TelemetryTests : IDisposable
    {
        private readonly LoopbackServer server;
        /// <summary>
        /// Every request body received, in arrival order; it is guarded by locking on the list
        /// itself.
        /// </summary>
        private readonly List<string> envelopes = new List<string>();
        private readonly string dsn;

        public TelemetryTests()
        {
            server = new LoopbackServer(ReceiveAsync);
            // The key and project id follow the DSN format, and the host and port make the SDK
            // post to the loopback server.
            dsn = $"http://testkey@127.0.0.1:{server.Port}/1";
        }

        [Fact]
        public void SendsExceptionAndTransactionThroughMsTelemetry()
        {
            var telemetry = MsTelemetry.Instance;
            // The filter admits every level except Warning, which is why the warning message below
            // must never arrive.
            var parameters = new TelemetryRuntimeParameters("ElranexInstaller", dsn, "Test", level => level != global::Sentry.SentryLevel.Warning, new NullLogger());

            // Assertions run only after this block ends, so they count on everything sent inside
            // it having been delivered by then.
            using (new TelemetryRuntime(parameters))
            {
                // Two identical sends go out once, and the third, with sendMultiple, goes out
                // again, giving the count of 2 checked below.
                telemetry.SendException(Thrown("job exception"));
                telemetry.SendException(Thrown("job exception"));
                telemetry.SendException(Thrown("job exception"), sendMultiple: true);
                telemetry.SendMessage("job warning", SeverityLevel.Warning);
                // The HResult is expected back in the envelope as an eight-digit hex string.
                telemetry.SendComException(new COMException("job com", unchecked((int)0x80073CF9)));

                var transaction = telemetry.StartTransaction("JobTransaction", "job.family");
                // The scope is disposed straight away; the child span still belongs to the
                // transaction and has to appear in its envelope.
                telemetry.WithScope(scope => scope.Transaction = transaction).Dispose();
                transaction.StartChild("job.child").Finish();
                transaction.Finish(SpanStatus.Ok);
            }

            Assert.Equal(2, Received("\"value\":\"job exception\"").Count());
            Assert.Empty(Received("{\"message\":\"job warning\"}"));
            Assert.Contains("\"HResult\":\"0x80073CF9\"", Assert.Single(Received("\"value\":\"job com\"")));
            Assert.Contains("\"op\":\"job.child\"", Assert.Single(Received("\"transaction\":\"JobTransaction\"")));
        }

        [Theory]
        [InlineData(SpanStatus.Ok, "ok")]
        [InlineData(SpanStatus.Cancelled, "cancelled")]
        [InlineData(SpanStatus.InternalError, "internal_error")]
        public void FinishSendsSpanStatus(SpanStatus status, string sentStatus)
        {
            // Each status uses its own transaction name, so the three theory cases never match
            // each other's envelopes.
            var name = "StatusTransaction" + sentStatus;
            using (new TelemetryRuntime(new TelemetryRuntimeParameters("ElranexInstaller", dsn, "Test", _ => true, new NullLogger())))
            {
                // Even when finishing with an exception, the status passed in is the one sent, in
                // snake_case, e.g. InternalError becomes internal_error.
                MsTelemetry.Instance.StartTransaction(name, "status").Finish(new InvalidOperationException(), status);
            }

            Assert.Contains($"\"status\":\"{sentStatus}\"", Assert.Single(Received($"\"transaction\":\"{name}\"")));
        }

        [Fact]
        public void ScopeTransactionSetToNullStillSendsTheScopesException()
        {
            using (new TelemetryRuntime(new TelemetryRuntimeParameters("ElranexInstaller", dsn, "Test", _ => true, new NullLogger())))
            {
                MsTelemetry.Instance.WithScope(scope =>
                {
                    // Clearing the scope's transaction must not stop the exception raised inside
                    // the scope from being sent.
                    scope.Transaction = null;
                    MsTelemetry.Instance.SendException(Thrown("scope exception"));
                }).Dispose();
            }

            Assert.Single(Received("\"value\":\"scope exception\""));
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static Exception Thrown(string message)
        {
            // Throwing and catching gives the exception a stack trace, as a real failure would
            // have.
            try
            {
                throw new InvalidOperationException(message);
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private IEnumerable<string> Received(string text)
        {
            lock (envelopes)
            {
                // ToList copies the matches while the lock is held, so later arrivals cannot
                // change what the caller enumerates.
                return envelopes.Where(e => e.Contains(text)).ToList();
            }
        }

        private async Task ReceiveAsync(HttpListenerContext context)
        {
            var body = context.Request.InputStream;
            // Request bodies may arrive gzipped; reading them raw would leave the text searches
            // without matches.
            if (context.Request.Headers["Content-Encoding"] == "gzip")
            {
                body = new GZipStream(body, CompressionMode.Decompress);
            }

            using (var reader = new StreamReader(body))
            {
                var envelope = await reader.ReadToEndAsync();
                lock (envelopes)
                {
                    envelopes.Add(envelope);
                }
            }

            // A 200 reply tells the SDK that the envelope was accepted.
            context.Response.StatusCode = 200;
        }
    }
}
