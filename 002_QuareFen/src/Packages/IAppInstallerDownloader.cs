/*
 * Contract for fetching an .appinstaller descriptor from a URI and returning it as an
 * AppInstaller, with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.Packages;

public interface IAppInstallerDownloader
{
    Task<AppInstaller> DownloadAsync(Uri appInstallerUri, CancellationToken cancellationToken);
}
