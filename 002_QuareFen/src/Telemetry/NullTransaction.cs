/*
 * Provide do-nothing ITransaction and ISpan implementations. Every Finish, Dispose and SetTag call
 * is ignored and Name is empty. StartChild returns a fresh NullSpan, so callers can start nested
 * spans, tag them and finish them without first checking for a live tracer.
 */
using Sentry;
using System;

namespace QuareFen.Telemetry
{
    internal class NullTransaction : ITransaction
    {
        public string Name => string.Empty;

        public void Dispose()
        {
        }

        public void Finish()
        {
        }

        public void Finish(SpanStatus status)
        {
        }

        public void Finish(Exception exception, SpanStatus status)
        {
        }

        public void Finish(Exception exception)
        {
        }

        public ISpan StartChild(string name)
        {
            return new NullSpan();
        }

        public void SetTag(string key, string value)
        {
        }
    }

    internal class NullSpan : ISpan
    {
        public void Dispose()
        {
        }

        public void Finish()
        {
        }

        public void Finish(SpanStatus status)
        {
        }

        public void Finish(Exception exception, SpanStatus status)
        {
        }

        public void Finish(Exception exception)
        {
        }

        public ISpan StartChild(string name)
        {
            return new NullSpan();
        }

        public void SetTag(string key, string value)
        {
        }
    }
}
