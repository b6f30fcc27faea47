/*
 * Downloads an app installer document over HTTP and parses it into an AppInstaller record, sending
 * the configured user agent and allowing ten seconds.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.Packages;

public class AppInstallerDownloader : IAppInstallerDownloader
{
    private readonly string userAgent;

    public AppInstallerDownloader(string userAgent)
    {
        this.userAgent = userAgent;
    }
    
    public async Task<AppInstaller> DownloadAsync(Uri appInstallerUri, CancellationToken cancellationToken)
    {
        // Each call builds its own client and disposes it when the method returns.
        using var httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
        httpClient.Timeout = TimeSpan.FromSeconds(10);

        using var stream = await Task
           .Run(() => httpClient.GetStreamAsync(appInstallerUri), cancellationToken)
           .ConfigureAwait(false);
        // The whole response is buffered in memory, then rewound to position zero, so the parser
        // reads it from the first byte.
        using var memoryStream = new MemoryStream();
        await stream.CopyToAsync(memoryStream).ConfigureAwait(false);
        memoryStream.Seek(0, SeekOrigin.Begin);

        return new AppInstallerParser().Parse(memoryStream);
    }
    
}
