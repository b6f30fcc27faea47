/*
 * Builds the install configuration file path once, at type initialization, as user profile, then
 * .quarefen, then the JSON file name; for example
 * C:\Users\someone\.quarefen\install-configuration-data.json.
 */
using System;
using System.IO;

namespace QuareFen.Constants
{
    public class FilePathConstants
    {
        public static readonly string InstallConfigurationDataFilePath = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile),
            DirectoryConstants.QuareFenUserDirectoryName,
            FileNameConstants.InstallConfigurationDataFileName);
    }
}
