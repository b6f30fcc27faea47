/*
 * Downloads a set of images once and cycles through them on a timer. DownloadImagesAsync starts
 * one download per URI, waits for all, and fills a shared list with a blank entry followed by the
 * successful images sorted by name. StartImageLoop runs a background loop that waits for those
 * downloads and then raises ImageChanged with the next entry every seven seconds. StopImageLoop or
 * Dispose cancels the loop and waits for it to end.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Core.Contracts.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    internal class ImageProvider : IImageProvider, IDisposable
    {
        private const int imageChangeIntervalMs = 7000;

        private readonly ILogger logger;
        private readonly IImageDownloader imageDownloader;
        private readonly IImageUrisProvider imageUrisProvider;
        /// <summary>
        /// Shared between the download path and the rotation; adding and reading entries happen
        /// under a lock on this list.
        /// </summary>
        private List<ImageInfo> imageInfos = new List<ImageInfo>();
        private List<Task<ImageInfo>> downloadTasks;
        private CancellationTokenSource cancellationTokenSource;
        private CancellationTokenSource downloadCancellationTokenSource;
        private Task processingTask;
        private int _currentIndex = 0;

        public ImageProvider(
            ILogger logger,
            IImageDownloader imageDownloader,
            IImageUrisProvider imageUrisProvider)
        {
            this.logger = logger;
            this.imageDownloader = imageDownloader;
            this.imageUrisProvider = imageUrisProvider;
        }

        public event EventHandler<ImageInfo> ImageChanged;

        public async Task DownloadImagesAsync()
        {
            // A non-null task list marks downloads as started, so a second call throws even if the
            // first has finished.
            if (this.downloadTasks != null)
            {
                throw new InvalidOperationException("Image download cannot be started twice.");
            }

            this.downloadTasks = new List<Task<ImageInfo>>();
            this.downloadCancellationTokenSource = new CancellationTokenSource();

            var uris = this.imageUrisProvider.GetUris();

            foreach (var url in uris)
            {
                this.downloadTasks.Add(this.DownloadImageAsync(url, this.downloadCancellationTokenSource.Token));
            }

            await Task.WhenAll(this.downloadTasks);

            lock (this.imageInfos)
            {
                // The blank entry comes first. For example, three URIs with one failure give
                // [blank, a, c], shown in that order and then repeated.
                this.imageInfos.Add(new ImageInfo(string.Empty, string.Empty, null));

                var downloadedImageInfos = this.downloadTasks.Select(t => t.Result).Where(x => x != null)
                    .OrderBy(x => x.Name);

                this.imageInfos.AddRange(downloadedImageInfos);
            }
        }

        private Task<ImageInfo> DownloadImageAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Each download runs on the thread pool and never faults. Cancellation and other
            // errors yield null, and only the non-cancellation errors are logged, so WhenAll above
            // does not throw for a failed image.
            return Task.Run(async () =>
            {
                ImageInfo result = null;

                try
                {
                    var imageData = await this.imageDownloader.DownloadImageDataAsync(uri, cancellationToken);

                    if (imageData != null)
                    {
                        var bitmapImage = CreateBitmapImage(imageData);
                        var name = Path.GetFileName(uri.LocalPath);

                        result = new ImageInfo(name, uri.AbsolutePath, bitmapImage);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Do nothing
                }
                catch (Exception ex)
                {
                    this.logger.LogError(ex);
                }

                return result;
            });
        }

        /// <summary>
        /// Returns the entry at the current index and advances the index modulo the list size;
        /// returns false while the list is empty.
        /// </summary>
        public bool TryGetNextImage(out ImageInfo imageInfo)
        {
            imageInfo = null;

            var result = false;

            try
            {
                if (this.imageInfos.Count > 0)
                {
                    lock (this.imageInfos)
                    {
                        var image = this.imageInfos[this._currentIndex];
                        imageInfo = image;
                        this._currentIndex = (this._currentIndex + 1) % this.imageInfos.Count;
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
            }

            return result;
        }

        private BitmapImage CreateBitmapImage(byte[] imageData)
        {
            BitmapImage bitmapImage = null;

            // Null or empty data gives a null bitmap. OnLoad reads the stream fully during EndInit
            // so the stream can be disposed. Freeze lets a bitmap built on a pool thread be used
            // on the UI thread.
            if (imageData != null && imageData.Length > 0)
            {
                using (var ms = new MemoryStream(imageData))
                {
                    bitmapImage = new BitmapImage();

                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = ms;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
            }

            return bitmapImage;
        }

        public void StartImageLoop()
        {
            // A new loop starts only when none exists or the previous one has ended, each time
            // with a fresh cancellation source.
            if (this.processingTask == null || this.processingTask.IsCompleted)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
                this.processingTask = Task.Run(this.RunImageLoopAsync);
            }
        }

        public void StopImageLoop()
        {
            this.cancellationTokenSource?.Cancel();

            if (this.processingTask != null)
            {
                try
                {
                    this.processingTask.Wait();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This runs on a pool thread, so ImageChanged handlers are called off the UI thread.
        /// Cancelling the token ends the Delay with OperationCanceledException, which is caught to
        /// end the loop quietly.
        /// </summary>
        private async Task RunImageLoopAsync()
        {
            try
            {
                await this.WaitForImageDownloads();

                while (!this.cancellationTokenSource.IsCancellationRequested)
                {
                    if (this.TryGetNextImage(out var nextImageInfo))
                    {
                        this.ImageChanged?.Invoke(this, nextImageInfo);
                    }

                    await Task.Delay(imageChangeIntervalMs, this.cancellationTokenSource.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
            }
        }

        /// <summary>
        /// If DownloadImagesAsync was never called, the task list is null and WhenAll throws. The
        /// error is logged, and the loop proceeds with an empty list, raising no events.
        /// </summary>
        private async Task WaitForImageDownloads()
        {
            try
            {
                await Task.WhenAll(this.downloadTasks);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
            }
        }

        #region IDisposable Support

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.StopImageLoop();
                    this.downloadCancellationTokenSource?.Dispose();
                    this.cancellationTokenSource?.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
