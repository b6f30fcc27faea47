/*
 * Checks that the machine meets the bootstrapper's launch prerequisites. When the current Windows
 * version is unsupported, the Windows check logs and sends a telemetry message. It then shows a
 * blocking error box naming the minimum version. The .NET Framework check reads the v4 release
 * value from the registry and logs it with a readable version name.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Extensions.Exceptions;
    using QuareFen.Telemetry;
    using QuareFen.Windows;
    using Microsoft.Win32;
    using System;
    using System.Windows;

    internal class BootstrapperPrerequisiteChecker
    {
        private readonly ILogger logger;
        private readonly ITelemetry telemetry;

        public BootstrapperPrerequisiteChecker(
            ILogger logger,
            ITelemetry telemetry)
        {
            this.logger = logger;
            this.telemetry = telemetry;
        }

        /// <summary>
        /// Returns false only when the current Windows version is unsupported, and only after the
        /// user dismisses the message box.
        /// </summary>
        public bool CheckWindowsVersionSupported()
        {
            var success = true;

            if (!WindowsVersion.IsCurrentWindowsVersionSupported())
            {
                var message = $"Unsupported Windows version";

                this.logger.LogError($"{nameof(Bootstrapper)}:" + message);
                this.telemetry.SendMessage(message, SeverityLevel.Error, false);

                MessageBox.Show(
                    "The current Windows version is not supported by the application. You need to update your " +
                    "Windows version to run this application.\n" +
                    "Min Windows version required " + WindowsVersion.MinSupportedVersion.ToString(),
                    "An Error Has Occurred",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                success = false;
            }

            return success;
        }

        /// <summary>
        /// The result stays true whether or not the release key is found; the lookup only feeds the
        /// log.
        /// </summary>
        public bool CheckNetFrameworkVersionSupported()
        {
            var success = true;

            if (this.TryFindInstalledNetFrameworkVersion(out var releaseKey))
            {
                this.logger.LogInfo($"{nameof(Bootstrapper)}:" + $".NET Framework Registry Release Key Value: {releaseKey}");
                this.logger.LogInfo($"{nameof(Bootstrapper)}:" + ".NET Framework " + this.ConvertReleaseKeyToVersion(releaseKey) + " is installed");
            }
            else
            {
                this.logger.LogError($"{nameof(Bootstrapper)}:" + "Unable to read .NET Framework Release key from Registry");
            }

            return success;
        }

        /// <summary>
        /// Arms are tested top to bottom, so the first lower bound the key reaches wins. For
        /// example, 461814 fails 528040 and matches 461808, giving 4.7.2, while any key below
        /// 378389 falls through to the last arm.
        /// </summary>
        private string ConvertReleaseKeyToVersion(int releaseKey)
        {
            #region release key to version

            // https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed#net_b

            return releaseKey switch
            {
                >= 528040 => "4.8 or later",
                >= 461808 => "4.7.2",
                >= 461308 => "4.7.1",
                >= 460798 => "4.7",
                >= 394802 => "4.6.2",
                >= 394254 => "4.6.1",
                >= 393295 => "4.6",
                >= 379893 => "4.5.2",
                >= 378675 => "4.5.1",
                >= 378389 => "4.5",
                _ => "No 4.5 or later version detected"
            };

            #endregion
        }

        /// <summary>
        /// Returns true with the Release value when the NDP v4 Full key exists and holds it. A
        /// missing key or value returns false with version 0. Any exception, including a value that
        /// is not an int, is logged and also returns false.
        /// </summary>
        private bool TryFindInstalledNetFrameworkVersion(out int version)
        {
            version = 0;

            try
            {
                using var ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\");

                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    version = (int)ndpKey.GetValue("Release");
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError($"{nameof(Bootstrapper)}:" + ex.RecursiveMessageDump());
            }

            return false;
        }
    }
}
