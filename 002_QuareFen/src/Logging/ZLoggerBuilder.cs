/*
 * Configures a ZLogger rolling-file logger through chained setters and produces it with Build.
 * Build reads the minimum level and file name at the moment it is called. It splits the file name
 * into folder, base name and extension, and uses them in the path selector. Each call creates a
 * separate logger factory, which the returned MicrosoftLoggerImpl owns.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using ZLogger;
using LogLevel = QuareFen.Core.Contracts.Interfaces.LogLevel;

namespace QuareFen.Logging
{
    /// <summary>
    /// Each setter returns the builder, so that calls can be chained before Build.
    /// </summary>
    public interface IZLoggerBuilder
    {
        IZLoggerBuilder SetMinimumLevel(LogLevel logLevel);

        IZLoggerBuilder SetRollingFileName(string fileName);

        MicrosoftLoggerImpl Build();
    }

    /// <summary>
    /// Builds a ZLogger logger that writes to a daily rolling file. For "Logs\AppCenter.log" the
    /// files are "Logs\AppCenter_2025-03-07_000.log", then _001 and on once a file is full. Each
    /// line reads "[03.07 14:05:09.042] [12] [Information] message".
    /// </summary>
    public class ZLoggerBuilder : IZLoggerBuilder
    {
        private const string CategoryName = "QuareFen";

        /// <summary>
        /// Messages below Info are dropped unless SetMinimumLevel is called.
        /// </summary>
        private LogLevel minimumLevel = LogLevel.Info;
        private string rollingFileName;

        public IZLoggerBuilder SetMinimumLevel(LogLevel logLevel)
        {
            minimumLevel = logLevel;
            return this;
        }

        public IZLoggerBuilder SetRollingFileName(string fileName)
        {
            rollingFileName = fileName;
            return this;
        }

        public MicrosoftLoggerImpl Build()
        {
            // For "AppCenter.log" the folder is an empty string, so Path.Combine puts the files in
            // the current directory.
            var directory = Path.GetDirectoryName(rollingFileName) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(rollingFileName);
            var extension = Path.GetExtension(rollingFileName);

            var loggerFactory = Microsoft.Extensions.Logging.LoggerFactory.Create(logging =>
            {
                logging.SetMinimumLevel(minimumLevel.ToMicrosoftLogLevel());
                logging.AddZLoggerRollingFile(options =>
                {
                    // ZLogger needs the sequence number at the end of the file name.
                    options.FilePathSelector = (timestamp, sequenceNumber) =>
                        Path.Combine(directory, $"{name}_{timestamp.ToLocalTime():yyyy-MM-dd}_{sequenceNumber:000}{extension}");
                    // The three slots are the local time in
                    // LogInterpolatedStringHandlerConstants.DateTimeFormat, the entry's context
                    // and its level. For entries logged with ZLoggerAdditionalInfoState, the
                    // context is the thread id.
                    options.UsePlainTextFormatter(formatter => formatter.SetPrefixFormatter(
                        $"[{0}] [{1}] [{2}] ",
                        (in MessageTemplate template, in LogInfo info) => template.Format(
                            info.Timestamp.Local.ToString(LogInterpolatedStringHandlerConstants.DateTimeFormat),
                            info.Context,
                            info.LogLevel)));
                });
            });

            return new MicrosoftLoggerImpl(loggerFactory, CategoryName);
        }
    }
}
