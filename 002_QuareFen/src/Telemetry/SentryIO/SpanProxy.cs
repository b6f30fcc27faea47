/*
 * Forwards every ISpan call to a wrapped Sentry span. SpanStatus values are cast by number, so
 * each status here must share its numeric value with the matching Sentry status. StartChild wraps
 * the child in a new SpanProxy, so nested spans stay on this interface.
 */
using System;

namespace QuareFen.Telemetry.SentryIO
{
    internal class SpanProxy : ISpan
    {
        private global::Sentry.ISpan span;

        public SpanProxy(global::Sentry.ISpan span)
        {
            this.span = span;
        }

        public void Finish()
        {
            span.Finish();
        }

        public void Finish(SpanStatus status)
        {
            span.Finish((global::Sentry.SpanStatus)status);
        }

        public void Finish(Exception exception, SpanStatus status)
        {
            span.Finish(exception, (global::Sentry.SpanStatus)status);
        }

        public void Finish(Exception exception)
        {
            span.Finish(exception);
        }

        public void SetTag(string key, string value)
        {
            span.SetTag(key, value);
        }

        public ISpan StartChild(string name)
        {
            return new SpanProxy(span.StartChild(name));
        }
    }
}
