using QuareFen.Windows;
using System;
using System.IO;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// The id of this device: made on first use and kept in the data folder, so every run on the
    /// device reports the same one.
    /// </summary>
    internal static class MsDeviceId
    {
        private const string DeviceIdFileName = "device_id";

        private static readonly Lazy<string> deviceId = new Lazy<string>(LoadOrCreate);

        public static string GetDeviceId() => deviceId.Value;

        private static string LoadOrCreate()
        {
            var folder = MSEnvironment.GetLocalAppDataFolderPath();
            var path = Path.Combine(folder, DeviceIdFileName);
            if (File.Exists(path) && Guid.TryParse(File.ReadAllText(path).Trim(), out var stored))
            {
                return stored.ToString();
            }

            var created = Guid.NewGuid().ToString();
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, created);
            return created;
        }
    }
}
