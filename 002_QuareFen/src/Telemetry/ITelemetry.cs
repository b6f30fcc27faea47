using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace QuareFen.Telemetry
{
    /// <summary>
    /// Crash and error reporting. MsTelemetry.Instance is the one the program hands everywhere.
    /// </summary>
    public interface ITelemetry
    {
        void AddBreadcrumb(string message, string category = null, string type = null, IDictionary<string, string> data = null, SeverityLevel level = SeverityLevel.Info);

        EventId SendException(string message, Exception ex, IDictionary<string, object> data = null, IDictionary<string, string> tags = null, bool sendMultiple = false);

        EventId SendException(Exception ex, bool sendMultiple = false);

        EventId SendComException(COMException ex);

        EventId SendMessage(string message, SeverityLevel severityLevel = SeverityLevel.Info, bool sendMultiple = false);

        EventId SendEvent(string message, IDictionary<string, object> data = null, IDictionary<string, string> tags = null, SeverityLevel severityLevel = SeverityLevel.Info, bool sendMultiple = false);

        /// <summary>
        /// Pushes a scope, lets the action configure it and returns the handle that pops it.
        /// </summary>
        IDisposable WithScope(Action<IScope> configureAction);

        ITransaction StartTransaction(string name, string operation);

        Task FlushAsync();
    }

    public enum SeverityLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
    }

    /// <summary>
    /// Id of a sent event; empty when nothing was sent.
    /// </summary>
    public readonly record struct EventId(string Id)
    {
        public override string ToString() => Id;
    }
}
