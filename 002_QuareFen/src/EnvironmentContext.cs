using QuareFen.Configuration;
using QuareFen.Constants;
using QuareFen.Constants.Environment;
using System;

namespace QuareFen
{
    /// <summary>
    /// Reads the environment and the build type from the test configuration keys "Environment"
    /// and "BuildType" (enum names, any case) on every call, so a reloaded file takes effect.
    /// Without them, or with a value that is no member's name, a build is Production.
    /// </summary>
    public class EnvironmentContext : IEnvironmentContext
    {
        private const string EnvironmentKey = "Environment";
        private const string BuildTypeKey = "BuildType";

        private readonly ITestConfiguration testConfiguration;

        public EnvironmentContext(ITestConfiguration testConfiguration)
        {
            this.testConfiguration = testConfiguration;
        }

        public EnvironmentType GetEnvironment()
        {
            return this.ReadEnum(EnvironmentKey, EnvironmentType.Production);
        }

        public BuildType BuildType => this.ReadEnum(BuildTypeKey, BuildType.Production);

        private T ReadEnum<T>(string key, T defaultValue) where T : struct, Enum
        {
            if (this.testConfiguration.TryReadValue<string>(key, out var text)
                && Enum.TryParse<T>(text, true, out var value))
            {
                return value;
            }

            return defaultValue;
        }
    }
}
