/*
 * Presents a read-only collection of one element type as another without copying it. Count comes
 * straight from the source collection. The factory converts each item only as it is enumerated, so
 * it runs again on every enumeration and later changes to the source show through.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuareFen.Telemetry.SentryIO
{
    internal class ReadOnlyCollectionProxy<TTarget, TAdaptee> : IReadOnlyCollection<TTarget>
    {
        private readonly IReadOnlyCollection<TAdaptee> adaptee;
        private readonly Func<TAdaptee, TTarget> factory;

        public ReadOnlyCollectionProxy(IReadOnlyCollection<TAdaptee> adaptee, Func<TAdaptee, TTarget> targetFactory)
        {
            this.adaptee = adaptee;
            this.factory = targetFactory;
        }

        public int Count => this.adaptee.Count;

        public IEnumerator<TTarget> GetEnumerator()
        {
            foreach (var item in this.adaptee)
            {
                yield return factory.Invoke(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
