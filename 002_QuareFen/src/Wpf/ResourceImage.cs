/*
 * Turns a resource name into an absolute pack URI under a fixed resource directory, optionally
 * naming the assembly that holds the resource. CreateImageUri first decorates the file name for a
 * DPI band. It then fills one of two URI templates, depending on whether an assembly name was
 * given.
 */
using System;

namespace QuareFen.Wpf
{
    /// <summary>
    /// This class represents image that is stored in the specified resource directory.
    /// </summary>
    public class ResourceImage
    {
        private readonly string imageResourcePath;

        private const string SmallDecoration = "@0.8x";
        private const string MediumDecoration = "@1x";
        private const string LargeDecoration = "@1.2x";
        private const string XtraLargeDecoration = "@1.6x";

        private const string DpiAwareImageTemplate = "{0}{1}{2}";
        private const string ImageFileExtension = ".png";

        private const string ResourceUriTemplateWithAssemblyName = "pack://application:,,,/{0};component/{1}/{2}";
        private const string ResourceUriTemplateWithoutAssemblyName = "pack://application:,,,/;component/{0}/{1}";

        public ResourceImage(string imageResourcePath)
        {
            this.imageResourcePath = imageResourcePath;
        }

        public Uri CreateImageUri(string resourceName, string assemblyName = null, DpiScaleFactor scaleFactor = DpiScaleFactor.None, string imageExtension = ImageFileExtension)
        {
            resourceName = GetDecoratedFilename(resourceName, scaleFactor, imageExtension);

            string resourceUri = string.Empty;

            if (!string.IsNullOrEmpty(assemblyName))
                resourceUri = string.Format(ResourceUriTemplateWithAssemblyName, assemblyName, imageResourcePath, resourceName);
            else
                resourceUri = string.Format(ResourceUriTemplateWithoutAssemblyName, imageResourcePath, resourceName);

            return new Uri(resourceUri, UriKind.Absolute);
        }

        private string GetDecoratedFilename(string resourceName, DpiScaleFactor scaleFactor, string filenameExtension = ImageFileExtension)
        {
            string fileName = resourceName;

            // For None the name is returned exactly as passed, with no decoration and no extension
            // added.
            if (scaleFactor != DpiScaleFactor.None)
            {
                string decoration = string.Empty;
                if (scaleFactor == DpiScaleFactor.Small)
                    decoration = SmallDecoration;
                else if (scaleFactor == DpiScaleFactor.Medium)
                    decoration = MediumDecoration;
                else if (scaleFactor == DpiScaleFactor.Large)
                    decoration = LargeDecoration;
                else if (scaleFactor == DpiScaleFactor.ExtraLarge)
                    decoration = XtraLargeDecoration;

                resourceName = string.Format(DpiAwareImageTemplate, fileName, decoration, filenameExtension);
            }

            return resourceName;
        }

    }

}
