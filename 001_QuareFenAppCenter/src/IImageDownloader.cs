/*
 * Downloads an image's bytes from a URI; the token can cancel it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.AppCenter;

public interface IImageDownloader
{
    Task<byte[]> DownloadImageDataAsync(Uri uri, CancellationToken cancellationToken);
}
