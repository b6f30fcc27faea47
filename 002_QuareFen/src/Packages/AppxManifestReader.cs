/*
 * Fetches a package over HTTP and extracts its AppxManifest.xml into memory. The download is
 * spooled to a temporary file and opened as a zip. If a bundle manifest is present, the chosen
 * inner application package is spooled to a second temporary file and opened as a zip in turn. The
 * manifest is then copied out, because every stream, archive and temporary file is disposed when
 * the method returns.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Packages;

/// <summary>
/// Downloads a package (.msix/.appx) and returns its AppxManifest.xml. For a bundle the manifest
/// comes from the application package for this process's architecture, else a neutral one, else
/// the first. The downloads go to temporary files that are deleted when closed.
/// </summary>
public class AppxManifestReader
{
    private const string AppxManifestEntryName = "AppxManifest.xml";
    private const string BundleManifestEntryName = "AppxMetadata/AppxBundleManifest.xml";

    private readonly ILogger logger;

    public AppxManifestReader(ILogger logger)
    {
        this.logger = logger;
    }

    public async Task<Stream> GetAppxManifestFromMsix(Uri packageUri, CancellationToken cancellationToken)
    {
        using var httpClient = new HttpClient();
        // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed to
        // disk rather than buffered in memory.
        using var response = await httpClient.GetAsync(packageUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        // A plain network stream cannot be seeked. ZipArchive in Read mode would load such a
        // stream fully into memory, so the package goes to a temporary file first.
        using var package = await CopyToTemporaryFileAsync(await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false), cancellationToken).ConfigureAwait(false);
        using var archive = new ZipArchive(package, ZipArchiveMode.Read);

        // The presence of this entry is the only test for a bundle. An ordinary package is read
        // straight from its root.
        var bundleManifest = archive.GetEntry(BundleManifestEntryName);
        if (bundleManifest is null)
        {
            return CopyEntry(archive, AppxManifestEntryName);
        }

        var fileName = GetApplicationPackageFileName(bundleManifest);
        logger.LogDebug($"AppxManifestReader: Reading the manifest of '{fileName}' in bundle '{packageUri}'.");
        // Zip entry streams cannot be seeked, so the inner package is spooled to disk too before
        // it is opened.
        using var innerPackage = await CopyToTemporaryFileAsync(archive.GetEntry(fileName).Open(), cancellationToken).ConfigureAwait(false);
        using var innerArchive = new ZipArchive(innerPackage, ZipArchiveMode.Read);
        return CopyEntry(innerArchive, AppxManifestEntryName);
    }

    private static string GetApplicationPackageFileName(ZipArchiveEntry bundleManifest)
    {
        using var stream = bundleManifest.Open();
        var applicationPackages = XDocument.Load(stream).Descendants()
            .Where(e => e.Name.LocalName == "Package" && (string)e.Attribute("Type") == "application")
            .ToList();
        // ProcessArchitecture gives names such as "X64" or "Arm64". The comparison below ignores
        // case, so they match the manifest's "x64" and "arm64".
        var architecture = RuntimeInformation.ProcessArchitecture.ToString();

        // The order of preference is the exact architecture, then "neutral", then the first
        // application package. First throws if the bundle lists no application package.
        var package = applicationPackages.FirstOrDefault(e => string.Equals((string)e.Attribute("Architecture"), architecture, StringComparison.OrdinalIgnoreCase))
            ?? applicationPackages.FirstOrDefault(e => (string)e.Attribute("Architecture") == "neutral")
            ?? applicationPackages.First();
        return (string)package.Attribute("FileName");
    }

    private static async Task<Stream> CopyToTemporaryFileAsync(Stream source, CancellationToken cancellationToken)
    {
        using (source)
        {
            // DeleteOnClose removes the file when the returned stream is disposed. Nothing else
            // cleans it up.
            var file = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
            try
            {
                await source.CopyToAsync(file, cancellationToken).ConfigureAwait(false);
                // The copy leaves the position at the end, so it is rewound before the zip reads
                // the stream.
                file.Position = 0;
                return file;
            }
            catch
            {
                // On a failed copy the file is disposed, which deletes it. The using block closes
                // the source stream in both cases.
                file.Dispose();
                throw;
            }
        }
    }

    private static Stream CopyEntry(ZipArchive archive, string entryName)
    {
        using var entry = archive.GetEntry(entryName)?.Open()
            ?? throw new InvalidDataException($"The package has no {entryName}.");
        // A memory copy keeps the returned stream readable after the archive it came from is
        // disposed.
        var copy = new MemoryStream();
        entry.CopyTo(copy);
        copy.Position = 0;
        return copy;
    }
}
