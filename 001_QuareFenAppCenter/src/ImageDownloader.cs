/*
 * Fetches raw image bytes for a URI. File URIs are read from disk; any other scheme is fetched
 * with an HTTP GET through one HttpClient that the instance owns and releases on Dispose.
 */
namespace QuareFen.AppCenter
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    internal class ImageDownloader : IImageDownloader, IDisposable
    {
        private readonly HttpClient httpClient;

        public ImageDownloader()
        {
            this.httpClient = new HttpClient();
        }

        public async Task<byte[]> DownloadImageDataAsync(Uri uri, System.Threading.CancellationToken cancellationToken)
        {
            // The file branch reads synchronously and does not observe the cancellation token.
            if (uri.Scheme == "file")
            {
                var filePath = uri.LocalPath;

                return System.IO.File.ReadAllBytes(filePath);
            }
            else
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, uri.AbsoluteUri);
                using var response = await this.httpClient.SendAsync(request, cancellationToken);

                // A non-success status code throws HttpRequestException instead of returning the
                // body.
                response.EnsureSuccessStatusCode();

                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        #region IDisposable Support

        private bool disposedValue;

        /// <summary>
        /// Disposes the HttpClient only when called from Dispose, and at most once per instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    this.httpClient?.Dispose();
                }

                this.disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
