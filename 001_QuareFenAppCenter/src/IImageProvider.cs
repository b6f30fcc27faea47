/*
 * Downloads images and starts or stops a loop; changes arrive through ImageChanged.
 */
using System;
using System.Threading.Tasks;

namespace QuareFen.AppCenter;

public interface IImageProvider
{
    event EventHandler<ImageInfo> ImageChanged;

    Task DownloadImagesAsync();

    void StartImageLoop();

    void StopImageLoop();
}
