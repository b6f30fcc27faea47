/*
 * Installs the WebView2 runtime by downloading the bootstrapper from a fixed link into a uniquely
 * named temp file, running it silently and waiting for it to exit. A missing file or a nonzero
 * exit code throws InvalidOperationException. The temp file is deleted only after a successful
 * run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using QuareFen.Core.Contracts.Interfaces;
using Windows.ApplicationModel;

namespace QuareFen.Packages;

internal class WebView2Installer : IWebView2Installer
{
    private readonly ILogger logger;

    private const string WebView2Url = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";

    public WebView2Installer(ILogger logger)
    {
        this.logger = logger;
    }

    public async Task InstallWebView2()
    {
        string installerPath = await DownloadInstallerAsync();

        if (!File.Exists(installerPath))
        {
            const string error = "Error: Installer was not downloaded correctly.";
            logger.LogError(error);
            throw new InvalidOperationException(error);
        }

        // machineWide true makes the process start through the shell, as set in the method below.
        int exitCode = InstallWebView2(installerPath, machineWide: true);

        if (exitCode == 0)
        {
            logger.LogInfo("WebView2 Runtime installation completed successfully.");
        }
        else
        {
            string error = $"WebView2 Runtime installation failed with exit code {exitCode}.";
            logger.LogError(error);
            throw new InvalidOperationException(error);
        }

        TryCleanupInstaller(installerPath);
    }
    
    private async Task<string> DownloadInstallerAsync()
    {
        // The GUID in N format is 32 hex digits without hyphens, so separate downloads never share
        // a file name.
        string installerPath = Path.Combine(Path.GetTempPath(), $"MicrosoftEdgeWebView2Setup_{Guid.NewGuid():N}.exe");

        logger.LogInfo("Downloading WebView2 Runtime installer...");

        using (var httpClient = new HttpClient())
        using (HttpResponseMessage response = await httpClient.GetAsync(WebView2Url, HttpCompletionOption.ResponseHeadersRead))
        {
            // Throws for a non-success status before the file is created.
            response.EnsureSuccessStatusCode();
            using (FileStream fs = new FileStream(installerPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                await response.Content.CopyToAsync(fs);
            }
        }

        logger.LogInfo($"Installer downloaded to: {installerPath}");
        return installerPath;
    }
    
    private int InstallWebView2(string installerPath, bool machineWide)
    {
        string arguments = "/silent /install";

        var startInfo = new ProcessStartInfo
        {
            FileName = installerPath,
            Arguments = arguments,
            UseShellExecute = machineWide
        };

        logger.LogInfo("Installing WebView2 Runtime.");
        using (Process process = Process.Start(startInfo))
        {
            if (process == null)
            {
                logger.LogError("Error: Failed to start installer process.");
                // Process.Start returning null gives -2, which the caller treats as failure like
                // any nonzero code.
                return -2;
            }

            // Waits with no timeout, so the call lasts as long as the installer runs.
            process.WaitForExit();
            return process.ExitCode;
        }
    }

    private void TryCleanupInstaller(string installerPath)
    {
        try
        {
            if (File.Exists(installerPath))
            {
                File.Delete(installerPath);
                logger.LogInfo($"Cleaned up installer: {installerPath}");
            }
        }
        catch (Exception ex)
        {
            // Cleanup errors are only logged, so a leftover temp file never turns a successful
            // install into a failure.
            logger.LogError($"Warning: Failed to remove temp installer. {ex.Message}");
        }
    }
}
