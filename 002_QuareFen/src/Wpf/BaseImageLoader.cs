/*
 * Builds bitmap images for named resources. Subclasses implement LoadImage and pass a scale factor
 * to LoadImageInternal, which hands the configured path, assembly name and extension to
 * ResourceImage to form the pack URI.
 */
using System;
using System.Windows.Media.Imaging;

namespace QuareFen.Wpf
{
    /// <summary>
    /// Base class for all image loaders.
    /// </summary>
    public abstract class BaseImageLoader : IImageLoader
    {
        /// <summary>
        /// Gets or sets the images resource directory path
        /// </summary>
        public string ImagesPath { get; set; }
        public string ResourceAssemblyName { get; set; }
        public string ImagesExtension { get; set; }

        public abstract BitmapImage LoadImage(string resourceName);

        protected BitmapImage LoadImageInternal(string resourceName, DpiScaleFactor scaleFactor)
        {
            // A null or empty extension becomes ".png" and is written back to the property, so
            // later calls see it already set.
            if (string.IsNullOrEmpty(ImagesExtension))
            {
                ImagesExtension = ".png";
            }

            var imageInfo = new ResourceImage(ImagesPath);
            Uri imageUri = imageInfo.CreateImageUri(resourceName, ResourceAssemblyName, scaleFactor, ImagesExtension);

            return new BitmapImage(imageUri);
        }
    }
}
