/*
 * Routes application telemetry into the static Sentry SDK. Exceptions, messages and events all
 * pass through SendEventInternal, which applies the message, level, extras and tags before
 * capture. Static Init starts SDK setup on a pool thread and registers OnBeforeSend, which drops
 * events rejected by the configured level filter. Unless an event is tagged Send-Multiple, it also
 * drops events whose content hash was already sent. One static semaphore serializes SDK calls
 * across all instances, together with Init and Shutdown, and the filter and sent-hash set likewise
 * outlive any instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.Telemetry.SentryIO
{
    public class SentryIOTelemetry : ITelemetry
    {
        /// <summary>
        /// Non-null once SDK setup has run; InitAsync skips setup while it is set, and Shutdown
        /// disposes and clears it.
        /// </summary>
        private static IDisposable initHandle;
        /// <summary>
        /// Initial count of one, so it acts as a lock; every Wait here blocks the calling thread
        /// synchronously.
        /// </summary>
        private static readonly SemaphoreSlim syncRoot = new SemaphoreSlim(1);
        private readonly TimeSpan flushTimeSpan = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Returns false for levels to drop. InitAsync sets it, and it accepts every level when no
        /// filter is configured.
        /// </summary>
        private static Func<global::Sentry.SentryLevel, bool> sendFilter;
        /// <summary>
        /// Hashes of events already let through by OnBeforeSend; the shown code only ever adds
        /// entries.
        /// </summary>
        private static HashSet<int> sendEventsHash = new HashSet<int>();

        public void AddBreadcrumb(
            string message,
            string category = null,
            string type = null,
            IDictionary<string, string> data = null,
            SeverityLevel level = SeverityLevel.Info)
        {
            // Held so that adding a breadcrumb does not interleave with captures, scope pushes,
            // init or shutdown on other threads.
            syncRoot.Wait();

            try
            {
                global::Sentry.SentrySdk.AddBreadcrumb(message, category, type, data, level.ToBreadcrumbLevel());
            }
            finally
            {
                syncRoot.Release();
            }
        }

        /// <summary>
        /// The level is always Error, whatever the exception. sendMultiple only adds a tag that
        /// OnBeforeSend reads to skip its duplicate check.
        /// </summary>
        public EventId SendException(string message, Exception ex, IDictionary<string, object> data = null, IDictionary<string, string> tags = null, bool sendMultiple = false)
        {
            return SendEventInternal(new global::Sentry.SentryEvent(ex), message, data, tags, SeverityLevel.Error, sendMultiple);
        }

        public EventId SendException(Exception ex, bool sendMultiple = false)
        {
            return SendEventInternal(new global::Sentry.SentryEvent(ex), null, null, null, SeverityLevel.Error, sendMultiple);
        }

        /// <summary>
        /// The HRESULT goes along as a tag, e.g. "0x80073CF9", so COM failures group by error code.
        /// </summary>
        public EventId SendComException(System.Runtime.InteropServices.COMException ex)
        {
            // A null message leaves the event message unset and sendMultiple stays false, so a
            // repeat of the same COM failure with the same message and stack trace is dropped by
            // OnBeforeSend's hash check.
            return SendException(null, ex, null, new Dictionary<string, string> { ["HResult"] = $"0x{ex.HResult:X8}" });
        }

        public EventId SendMessage(string message, SeverityLevel severityLevel = SeverityLevel.Info, bool sendMultiple = false)
        {
            return new EventId(SendEvent(message, null, null, severityLevel, sendMultiple).ToString());
        }

        public EventId SendEvent(
            string message,
            IDictionary<string, object> data = null,
            IDictionary<string, string> tags = null,
            SeverityLevel severityLevel = SeverityLevel.Info,
            bool sendMultiple = false)
        {
            return SendEventInternal(new global::Sentry.SentryEvent(), message, data, tags, severityLevel, sendMultiple);
        }

        private EventId SendEventInternal(
            global::Sentry.SentryEvent evnt,
            string message,
            IDictionary<string, object> data,
            IDictionary<string, string> tags,
            SeverityLevel severityLevel,
            bool sendMultiple = false)
        {
            syncRoot.Wait();

            try
            {
                // A null message leaves whatever message the event already carries.
                if (message != null)
                    evnt.Message = message;

                // Setting the level gives OnBeforeSend a value to pass to sendFilter; events that
                // reach it with no level skip that filter.
                evnt.Level = severityLevel.ToSentryLevel();

                if (data != null)
                    global::Sentry.HasExtraExtensions.SetExtras(evnt, data);

                if (tags != null)
                    global::Sentry.HasTagsExtensions.SetTags(evnt, tags);

                // OnBeforeSend compares this value to "true", ignoring case, to bypass
                // de-duplication.
                if (sendMultiple)
                    evnt.SetTag("Send-Multiple", "true");

                var sentryId = global::Sentry.SentrySdk.CaptureEvent(evnt);
                return new EventId(sentryId.ToString());
            }
            finally
            {
                syncRoot.Release();
            }
        }

        /// <summary>
        /// Only the push runs under the semaphore. configureAction runs outside it, inside
        /// ConfigureScope, against a ScopeProxy over the live Sentry scope. Disposing the returned
        /// handle pops the pushed scope.
        /// </summary>
        public IDisposable WithScope(Action<IScope> configureAction)
        {
            IDisposable scopeHandle = null;

            syncRoot.Wait();

            try
            {
                scopeHandle = global::Sentry.SentrySdk.PushScope();
            }
            finally
            {
                syncRoot.Release();
            }

            // Avoid executing the configure action with the disabled Hub.
            // Sentry SDK will clone both value and reference types like SentryEvent/Scope, which might be timely.
            // And there won't be any scope anyway.
            if (scopeHandle != global::Sentry.Extensibility.DisabledHub.Instance)
            {
                global::Sentry.SentrySdk.ConfigureScope(sentryScope =>
                {
                    ScopeProxy scope = new ScopeProxy(sentryScope);
                    configureAction.Invoke(scope);
                });
            }

            return scopeHandle;
        }

        /// <summary>
        /// The tracer is wrapped in a TransactionProxy so that ScopeProxy can unwrap it again when
        /// it is assigned to a scope's Transaction.
        /// </summary>
        public ITransaction StartTransaction(string name, string operation)
        {
            syncRoot.Wait();

            try
            {
                var sentryTransaction = global::Sentry.SentrySdk.StartTransaction(name, operation);
                return new TransactionProxy(sentryTransaction);
            }
            finally
            {
                syncRoot.Release();
            }
        }

        public Task FlushAsync()
        {
            // The semaphore covers only starting the flush. The returned task, bounded by the
            // three-second flushTimeSpan, completes after the semaphore has been released.
            syncRoot.Wait();
            try
            {
                return global::Sentry.SentrySdk.FlushAsync(flushTimeSpan);
            }
            finally
            {
                syncRoot.Release();
            }
        }

        /// <summary>
        /// InitAsync takes the semaphore synchronously before its first await. By the time Init
        /// returns, the lock is held, and every later send, scope push or Shutdown waits until
        /// setup finishes. The Wait can itself block the caller while another call holds the lock.
        /// </summary>
        public static void Init(Options options)
        {
            // Init should not block the caller for long, thus starting it as a task.
            InitAsync(options);
        }

        private static async Task InitAsync(Options options)
        {
            syncRoot.Wait();

            try
            {
                // A second Init after the first completes finds the handle set and leaves the SDK
                // as configured; only Shutdown resets it.
                if (initHandle == null)
                {
                    await Task.Run(() =>
                    {
                        global::Sentry.SentryOptions sentryIOOptions = new global::Sentry.SentryOptions();
                        sentryIOOptions.Dsn = options.Host;
                        sentryIOOptions.Environment = options.Environment;
                        sentryIOOptions.SampleRate = options.SampleRate; // a heuristic event sample rate, between 0 and 1
                        sentryIOOptions.SendDefaultPii = options.SendPersonalInformation;
                        sentryIOOptions.TracesSampleRate = options.TracesSampleRate;
                        // Stored statically because OnBeforeSend is a static callback; a null
                        // filter becomes accept-all.
                        sendFilter = options.SendFilter ?? (level => true);
                        sentryIOOptions.SetBeforeSend(OnBeforeSend);

                        // Each default tag is added only for a non-empty value, so unset options
                        // create no blank tags.
                        if (!string.IsNullOrEmpty(options.ApplicationName))
                            sentryIOOptions.DefaultTags.Add("Application-Name", options.ApplicationName);
                        if (!string.IsNullOrEmpty(options.Platform))
                            sentryIOOptions.DefaultTags.Add("platform", options.Platform);
                        if (!string.IsNullOrEmpty(options.OSPlatform))
                            sentryIOOptions.DefaultTags.Add("OS_platform", options.OSPlatform);
                        if (!string.IsNullOrEmpty(options.ProcessPlatform))
                            sentryIOOptions.DefaultTags.Add("process_platform", options.ProcessPlatform);

                        // Supplying a logger switches SDK debug output on at the most verbose
                        // level and routes it through SentryDiagnosticLogger.
                        if (options.DiagnosticLogger != null)
                        {
                            sentryIOOptions.Debug = true;
                            sentryIOOptions.DiagnosticLevel = global::Sentry.SentryLevel.Debug;
                            sentryIOOptions.DiagnosticLogger = new SentryDiagnosticLogger(options.DiagnosticLogger);
                        }

                        initHandle = global::Sentry.SentrySdk.Init(sentryIOOptions);
                    }).ConfigureAwait(false);
                }
            }
            finally
            {
                syncRoot.Release();
            }
        }

        /// <summary>
        /// Feeds the UTF-16 bytes of the event message, then of the exception message and exception
        /// stack trace, into ComputeHashStream and returns its Hash. Without an exception, it
        /// hashes the stack trace of the thread running this method instead. As a result, the same
        /// message sent from different call paths can yield different hashes.
        /// </summary>
        private static int ComputeEventHash(global::Sentry.SentryEvent sentryEvent)
        {
            using (var h = new ComputeHashStream())
            {
                byte[] message = null;

                if (sentryEvent.Message?.Message != null)
                {
                    message = System.Text.Encoding.Unicode.GetBytes(sentryEvent.Message.Message);
                    h.Write(message, 0, message.Length);
                }

                if (sentryEvent.Exception != null)
                {
                    if (sentryEvent.Exception.Message != null)
                    {
                        message = System.Text.Encoding.Unicode.GetBytes(sentryEvent.Exception.Message);
                        h.Write(message, 0, message.Length);
                    }

                    if (sentryEvent.Exception.StackTrace != null)
                    {
                        message = System.Text.Encoding.Unicode.GetBytes(sentryEvent.Exception.StackTrace);
                        h.Write(message, 0, message.Length);
                    }
                }
                else
                {
                    message = System.Text.Encoding.Unicode.GetBytes(Environment.StackTrace);
                    h.Write(message, 0, message.Length);
                }

                return h.Hash;
            }
        }


        /// <summary>
        /// Returning null makes the SDK discard the event. For example, with a filter that returns
        /// false for Info, an Info event is dropped at once. A Warning event goes on to
        /// de-duplication: its hash is recorded on first send, and any later event with the same
        /// hash is dropped unless its Send-Multiple tag is "true".
        /// </summary>
        private static global::Sentry.SentryEvent OnBeforeSend(global::Sentry.SentryEvent sentryEvent)
        {
            if(sentryEvent.Level.HasValue && sendFilter(sentryEvent.Level.Value) == false)
            {
                sentryEvent = null;
            } 
            else if(!sentryEvent.Tags.ContainsKey("Send-Multiple") || !sentryEvent.Tags["Send-Multiple"].Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                int hash = ComputeEventHash(sentryEvent);
                if(sendEventsHash.Contains(hash))
                {
                    sentryEvent = null;
                } 
                else
                {
                    sendEventsHash.Add(hash);
                }
            }

            return sentryEvent;
        }

        /// <summary>
        /// Disposing the handle shuts the SDK down, and clearing it lets a later Init configure
        /// again. The sent-hash set and sendFilter are left unchanged.
        /// </summary>
        public static void Shutdown()
        {
            syncRoot.Wait();
            try
            {
                if (initHandle != null)
                {
                    initHandle.Dispose();
                    initHandle = null;
                }
            }
            finally
            {
                syncRoot.Release();
            }
        }
    }
}
