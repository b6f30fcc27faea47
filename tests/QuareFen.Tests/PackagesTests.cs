/*
 * Exercises the package-update pieces: parsing descriptors in the 2017/2 and 2018 schemas,
 * downloading a descriptor over a LoopbackServer, building update URIs from configuration and
 * channel, choosing descriptor dependencies for the running architecture, reading an app manifest
 * out of a bundle, and the external package manager's installed and install checks. Parse feeds a
 * string to AppInstallerParser, Zip builds archives in memory, and Serve answers one request with
 * given bytes. FixedDocument, FixedChannel and InstalledWebView2 stand in for the configuration
 * document, update channel and WebView2 detection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using QuareFen.Configuration;
using QuareFen.Constants;
using QuareFen.Logging;
using QuareFen.Packages;
using QuareFen.PackageUpdater.Service;
using QuareFen.Telemetry;
using QuareFen.Windows;
using Xunit;

namespace QuareFen.Tests;

/// <summary>
/// Descriptors and packages come from a loopback HttpListener; package URIs in the samples point
/// at a closed loopback port.
/// </summary>
public class PackagesTests
{
    private const string Publisher = "CN=QuareFen";
    private const string Base = "http://127.0.0.1:1/office/";

    /// <summary>
    /// Bundle-style descriptor: a MainBundle, one optional Bundle and one optional Package, and
    /// three dependencies that differ only in architecture (x86, x64, neutral).
    /// </summary>
    private const string BundleDescriptor = $"""
        <?xml version="1.0" encoding="utf-8"?>
        <AppInstaller xmlns="http://schemas.microsoft.com/appx/appinstaller/2018" Version="2.0.1.0" Uri="{Base}office.appinstaller">
          <MainBundle Name="QuareFen.ElranexOffice" Publisher="{Publisher}" Version="10.5.0.0" Uri="{Base}office.msixbundle" />
          <OptionalPackages>
            <Bundle Name="QuareFen.ElranexOffice.ElranexDocs" Publisher="{Publisher}" Version="10.5.0.0" Uri="{Base}docs.msixbundle" />
            <Package Name="QuareFen.ElranexOffice.ElranexMail" Publisher="{Publisher}" Version="10.5.1.0" ProcessorArchitecture="x64" Uri="{Base}mail.msix" />
          </OptionalPackages>
          <Dependencies>
            <Package Name="Microsoft.VCLibs.140.00.UWPDesktop" Publisher="CN=Microsoft" ProcessorArchitecture="x86" Version="14.0.30704.0" Uri="{Base}vclibs.x86.appx" />
            <Package Name="Microsoft.VCLibs.140.00.UWPDesktop" Publisher="CN=Microsoft" ProcessorArchitecture="x64" Version="14.0.30704.0" Uri="{Base}vclibs.x64.appx" />
            <Package Name="Microsoft.UI.Xaml.2.8" Publisher="CN=Microsoft" ProcessorArchitecture="neutral" Version="8.2310.30001.0" Uri="{Base}xaml.appx" />
          </Dependencies>
          <UpdateSettings><OnLaunch HoursBetweenUpdateChecks="0" /></UpdateSettings>
        </AppInstaller>
        """;

    /// <summary>
    /// Single-package descriptor in the older namespace: only a MainPackage, with no optional
    /// packages or dependencies and no XML declaration.
    /// </summary>
    private const string PackageDescriptor = $"""
        <AppInstaller xmlns="http://schemas.microsoft.com/appx/appinstaller/2017/2" Version="1.0.0.0" Uri="{Base}pdf.appinstaller">
          <MainPackage Name="QuareFen.ElranexPdf" Publisher="{Publisher}" Version="3.1.0.0" ProcessorArchitecture="x64" Uri="{Base}pdf.msix" />
        </AppInstaller>
        """;

    [Fact]
    public void ParsesBundleAndSinglePackageDescriptors()
    {
        var bundle = Parse(BundleDescriptor);
        Assert.Equal(new Uri(Base + "office.appinstaller"), bundle.Uri);
        Assert.Equal(new Version(2, 0, 1, 0), bundle.Version);
        // A bundle descriptor leaves MainPackage null, and MainBundle is compared as a whole value
        // against a newly built one.
        Assert.Null(bundle.MainPackage);
        Assert.Equal(new MainBundle("QuareFen.ElranexOffice", Publisher, new Uri(Base + "office.msixbundle"), new Version(10, 5, 0, 0)), bundle.MainBundle);
        // Optional Bundle and Package elements both end up in OptionalPackages, in document order,
        // each keeping its own version.
        Assert.Equal(
            new[] { ("QuareFen.ElranexOffice.ElranexDocs", "10.5.0.0"), ("QuareFen.ElranexOffice.ElranexMail", "10.5.1.0") },
            bundle.OptionalPackages.Select(p => (p.Name, p.Version.ToString())));
        Assert.Equal(new[] { "x86", "x64", "neutral" }, bundle.DependencyPackages.Select(d => d.ProcessorArchitecture));
        // Dependency order follows the document, so index 1 is the x64 VC libraries entry.
        Assert.Equal(new Uri(Base + "vclibs.x64.appx"), bundle.DependencyPackages.ElementAt(1).Uri);

        var package = Parse(PackageDescriptor);
        Assert.Null(package.MainBundle);
        Assert.Equal(new MainPackage("QuareFen.ElranexPdf", Publisher, new Uri(Base + "pdf.msix"), new Version(3, 1, 0, 0)), package.MainPackage);
        Assert.Empty(package.OptionalPackages);
        Assert.Empty(package.DependencyPackages);
    }

    [Fact]
    public async Task DownloaderFetchesDescriptorWithItsUserAgent()
    {
        var userAgents = new List<string>();

        // The downloader fetches the loopback URI while the server records the User-Agent header;
        // Assert.Single below also proves exactly one request was made.
        var appInstaller = await Serve(Encoding.UTF8.GetBytes(PackageDescriptor), uri =>
            new AppInstallerDownloader("QuareFen-Installer/1.0").DownloadAsync(uri, CancellationToken.None), userAgents);

        Assert.Equal("QuareFen.ElranexPdf", appInstaller.MainPackage.Name);
        Assert.Equal("QuareFen-Installer/1.0", Assert.Single(userAgents));
    }

    [Theory]
    [InlineData(null, null, null, "https://config.vendor.example/update/com.quarefen.windows.appx.mobioffice/com.quarefen.windows.appx.mobioffice.appinstaller")]
    [InlineData("test", null, "10.5.0.0", "https://storage.googleapis.com/example-bucket-test/update/com.quarefen.windows.appx.mobioffice/10.5.0.0/com.quarefen.windows.appx.mobioffice.appinstaller")]
    [InlineData("Test", EnvironmentType.Experimental, null, "https://storage.googleapis.com/example-bucket-exp/update/com.quarefen.windows.appx.mobioffice/com.quarefen.windows.appx.mobioffice.appinstaller")]
    public void UpdateUriIsLatestOrPinnedOnTheChannelsHost(string environment, EnvironmentType? channel, string version, string expected)
    {
        // An XElement ignores null content, so a null environment leaves an empty
        // TestConfiguration element.
        var document = new XDocument(new XElement("TestConfiguration", environment is null ? null : new XElement("Environment", environment)));
        var provider = new UpdateUriProvider(new TestConfiguration(new FixedDocument(document)), new FixedChannel(channel));

        // A null version asks for the latest descriptor; a version pins the path to that release.
        var uri = provider.GetUpdateUri(AppPublisherApplicationNames.ElranexOffice, version is null ? null : Version.Parse(version));

        Assert.Equal(expected, uri.ToString());
    }

    [Fact]
    public async Task WithoutManifestsEveryDescriptorDependencyOfThisArchitectureGoesToThePackageManager()
    {
        var provider = new PackageDependenciesProvider(new NullLogger(), MsTelemetry.Instance);

        var dependencies = await provider.GetPackageDependencies(Parse(BundleDescriptor), CancellationToken.None);

        // Expects an x64 process: the x86 entry is dropped, while the x64 and neutral entries go
        // to AppInstallerDependencies.
        Assert.Equal(new[] { "vclibs.x64.appx", "xaml.appx" }, dependencies.AppInstallerDependencies.Select(d => d.Uri.Segments.Last()));
        Assert.Empty(dependencies.OtherDependencies);
    }

    [Fact]
    public async Task ManifestOfABundleComesFromThePackageForThisArchitecture()
    {
        // Each inner manifest carries only its architecture, which is enough to tell which inner
        // package was read.
        static byte[] Manifest(string architecture) => Encoding.UTF8.GetBytes($"<Package><Identity ProcessorArchitecture=\"{architecture}\" /></Package>");
        // The bundle archive holds a bundle manifest listing two application packages, plus those
        // two packages, each an archive with its own AppxManifest.xml.
        var bundle = Zip(
            ("AppxMetadata/AppxBundleManifest.xml", Encoding.UTF8.GetBytes(
                "<Bundle><Packages><Package Type=\"application\" Architecture=\"x86\" FileName=\"Office_x86.msix\" />" +
                "<Package Type=\"application\" Architecture=\"x64\" FileName=\"Office_x64.msix\" /></Packages></Bundle>")),
            ("Office_x86.msix", Zip(("AppxManifest.xml", Manifest("x86")))),
            ("Office_x64.msix", Zip(("AppxManifest.xml", Manifest("x64")))));

        using var manifest = await Serve(bundle, uri => new AppxManifestReader(new NullLogger()).GetAppxManifestFromMsix(uri, CancellationToken.None));

        // The x64 inner manifest must be returned, matching an x64 test process.
        Assert.Equal("x64", (string)XDocument.Load(manifest).Root.Element("Identity").Attribute("ProcessorArchitecture"));
    }

    [Fact]
    public async Task ExternalPackageManagerSkipsInstalledDependencyAndReportsFailedInstallAsFalse()
    {
        var logger = new NullLogger();
        var telemetry = MsTelemetry.Instance;
        // Real installer components are wired in, except the WebView2 detector, which always
        // reports version 120.0 as installed.
        var manager = new ExternalPackageInstallationManager(
            new ExternalPackageInstallationDetector(new InstalledWebView2(new Version(120, 0))),
            new ExternalPackageInstaller(new ComInstanceProvider(logger), new WebView2Installer(logger), telemetry, logger),
            telemetry,
            logger);

        // WebView2 counts as installed when the required version is at most 120.0: 110.0 passes
        // and 130.0 fails.
        Assert.True(manager.IsInstalled(ExternalPackageNames.WebView2, new Version(110, 0)));
        Assert.False(manager.IsInstalled(ExternalPackageNames.WebView2, new Version(130, 0)));
        Assert.False(manager.IsInstalled("Microsoft.VCLibs.Desktop.14", new Version(14, 0)));
        // An unknown package name is neither installed nor installable, and the failed install
        // comes back as false instead of an exception.
        Assert.False(await manager.TryInstallPackage("Microsoft.VCLibs.Desktop.14", new Version(14, 0), CancellationToken.None));
    }

    private static AppInstaller Parse(string descriptor) =>
        new AppInstallerParser().Parse(new MemoryStream(Encoding.UTF8.GetBytes(descriptor)));

    private static byte[] Zip(params (string Name, byte[] Data)[] entries)
    {
        // Disposing the archive writes the central directory, so ToArray must run after the using
        // block; leaveOpen keeps the stream usable for that.
        var stream = new MemoryStream();
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
        {
            foreach (var (name, data) in entries)
            {
                // ZipArchive in Create mode allows one open entry stream at a time, so each entry
                // stream is disposed before the next entry is created; entries are stored
                // uncompressed.
                using var entry = archive.CreateEntry(name, CompressionLevel.NoCompression).Open();
                entry.Write(data);
            }
        }

        return stream.ToArray();
    }

    /// <summary>
    /// Answers one request with the body and hands the client its URI.
    /// </summary>
    private static async Task<T> Serve<T>(byte[] body, Func<Uri, Task<T>> client, List<string> userAgents = null)
    {
        // The server lives only while the client call runs and is disposed once it returns; any
        // path under the host is answered with the same body.
        using var server = new LoopbackServer(async context =>
        {
            userAgents?.Add(context.Request.UserAgent);
            await context.Response.OutputStream.WriteAsync(body);
        });

        return await client(new Uri(server.Host + "/file"));
    }

    private sealed class FixedDocument(XDocument document) : IXDocumentProvider
    {
        public XDocument GetDocument() => document;
    }

    private sealed class FixedChannel(EnvironmentType? channel) : IUpdateChannelTypeProvider
    {
        public EnvironmentType? GetUpdateChannelType() => channel;
    }

    private sealed class InstalledWebView2(Version version) : IWebView2InstallationDetector
    {
        public bool IsWebView2Installed(out Version installedVersion)
        {
            installedVersion = version;
            return true;
        }
    }
}
