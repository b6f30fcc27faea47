/*
 * Adds ITransaction to SpanProxy and keeps the Sentry tracer, which ScopeProxy unwraps and Name
 * reads.
 */
namespace QuareFen.Telemetry.SentryIO
{
    internal class TransactionProxy : SpanProxy, ITransaction
    {
        public TransactionProxy(global::Sentry.ITransactionTracer transaction) : base(transaction)
        {
            this.Transaction = transaction;
        }

        internal global::Sentry.ITransactionTracer Transaction { get; }

        public string Name => Transaction.Name;
    }
}
