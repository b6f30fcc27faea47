using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using QuareFen.Wpf.Utils;

namespace QuareFen.Wpf
{
    /// <summary>
    /// Utility class that abstract the way you should look for dpi aware images in an application
    /// </summary>
    public static class DpiAwareImageTools
    {
        //any new decorations need to also be added to the GetDpiSpecificImageDecoration method
        const string SmallDecoration = "@0.8x"; //96% - 108%
        const string MediumDecoration = "@1x"; //109% - 132%
        const string LargeDecoration = "@1.2x"; //133% - 168%
        const string XLargeDecoration = "@1.6x"; //169% - 216% -?

        private readonly static string[] ImageDecorations = new string[] { SmallDecoration, MediumDecoration, LargeDecoration, XLargeDecoration };

        const string FilePathFormat = "{0}/Images/{2}{1}.{3}";
        /// <summary>
        /// These cursor formats are public and assignable. The entry assembly is searched under
        /// Images/Cursors and the fallback assemblies under Resources/Cursors.
        /// </summary>
        public static string FilePathAppFormatCursorExt = "{0}/Images/Cursors/{2}{1}{3}";
        public static string FilePathFormatCursorExt = "{0}/Resources/Cursors/{2}{1}{3}";
        /// <summary>
        /// No dot is inserted before {3}, because the extension comes from Path.GetExtension and
        /// already carries it, as in ".png".
        /// </summary>
        const string FilePathFormatExt = "{0}/Images/{2}{1}{3}";


        /// <summary>
        /// The URI that is used to retrieve non-shared Images
        /// </summary>
        /// <remarks>
        /// Not to be used in code. For applications that plug into another assembly (AppCenter.Plugin.Transmit, AppCenter.Plugin.Reciever and AppCenter.Plugin.Transmit.xLink)
        /// this property must be overridden at design time in order so the xaml visual designer in VisualStudio to show the same images as at runtime.
        /// Typical use is in App.xaml in the consuming application <code>DpiAwareImageTools.DesignTimeURI = URIPathToImages;</code>
        /// </remarks>
        public static string DesignTimeURI
        {
            get => designTimeURI;
            set
            {
                // Assigning this also rebuilds applicationImagesUriString, which redirects every
                // application image lookup to the named assembly.
                designTimeURI = value;
                applicationImagesUriString = $"pack://application:,,,/{designTimeURI};component";
            }
        }

        const string CommonImagesUriString = "pack://application:,,,/commonDotNet;component";
        const string CommonAssamblyName = "commonDotNet";

        /// <summary>
        /// This keeps an empty assembly segment until DesignTimeURI is assigned.
        /// </summary>
        static string applicationImagesUriString = $"pack://application:,,,/;component";

        /// <summary>
        /// This initial value is not reflected in applicationImagesUriString; only the setter
        /// rebuilds that string.
        /// </summary>
        static string designTimeURI = CommonAssamblyName;

        /// <summary>
        /// A list with all the files from a given assembly that are Resources
        /// </summary>
        static Dictionary<string, List<string>> resourceNamesByAssembly = new Dictionary<string, List<string>>();

        /// <summary>
        /// IThe assembly URIs from which we can get the design time resource information (process)
        /// and the URIs for the runtime resources, by assembly name
        /// </summary>
        static Dictionary<string, string> imageUriStringsByAssembly = new Dictionary<string, string>
        {
            {CommonAssamblyName, CommonImagesUriString }
        };

        /// <summary>
        /// Gets the URI to the computer application's image folder.
        /// </summary>
        internal static string ApplicationUri => applicationImagesUriString;

        /// <summary>
        /// Gets the URI to the common image folder.
        /// </summary>
        internal static string CommonUri => CommonImagesUriString;

        /// <summary>
        /// This replaces the whole fallback map instead of merging into it. A null argument leaves
        /// only the common assembly, and a duplicate key throws from Add. The common assembly is
        /// always present afterwards.
        /// </summary>
        public static void SetAdditionalAssemblies(Dictionary<string, string> assemblies)
        {
            imageUriStringsByAssembly = new Dictionary<string, string>();
            if (assemblies != null)
            {
                foreach (var item in assemblies)
                {
                    imageUriStringsByAssembly.Add(item.Key, item.Value);
                }
            }
            if (!imageUriStringsByAssembly.ContainsKey(CommonAssamblyName))
            {
                imageUriStringsByAssembly.Add(CommonAssamblyName, CommonImagesUriString);
            }
        }

