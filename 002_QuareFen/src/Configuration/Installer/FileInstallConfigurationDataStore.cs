/*
 * Writes InstallConfigurationData as JSON to a fixed path, retrying while another handle blocks
 * the file. CreateAndStore asks the generator for fresh data, writes it through Store and returns
 * that same object. GenerateAndOverwriteExisting does nothing beyond CreateAndStore, because Store
 * always replaces the whole file.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace QuareFen.Configuration.Installer;

/// <summary>
/// Writes the install configuration JSON file, creating its folder. While the file is held
/// elsewhere the write is retried up to MaxRetriesCount times; after that the IOException is thrown.
/// </summary>
public class FileInstallConfigurationDataStore : IFileInstallConfigurationDataStore
{
    private readonly ILogger logger;
    private readonly IInstallConfigurationDataGenerator installConfigurationDataGenerator;
    private readonly string path;
    private readonly int writeRetryDelayInMilliseconds;
    private readonly int maxRetriesCount;

    public FileInstallConfigurationDataStore(ILogger logger,
        IInstallConfigurationDataGenerator installConfigurationDataGenerator,
        string path,
        int WriteRetryDelayInMilliseconds,
        int MaxRetriesCount)
    {
        this.logger = logger;
        this.installConfigurationDataGenerator = installConfigurationDataGenerator;
        this.path = path;
        this.writeRetryDelayInMilliseconds = WriteRetryDelayInMilliseconds;
        this.maxRetriesCount = MaxRetriesCount;
    }

    public void Store(InstallConfigurationData installConfigurationData)
    {
        // The path must contain a folder part. For a bare file name, GetDirectoryName gives an
        // empty string, which CreateDirectory rejects.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The filter has no Exists check, unlike the reader's. With MaxRetriesCount 2 there are at
        // most three opens, and the third IOException leaves Store.
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                // Create truncates an existing file. FileShare.None makes a concurrent open by the
                // data source fail with an IOException, which sends that reader into its own retry
                // loop.
                using var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                JsonSerializer.Serialize(stream, installConfigurationData, JsonSourceGenerationContext.Default.InstallConfigurationData);
                logger.LogInfo($"{nameof(FileInstallConfigurationDataStore)}: Stored {path}");
                return;
            }
            catch (IOException ex) when (attempt < maxRetriesCount)
            {
                logger.LogDebug($"{nameof(FileInstallConfigurationDataStore)}: {path} is in use, retrying.", ex);
                Thread.Sleep(writeRetryDelayInMilliseconds);
            }
        }
    }

    public InstallConfigurationData CreateAndStore()
    {
        // The returned object is the one just written, so the caller's copy matches the file.
        var installConfigurationData = installConfigurationDataGenerator.Generate();
        Store(installConfigurationData);
        return installConfigurationData;
    }

    public InstallConfigurationData GenerateAndOverwriteExisting()
    {
        return CreateAndStore();
    }
}
