using System.IO;

namespace QuareFen.Telemetry.SentryIO
{
    /// <summary>
    /// Attachment read from a file that may still be open for writing, such as the log file.
    /// </summary>
    internal class ReadWriteFileAttachment : global::Sentry.IAttachmentContent
    {
        private readonly string filePath;

        public ReadWriteFileAttachment(string filePath)
        {
            this.filePath = filePath;
        }

        public Stream GetStream()
        {
            return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
    }
}