        /// <summary>
        /// No DPI decoration is applied here, in the entry assembly or in the fallbacks. For
        /// example, "logo.png" gives name "logo" and extension ".png", resolved as
        /// ".../Images/logo.png". Returns null if nothing is found.
        /// </summary>
        public static BitmapImage LoadImageWithExtension(string imageName)
        {
            const string imageExtension = "";
            var filename = Path.GetExtension(imageName);
            imageName = Path.GetFileNameWithoutExtension(imageName);
            Uri imageUri = GetImageSourceUri(applicationImagesUriString, FilePathFormatExt, string.Empty, imageName, filename);
            BitmapImage image = null;
            // A load is attempted only when the resource index lists the URI, so a miss costs no
            // exception.
            if (ResourceExists(Assembly.GetEntryAssembly(), applicationImagesUriString, imageUri.ToString()))
            {
                image = LoadImage(imageUri);
            }

            if (image == null)
            {
                IterateAdditionalAssemblies(FilePathFormatExt, imageExtension, imageName, filename, out imageUri, out image);
            }

            return image;
        }

        /// <summary>
        /// This returns a URI without loading it.
        /// </summary>
        public static Uri LoadCursorURI(string imageName)
        {
            var extension = Path.GetExtension(imageName);
            imageName = Path.GetFileNameWithoutExtension(imageName);

            var decoration = GetDpiSpecificImageDecoration();
            Uri imageUri = GetImageSourceUri(applicationImagesUriString, FilePathAppFormatCursorExt, decoration, imageName, extension);
            Uri image = null;
            if (ResourceExists(Assembly.GetEntryAssembly(), applicationImagesUriString, imageUri.ToString()))
            {
                image = imageUri;
            }

            if (image == null)
            {
                // In the fallback an assembly counts as a hit only if the file also loads as a
                // BitmapImage. If none does, the URI built for the last loaded assembly is
                // returned. The result is null only when no listed assembly is loaded.
                IterateAdditionalAssemblies(FilePathFormatCursorExt, decoration, imageName, extension, out image, out _);
            }

            return image;
        }

        /// <summary>
        /// The extension is passed without a dot ("png"). Returns null when neither the application
        /// nor any fallback assembly yields the image.
        /// </summary>
        public static BitmapImage LoadImage(string imageName, string extension = "png")
        {
            var decoration = GetDpiSpecificImageDecoration();
            Uri imageUri = GetImageSourceUri(applicationImagesUriString, FilePathFormat, decoration, imageName, extension);
            BitmapImage image = null;
            if (ResourceExists(Assembly.GetEntryAssembly(), applicationImagesUriString, imageUri.ToString()))
            {
                image = LoadImage(imageUri);
            }
            
            if (image == null)
            {
                IterateAdditionalAssemblies(FilePathFormat, decoration, imageName, extension, out imageUri, out image);
            }

            return image;
        }

        /// <summary>
        /// The raw DPI value is compared, not a percentage: 96 falls in Small (0-108), 120 in
        /// Medium (109-132), 144 in Large (133-168) and 192 in XLarge. The empty decoration is
        /// returned only for a negative value.
        /// </summary>
        internal static string GetDpiSpecificImageDecoration()
        {
            int dpiLevel = UIHelper.GetCurrentDPI();

            string imageDecoration = string.Empty; // = 100%
            if (UIHelper.SmallLowerTreshold <= dpiLevel && dpiLevel <= UIHelper.SmallUpperTreshold)
            {
                imageDecoration = SmallDecoration;
            }
            else if (UIHelper.MediumLowerTreshold <= dpiLevel && dpiLevel <= UIHelper.MediumUpperTreshold)
            {
                imageDecoration = MediumDecoration;
            }
            else if (UIHelper.LargeLowerTreshold <= dpiLevel && dpiLevel <= UIHelper.LargeUpperTreshold)
            {
                imageDecoration = LargeDecoration;
            }
            else if (UIHelper.XLargeLowerTreshold <= dpiLevel && dpiLevel <= UIHelper.XLargeUpperTreshold)
            {
                imageDecoration = XLargeDecoration;
            }

            return imageDecoration;
        }

        /// <summary>
        /// Returns  the correct image based on the dpi settings of the computer
        /// </summary>
        /// <param name="imageName"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static Uri GetImageSourceUri(string imageName, string extension = "png")
        {
            // This probes by attempting a load with no index check, since LoadImage turns a failed
            // load into null. As with cursors, the fallback may return the last URI it built even
            // when no image loaded.
            var decoration = GetDpiSpecificImageDecoration();
            Uri imageUri = GetImageSourceUri(applicationImagesUriString, FilePathFormat, decoration, imageName, extension);
            BitmapImage image = LoadImage(imageUri);

            if (image == null)
            {
                IterateAdditionalAssemblies(FilePathFormat, decoration, imageName, extension, out imageUri, out image);
            }

            return imageUri;
        }

