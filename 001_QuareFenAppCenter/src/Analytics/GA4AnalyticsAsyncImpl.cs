using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quarefen.GA4Analytics;
using QuareFen.Core.Contracts;
using System.Net.Http;
using System.Threading.Channels;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// This implementation will process the analytics events in a background thread to not block the UI thread
    /// </summary>
    public class GA4AnalyticsAsyncImpl : IAnalytics
    {
        private static readonly TimeSpan ShutdownTimeout = TimeSpan.FromSeconds(5);

        private readonly QuareFen.Core.Contracts.Interfaces.ILogger _logger;
        private readonly IAnalytics analytics;
        private readonly Task _processingTask;
        private readonly CancellationTokenSource _cts;
        private readonly Channel<EventRequest> channel;
        /// <summary>
        /// Handlers are attached directly to the wrapped implementation's events.
        /// </summary>
        public event EventHandler<(string, string)> LogWriteRelease
        {
            add { analytics.LogWriteRelease += value; }
            remove { analytics.LogWriteRelease -= value; }
        }
        public event EventHandler<(string, string)> LogWriteError
        {
            add { analytics.LogWriteError += value; }
            remove { analytics.LogWriteError -= value; }
        }


        /// <summary>
        /// This instance creates and owns the wrapped GA4AnalyticsImpl. Its log events are routed
        /// to the logger before the sender loop starts.
        /// </summary>
        public GA4AnalyticsAsyncImpl(string appDataFolder, QuareFen.Core.Contracts.Interfaces.ILogger logger, IApplicationActivation applicationActivation, string host = GA4AnalyticsImpl.DefaultHost)
        {
            _logger = logger;            
            analytics = new GA4AnalyticsImpl(appDataFolder, applicationActivation, host);

            analytics.LogWriteRelease += GA4AnalyticsAsyncImpl_LogWriteRelease;
            analytics.LogWriteError += GA4AnalyticsAsyncImpl_LogWriteError;

            channel = Channel.CreateUnbounded<EventRequest>();
            _cts = new CancellationTokenSource();
            _processingTask = StartSending(channel.Reader, _cts.Token);
        }

        /// <summary>
        /// Runs synchronously only until the first await on the empty channel, so the constructor
        /// returns right away. ConfigureAwait(false) keeps the sending loop off the caller's
        /// context. Events are sent one at a time, in queue order, until the writer is completed
        /// and the queue is empty, or the token is cancelled.
        /// </summary>
        private async Task StartSending(ChannelReader<EventRequest> channelReader, CancellationToken cancellationToken)
        {
            while (await channelReader.WaitToReadAsync(cancellationToken).ConfigureAwait(false))
            {
                while (!cancellationToken.IsCancellationRequested && channelReader.TryRead(out var eventRequest))
                {
                    analytics.TrackRequest(eventRequest);
                }
            }
        }

        /// <summary>
        /// The channel is unbounded, so TryWrite never blocks or drops for lack of room. It fails
        /// only after the writer is completed, and its result is ignored.
        /// </summary>
        public void TrackRequest(EventRequest eventRequest) => channel.Writer.TryWrite(eventRequest);

        public Event CreateEvent(string name, Dictionary<string, object> parameters = null) => analytics.CreateEvent(name, parameters);

        public void Shutdown()
        {
            // Events already queued are sent first; an unreachable host holds the exit for
            // ShutdownTimeout at most, then the rest of the queue is dropped.
            channel.Writer.TryComplete();
            if (!_processingTask.Wait(ShutdownTimeout))
            {
                _cts.Cancel();
            }

            // Log forwarding is detached before the inner analytics shuts down.
            analytics.LogWriteRelease -= GA4AnalyticsAsyncImpl_LogWriteRelease;
            analytics.LogWriteError -= GA4AnalyticsAsyncImpl_LogWriteError;
            analytics.Shutdown();
        }

        private void GA4AnalyticsAsyncImpl_LogWriteRelease(object sender, (string, string) e)
        {
            _logger.LogDebug($"[{e.Item1}] {e.Item2}");
        }
        private void GA4AnalyticsAsyncImpl_LogWriteError(object sender, (string, string) e)
        {
            _logger.LogError($"[{e.Item1}] {e.Item2}");
        }
    }
}
