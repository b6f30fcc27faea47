/*
 * Exercises the services that turn configuration into user-facing data. These are localized
 * resource text, the user flow picked from the product list, installation error details with help
 * links, banner image URIs chosen by build type, and the image downloader over HTTP and file URIs.
 * The nested Provider and Environment fakes fix which product comes first and which build type is
 * seen, and that is all these services read here. The downloader test serves bytes from a
 * LoopbackServer and from a temporary file, and deletes the file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QuareFen.AppCenter;
using QuareFen.AppCenter.Configuration;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.Resources;
using QuareFen.Constants;
using QuareFen.Constants.Environment;
using QuareFen.Data;
using QuareFen.Logging;
using QuareFen.Telemetry;
using Xunit;

namespace QuareFen.Tests;

public class ServicesTests
{
    [Fact]
    public void LocalizationServiceReturnsTheResourceTextAndEveryStringHasOne()
    {
        // A known key returns its resource text, and an unknown key returns null rather than the
        // key itself.
        Assert.Equal("Install", new LocalizationService().Localize("InstallButtonText"));
        Assert.Null(new LocalizationService().Localize("NoSuchKey"));
        // Reflection over every public static string property of AppResources; a null or empty
        // value fails, with the property name as the message.
        var strings = typeof(AppResources).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string));
        Assert.All(strings, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
    }

    [Theory]
    [InlineData(new[] { "mobioffice", "mobipdf" }, UserFlow.ElranexOffice)]
    [InlineData(new[] { "mobipdf", "mobioffice" }, UserFlow.ElranexPDF)]
    [InlineData(new[] { "mobidrive" }, UserFlow.ElranexDrive)]
    public void UserFlowFollowsTheFirstProduct(string[] products, UserFlow expected)
    {
        // Only the first product decides: the same two products in swapped order give different
        // flows.
        Assert.Equal(expected, new UserFlowProvider(new Provider(products)).GetUserFlow());
    }

    [Theory]
    [InlineData(InstallationErrorType.InstallOutOfDiskSpace, "mobipdf", "ERROR_INSTALL_OUT_OF_DISK_SPACE", "There is not enough free disk space to install the apps.")]
    [InlineData(InstallationErrorType.InstallRegistrationFailure, "mobidrive", "ERROR_INSTALL_REGISTRATION_FAILURE", "Windows could not install the apps.")]
    [InlineData(InstallationErrorType.CannotDownloadPackagesDirectly, "mobioffice", "0x80D03002", "The packages could not be downloaded. Check your internet connection and try again.")]
    public void ErrorInfoGivesTheTextAndTheHelpLinkOfTheFlow(InstallationErrorType type, string product, string name, string text)
    {
        // The help link depends on the flow, which comes from the single configured product.
        var info = new InstallationErrorInfoProvider(new LocalizationService(), new UserFlowProvider(new Provider([product]))).GetInstallationErrorInfo(type);

        Assert.Equal((name, text), (info.ErrorName, info.ErrorText));
        // Only the query suffix is checked: the link has to end with the platform and the product
        // that decided the flow.
        Assert.EndsWith("?platform=windows&product=" + product, info.Hyperlink);
        Assert.Equal("https://support.quarefen.example/hc/requests/new", info.NewHelpCenterRequestHyperlink);
        // Unknown has no entry, so the provider returns null instead of an info object.
        Assert.Null(new InstallationErrorInfoProvider(new LocalizationService(), new UserFlowProvider(new Provider([product]))).GetInstallationErrorInfo(InstallationErrorType.Unknown));
    }

    [Theory]
    [InlineData(BuildType.Production, "mobioffice", "https://cfg.quarefen.example/_data/banners/202503/mobioffice_screen")]
    [InlineData(BuildType.Test, "mobipdf", "https://storage.googleapis.com/ms-apps-bucket-test/_data/banners/202503/mobipdf_screen")]
    [InlineData(BuildType.Night, "mobidrive", "https://storage.googleapis.com/ms-apps-bucket-exp/_data/banners/202503/mobidrive_screen")]
    public void BannerUrisFollowBuildTypeAndFirstProduct(BuildType buildType, string product, string prefix)
    {
        // Environment here is the nested fake below, not System.Environment; the trailing
        // mobioffice is ignored because only the first product names the banners.
        var uris = new ImageUrisProvider(new NullLogger(), MsTelemetry.Instance, new Environment(buildType), new Provider([product, "mobioffice"])).GetUris();

        // Four banners are expected per product, numbered 1 to 4 and ending in .png, so the prefix
        // is followed by 1.png, 2.png, 3.png and 4.png.
        Assert.Equal(Enumerable.Range(1, 4).Select(n => $"{prefix}{n}.png"), uris.Select(u => u.AbsoluteUri));
        // An empty product list yields no URIs rather than an error.
        Assert.Empty(new ImageUrisProvider(new NullLogger(), MsTelemetry.Instance, new Environment(buildType), new Provider([])).GetUris());
    }

    [Fact]
    public async Task ImageDownloaderReadsHttpAndFileUrisAndFailsOnMissingOnes()
    {
        using var server = new LoopbackServer(context =>
        {
            // Only /a.png answers 200; every other path gets 404 but still receives the same body,
            // so the downloader has to check the status, not just read bytes.
            context.Response.StatusCode = context.Request.Url!.AbsolutePath == "/a.png" ? 200 : 404;
            return context.Response.OutputStream.WriteAsync(new byte[] { 1, 2, 3 }).AsTask();
        });
        var host = server.Host + "/";
        // The file's bytes differ from the server's, which shows which reader answered each
        // request.
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 4, 5 });
        using var downloader = new ImageDownloader();

        try
        {
            Assert.Equal(new byte[] { 1, 2, 3 }, await downloader.DownloadImageDataAsync(new Uri(host + "a.png"), CancellationToken.None));
            Assert.Equal(new byte[] { 4, 5 }, await downloader.DownloadImageDataAsync(new Uri(file), CancellationToken.None));
            // A 404 surfaces as HttpRequestException and a missing file as FileNotFoundException;
            // neither case returns empty data.
            await Assert.ThrowsAsync<HttpRequestException>(() => downloader.DownloadImageDataAsync(new Uri(host + "b.png"), CancellationToken.None));
            await Assert.ThrowsAsync<FileNotFoundException>(() => downloader.DownloadImageDataAsync(new Uri(file + ".missing"), CancellationToken.None));
        }
        finally
        {
            // Runs even if an assertion above fails, so the temporary file is always removed.
            File.Delete(file);
        }
    }

    /// <summary>
    /// Serves a fixed product list whose order is what the flow and banner tests depend on.
    /// </summary>
    private sealed class Provider(string[] products) : IInstallConfigurationDataProvider
    {
        public InstallConfigurationData GetInstallConfigurationData() => new() { Products = products };
    }

    /// <summary>
    /// Only the build type varies and the environment is always Production, so the banner test
    /// isolates the effect of the build type.
    /// </summary>
    private sealed class Environment(BuildType buildType) : IEnvironmentContext
    {
        public BuildType BuildType => buildType;

        public EnvironmentType GetEnvironment() => EnvironmentType.Production;
    }
}
