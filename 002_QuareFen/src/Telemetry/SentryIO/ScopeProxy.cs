/*
 * Adapts a live Sentry scope to the IScope interface, reading and writing straight through to it
 * rather than copying. User maps only to the Sentry user's Id. Transaction wraps the Sentry
 * transaction on the way out and unwraps a TransactionProxy on the way in. Breadcrumbs are
 * converted lazily through ReadOnlyCollectionProxy, and every attachment goes through one private
 * helper that picks the attachment type and content type.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QuareFen.Telemetry.SentryIO
{
    internal class ScopeProxy : IScope
    {
        private readonly global::Sentry.Scope scope;

        public ScopeProxy(global::Sentry.Scope scope)
        {
            this.scope = scope;
        }

        public string Environment
        {
            get => scope.Environment;
            set => scope.Environment = value;
        }

        public string Release
        {
            get => scope.Release;
            set => scope.Release = value;
        }

        public string User
        {
            // The getter yields null when the scope has no user; the setter creates the user
            // first, so that only its Id is set.
            get => scope.User?.Id;
            set
            {
                if (scope.User == null)
                    scope.User = new global::Sentry.SentryUser();

                scope.User.Id = value;
            }
        }

        public ITransaction Transaction
        {
            // Each read builds a new TransactionProxy, so two reads do not return the same object.
            get => scope.Transaction == null ? null : new TransactionProxy(scope.Transaction);
            // The scope stores the Sentry transaction that the TransactionProxy wraps, not the
            // proxy itself; null or any other transaction clears it.
            set => scope.Transaction = (value as TransactionProxy)?.Transaction;
        }

        public IReadOnlyDictionary<string, object> Extra => scope.Extra;

        /// <summary>
        /// A new proxy is built on every access, and ToBreadcrumb runs again on each enumeration of
        /// it.
        /// </summary>
        public IReadOnlyCollection<Breadcrumb> Breadcrumbs => new ReadOnlyCollectionProxy<Breadcrumb, global::Sentry.Breadcrumb>(scope.Breadcrumbs, sentryIOBreadCrumb => sentryIOBreadCrumb.ToBreadcrumb());

        public ISpan GetSpan()
        {
            return new SpanProxy(scope.Span);
        }

        public void AddExtra(string key, object value)
        {
            scope.SetExtra(key, value);
        }

        public void AddMiniDump(string fileName)
        {
            AddAttachment(fileName, global::Sentry.AttachmentType.Minidump, "application/octet-stream");
        }

        public void AddAttachment(string fileName)
        {
            AddAttachment(fileName, global::Sentry.AttachmentType.Default, "text/plain");
        }

        public void AddZipFile(string fileName)
        {
            AddAttachment(fileName, global::Sentry.AttachmentType.Default, "application/zip");
        }

        public void SetTag(string key, string tag)
        {
            scope.SetTag(key, tag);
        }

        /// <summary>
        /// The attachment is named with only the file-name part of the path, so "logs/app.zip" is
        /// sent as "app.zip".
        /// </summary>
        private void AddAttachment(string filePath, global::Sentry.AttachmentType type, string contentType) =>
            scope.AddAttachment(new global::Sentry.SentryAttachment(type, new ReadWriteFileAttachment(filePath), Path.GetFileName(filePath), contentType));
    }
}
