using ZLogger;

namespace QuareFen.Logging
{
    /// <summary>
    /// Log state that QuareFenLoggerAdapter hands to the Microsoft logger: the message text and the
    /// id of the thread that logged it. ZLogger reads the thread id as the entry's context, so the
    /// file shows the logging thread rather than ZLogger's writer thread.
    /// </summary>
    public class ZLoggerAdditionalInfoState : IZLoggerAdditionalInfo
    {
        public ZLoggerAdditionalInfoState(string message, int threadId)
        {
            Message = message;
            ThreadId = threadId;
        }

        public string Message { get; }

        public int ThreadId { get; }

        public (object Context, string MemberName, string FilePath, int LineNumber) GetAdditionalInfo()
        {
            return (ThreadId, null, null, 0);
        }
    }
}
