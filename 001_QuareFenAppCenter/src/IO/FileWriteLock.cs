using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using System;
using System.IO;

namespace QuareFen.AppCenter.IO;

/// <summary>
/// Class that gets a write lock on the specified file. The lock is released when the object is disposed.
/// </summary>
public class FileWriteLock : IFileWriteLock
{
    private FileStream fileStream;
        
    public bool IsLockAcquired { get; private set; } = false;

    public FileWriteLock(ILogger logger, ITelemetry telemetry, string filePath)
    {
        // Failure is not thrown, so callers must check IsLockAcquired.
        try
        {
            // FileShare.Read lets others read but not write while the handle is open. OpenOrCreate
            // creates an empty file if none exists.
            fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
            IsLockAcquired = true;
        }
        catch (Exception ex)
        {
            logger.LogError($"Failed to acquire write lock on file {filePath}", ex);
            telemetry.SendException(ex, false);

            fileStream = null;
        }
    }

    public void Dispose()
    {
        // Repeated calls, or calls after a failed acquire, return here.
        if (fileStream == null)
        {
            return;
        }

        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;
        IsLockAcquired = false;
    }
}
