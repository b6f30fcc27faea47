using QuareFen.Wpf.Display;

namespace QuareFen.Wpf
{
    /// <summary>
    /// This class is responsible for loading a non DPI aware image.
    /// DisplaySettings.ScaleFactor property is taken into account to load the scaled version of the image.
    /// No scaling is applied if DisplaySettings.ScaleFactor property has a value of DpiScaleFactor.None.
    /// </summary>
    public class DpiAwareImageLoader : BaseImageLoader
    {
        /// <summary>
        /// The scale factor is recomputed from the current DPI on every call.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage LoadImage(string resourceName)
        {
            return LoadImageInternal(resourceName, DisplaySettings.ScaleFactor);
        }
    }
}