        private static Uri GetImageSourceUri(string assemblyUriString, string format, string imageDecoration, string imageName, string extension)
        {
            string url = string.Format(format, assemblyUriString, imageDecoration, imageName, extension);

            return new Uri(url, UriKind.Absolute);
        }

        /// <summary>
        /// Evaluates if the resource exists in the specified assembly
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="imageUriString"></param>
        /// <param name="resourcePath"></param>
        /// <returns><c>true</c> if the resource exists</returns>
        private static bool ResourceExists(Assembly assembly, string imageUriString, string resourcePath)
        {
            // At design time every resource is reported as present, before the cache is touched.
            if (ApplicationUtils.IsDesignTime())
            {
                // design-time visual studio designer will never check those resources and display them anyway
                return true;
            }

            bool result = false;

            // An assembly without a ".g" resource set throws MissingManifestResourceException,
            // which is reported as absent. Nothing is cached then, so the next call retries.
            try
            {
                string assemblyName = assembly.GetName().Name;

                // The cache is keyed by assembly name only, so the URI prefix used on the first
                // lookup stays baked into that assembly's entries.
                if (!resourceNamesByAssembly.ContainsKey(assemblyName))
                {
                    var res = GetResourcePaths(assembly, imageUriString);
                    resourceNamesByAssembly.Add(assemblyName, res);
                }

                if (resourceNamesByAssembly[assemblyName] == null)
                {
                    // design-time visual help visual studio designer will never check those resources and display them anyway
                    return true;
                }

                // BinarySearch needs the list sorted with this same comparer, which
                // GetResourcePaths guarantees.
                result = resourceNamesByAssembly[assemblyName].BinarySearch(resourcePath, StringComparer.OrdinalIgnoreCase) >= 0;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
            }

            return result;
        }

        /// <summary>
        /// Parse all the resources to get the list of resource names
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="imagesUriString"></param>
        /// <returns>A List of resource names for the corresponding application URI</returns>
        private static List<string> GetResourcePaths(Assembly assembly, string imagesUriString)
        {
            List<string> result = new List<string>();

            var cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // WPF compiles Resource items into "<AssemblyName>.g.resources" and stores keys
            // lowercased, which is why matching ignores case.
            string ResourcesName = assembly.GetName().Name + ".g";
            var resManager = new ResourceManager(ResourcesName, assembly);

            try
            {
                // With tryParents set, a culture without its own set falls back to the neutral
                // resources.
                var resourceSet = resManager.GetResourceSet(cultureInfo, true, true);
                foreach (System.Collections.DictionaryEntry resource in resourceSet)
                {
                    string stream = imagesUriString + "/" + resource.Key?.ToString();
                    result.Add(stream);
                }
            }
            finally
            {
                resManager.ReleaseAllResources();
            }

            // The list is sorted so ResourceExists can binary-search it.
            result.Sort(StringComparer.OrdinalIgnoreCase);

            return result;
        }

        /// <summary>
        /// Creates a <see cref="BitmapImage"/> from the URI path
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns>The loaded <see cref="BitmapImage"/> or <c>null</c></returns>
        private static BitmapImage LoadImage(Uri imagePath)
        {
            try
            {
                // Any load failure, such as a missing resource or undecodable data, yields null
                // instead of throwing.
                return new BitmapImage(imagePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only assemblies already loaded in the AppDomain are searched, and the search stops at
        /// the first image that loads. imageUri keeps the last URI built even on a miss.
        /// </summary>
        private static void IterateAdditionalAssemblies(string format, string imageDecoration, string imageName, string extension, out Uri imageUri, out BitmapImage image)
        {
            image = null;
            imageUri = null;
            foreach (var item in imageUriStringsByAssembly)
            {
                // load the requested image from the resource as a BitmapImage
                var assembly = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == item.Key).FirstOrDefault();
                if (assembly != null)
                {
                    imageUri = GetImageSourceUri(item.Value, format, imageDecoration, imageName, extension);
                    if (ResourceExists(assembly, item.Value, imageUri.ToString()))
                    {
                        image = LoadImage(imageUri);
                    }

                    if (image != null)
                    {
                        break;
                    }
                }
            }
        }
    }
}
