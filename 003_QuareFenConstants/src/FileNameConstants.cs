/*
 * File names for the install configuration JSON and the gcm.db database.
 */
namespace QuareFen.Constants
{
    public class FileNameConstants
    {
        public const string InstallConfigurationDataFileName = "install-configuration-data.json";
        public const string GcmDbFileName = "gcm.db";
    }
}
