using System;

namespace QuareFen.Telemetry
{
    public interface ISpan
    {
        void Finish();

        void Finish(SpanStatus status);

        void Finish(Exception exception, SpanStatus status);

        void Finish(Exception exception);

        void SetTag(string key, string value);

        ISpan StartChild(string name);
    }

    public interface ITransaction : ISpan
    {
        string Name { get; }
    }

    /// <summary>
    /// Members take Sentry's SpanStatus values, so a cast converts one to the other.
    /// </summary>
    public enum SpanStatus
    {
        Ok = (int)global::Sentry.SpanStatus.Ok,
        Cancelled = (int)global::Sentry.SpanStatus.Cancelled,
        InternalError = (int)global::Sentry.SpanStatus.InternalError,
    }
}
