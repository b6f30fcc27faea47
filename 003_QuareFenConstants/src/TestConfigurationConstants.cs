/*
 * Fixed absolute path to an XML test configuration file on drive C.
 */
namespace QuareFen.Constants
{
    public class TestConfigurationConstants
    {
        public const string TestConfigurationFilePath = "c:\\_MS_\\MSOS_test_config.xml";
    }
}
