/*
 * Creates a FileWriteLock for each requested path and hands it the logger and telemetry it was
 * built with, so lock failures get logged and reported.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;

namespace QuareFen.AppCenter.IO;

public class FileWriteLockFactory : IFileWriteLockFactory
{
    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public FileWriteLockFactory(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public IFileWriteLock Create(string filePath)
    {
        return new FileWriteLock(logger, telemetry, filePath);
    }
}
