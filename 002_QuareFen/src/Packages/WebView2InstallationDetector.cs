/*
 * Detects the WebView2 runtime by reading its version string from the EdgeUpdate client registry
 * key, first under LocalMachine and then under CurrentUser. IsWebView2Installed builds a path for
 * each hive and calls TryGetWebView2VersionFromRegistry in that order, and the first version that
 * parses wins. Registry errors are logged and reported to telemetry, then treated as not found.
 */
using Microsoft.Win32;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using System;
using ILogger = QuareFen.Core.Contracts.Interfaces.ILogger;

namespace QuareFen.Packages
{
    public class WebView2InstallationDetector : IWebView2InstallationDetector
    {
        private const string WebView2RuntimeGuid = "{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

        private readonly ILogger logger;
        private readonly ITelemetry telemetry;

        public WebView2InstallationDetector(ILogger logger, ITelemetry telemetry)
        {
            this.logger = logger;
            this.telemetry = telemetry;
        }

        public bool IsWebView2Installed(out Version installedVersion)
        {
            this.logger.LogInfo("Checking if WebView2 is installed");

            // Stays null whenever the method returns false.
            installedVersion = null;

            // Determine registry paths based on architecture
            string localMachineSubKey = Environment.Is64BitProcess
                ? $"SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{WebView2RuntimeGuid}"
                : $"SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{WebView2RuntimeGuid}";

            // No WOW6432Node here, so the same path serves both process bitnesses.
            string currentUserSubKey = $"SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{WebView2RuntimeGuid}";

            // Check LocalMachine hive first
            if (this.TryGetWebView2VersionFromRegistry(
                    RegistryHive.LocalMachine,
                    localMachineSubKey,
                    out installedVersion))
            {
                this.logger.LogInfo("WebView2 is installed in LM hive");
                return true;
            }

            // Then check CurrentUser hive
            if (this.TryGetWebView2VersionFromRegistry(
                    RegistryHive.CurrentUser,
                    currentUserSubKey,
                    out installedVersion))
            {
                this.logger.LogInfo("WebView2 is installed in CU hive");
                return true;
            }

            this.logger.LogInfo("WebView2 is not installed");

            return false;
        }

        /// <summary>
        /// Returns true only when the key exists and its "pv" value is a string that
        /// Version.TryParse accepts, such as "120.0.2210.91". A missing key, a missing or
        /// non-string value, or an unparsable string gives false with version null.
        /// </summary>
        private bool TryGetWebView2VersionFromRegistry(RegistryHive hive, string subKeyPath, out Version version)
        {
            version = null;
            try
            {
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);

                using RegistryKey subKey = baseKey.OpenSubKey(subKeyPath);
                if (subKey == null)
                {
                    return false;
                }

                object value = subKey.GetValue("pv");
                if (value is string pv && Version.TryParse(pv, out Version parsedVersion))
                {
                    version = parsedVersion;
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
                this.telemetry.SendException(ex, false);
            }

            // Also reached after a caught exception, so a failed read counts as not installed.
            return false;
        }
    }
}
