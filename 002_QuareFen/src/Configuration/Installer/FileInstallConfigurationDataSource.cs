/*
 * Reads the install configuration JSON into InstallConfigurationData through the source-generated
 * serializer context, and reports failure as false instead of throwing. TryRead checks that the
 * file exists, then loops on opening the file. An IOException while the file still exists and
 * retries remain is logged at debug level and followed by a sleep. Any other failure is logged as
 * an error and ends the read.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace QuareFen.Configuration.Installer;

/// <summary>
/// Reads the install configuration JSON file. While another process holds the file, the read is
/// retried up to ReadMaxRetriesCount times, ReadRetryDelayInMilliseconds apart.
/// </summary>
public class FileInstallConfigurationDataSource : IInstallConfigurationDataSource
{
    private readonly ILogger logger;
    private readonly string path;
    private readonly int readRetryDelayInMilliseconds;
    private readonly int readMaxRetriesCount;

    public FileInstallConfigurationDataSource(ILogger logger, string path, int ReadRetryDelayInMilliseconds, int ReadMaxRetriesCount)
    {
        this.logger = logger;
        this.path = path;
        this.readRetryDelayInMilliseconds = ReadRetryDelayInMilliseconds;
        this.readMaxRetriesCount = ReadMaxRetriesCount;
    }

    public bool Exists()
    {
        return File.Exists(path);
    }

    public bool TryRead(out InstallConfigurationData installConfigurationData)
    {
        installConfigurationData = null;
        if (!Exists())
        {
            logger.LogInfo($"{nameof(FileInstallConfigurationDataSource)}: {path} does not exist.");
            return false;
        }

        // The loop has no exit test and ends only by a return. With readMaxRetriesCount 3 the file
        // is opened at most four times, with three sleeps between the opens.
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                // ReadWrite sharing lets the read run beside the write lock the program holds on this file.
                using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                installConfigurationData = JsonSerializer.Deserialize(stream, JsonSourceGenerationContext.Default.InstallConfigurationData);
                // A file that holds the JSON literal null deserializes to null, so the read
                // reports false although nothing was thrown.
                return installConfigurationData != null;
            }
            catch (IOException ex) when (attempt < readMaxRetriesCount && Exists())
            {
                logger.LogDebug($"{nameof(FileInstallConfigurationDataSource)}: {path} is in use, retrying.", ex);
                // If the file is deleted during the wait, the next IOException fails the Exists
                // filter and falls to the general catch, which returns false.
                Thread.Sleep(readRetryDelayInMilliseconds);
            }
            catch (Exception ex)
            {
                logger.LogError($"{nameof(FileInstallConfigurationDataSource)}: Failed to read {path}", ex);
                return false;
            }
        }
    }
}
