/*
 * Turns an .appinstaller XML stream into an AppInstaller record. Small helpers find elements by
 * local name only and read the Name, Publisher, Uri and Version attributes. Parse assembles the
 * main package, the main bundle, the optional packages and the dependencies from these helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace QuareFen.Packages;

/// <summary>
/// Reads an .appinstaller file. Elements are matched by local name, so every schema version reads
/// the same. A missing MainPackage or MainBundle is null; missing OptionalPackages (Package and
/// Bundle entries) or Dependencies give empty lists.
/// </summary>
public class AppInstallerParser
{
    public AppInstaller Parse(Stream stream)
    {
        var root = XDocument.Load(stream).Root;
        var mainPackage = Child(root, "MainPackage");
        var mainBundle = Child(root, "MainBundle");

        // The root Uri and Version attributes are required. If one is absent, the string cast
        // gives null and the Uri constructor or Version.Parse throws.
        return new AppInstaller(
            new Uri((string)root.Attribute("Uri")),
            Version.Parse((string)root.Attribute("Version")),
            mainPackage is null ? null : new MainPackage(Name(mainPackage), Publisher(mainPackage), PackageUri(mainPackage), PackageVersion(mainPackage)),
            mainBundle is null ? null : new MainBundle(Name(mainBundle), Publisher(mainBundle), PackageUri(mainBundle), PackageVersion(mainBundle)),
            Section(root, "OptionalPackages")
                .Select(e => new OptionalPackage(Name(e), Publisher(e), PackageUri(e), PackageVersion(e)))
                .ToList(),
            Section(root, "Dependencies")
                .Select(e => new DependencyPackage(Name(e), Publisher(e), (string)e.Attribute("ProcessorArchitecture"), PackageUri(e), PackageVersion(e)))
                .ToList());
    }

    /// <summary>
    /// Only direct children are searched, and only the first element with the name counts. The
    /// namespace is ignored.
    /// </summary>
    private static XElement Child(XElement parent, string localName) =>
        parent.Elements().FirstOrDefault(e => e.Name.LocalName == localName);

    /// <summary>
    /// Every child element of the section is taken, whatever its name. That is how the Package and
    /// Bundle entries both come through.
    /// </summary>
    private static IEnumerable<XElement> Section(XElement root, string localName) =>
        Child(root, localName)?.Elements() ?? Enumerable.Empty<XElement>();

    private static string Name(XElement element) => (string)element.Attribute("Name");

    private static string Publisher(XElement element) => (string)element.Attribute("Publisher");

    private static Uri PackageUri(XElement element) => new Uri((string)element.Attribute("Uri"));

    private static Version PackageVersion(XElement element) => Version.Parse((string)element.Attribute("Version"));
}
