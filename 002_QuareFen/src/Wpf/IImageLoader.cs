using System.Windows.Media.Imaging;

namespace QuareFen.Wpf
{
    /// <summary>
    /// Loads an image resource by name (see <see cref="BaseImageLoader"/>).
    /// </summary>
    public interface IImageLoader
    {
        BitmapImage LoadImage(string resourceName);
    }
}
