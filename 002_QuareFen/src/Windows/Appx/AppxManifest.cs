/*
 * Loads the current package's AppxManifest.xml from its installed folder once, on first read of
 * CurrentPackage, and exposes the resulting parser; Lazy's default thread-safe mode makes
 * concurrent first callers share that single load.
 */
using System;
using System.IO;
using System.Xml;

namespace QuareFen.Windows.Appx
{
    public class AppxManifest
    {
        public static IAppxManifest CurrentPackage => currentPackageInstance.Value;

        private static AppxManifestParser CreateCurrentPackageAppxManifestParser()
        {
            var installedLocation = global::Windows.ApplicationModel.Package.Current.InstalledLocation.Path;
            var manifestXml = new XmlDocument();
            manifestXml.Load(Path.Combine(installedLocation, "AppxManifest.xml"));
            AppxManifestParser parser = new AppxManifestParser(manifestXml, installedLocation);
            return parser;
        }

        private static Lazy<AppxManifestParser> currentPackageInstance = new Lazy<AppxManifestParser>(() => CreateCurrentPackageAppxManifestParser());
    }
}
