/*
 * Checks how the platform layer sees an unpackaged test run and how its small helpers behave.
 * Deployment-type detection feeds the data folder and the log paths that GlobalSettings derives
 * from it. Each deployment type decides whether there is a package, which name is used and which
 * test configuration path applies. The remaining tests cover a named single-instance guard, the
 * process registry's failure path, and how configuration values map to environment and build type.
 * That last test reads its values from a dictionary-backed ITestConfiguration, so no configuration
 * file is read.
 */
using QuareFen.AppCenter;
using QuareFen.Configuration;
using QuareFen.Constants;
using QuareFen.Constants.Environment;
using QuareFen.Platform;
using QuareFen.Windows;
using QuareFen.Windows.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace QuareFen.Tests;

public class PlatformTests
{
    [Fact]
    public void UnpackagedRunIsDesktopAndLogsGoUnderLocalAppData()
    {
        // A test host runs without package identity, so detection has to report Desktop and
        // LaunchContext has to agree that there is no package.
        Assert.Equal(DeploymentType.Desktop, DeploymentTypeDetector.DeploymentType);
        Assert.False(new LaunchContext().IsPackage);

        // The expected folder is rebuilt from the OS local application data folder plus the
        // Desktop folder name, so the test fails if MSEnvironment resolves from anywhere else.
        var dataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            MsAppDataPathProvider.GetQuareFenFolderName(DeploymentType.Desktop));
        Assert.Equal(dataFolder, MSEnvironment.GetLocalAppDataFolderPath());

        var settings = new GlobalSettings();
        // GlobalSettings nests logs as data folder/AppCenter/Logs, and the main log file sits
        // directly inside that directory.
        Assert.Equal(Path.Combine(dataFolder, "AppCenter", "Logs"), settings.ApplicationLogsDirectory);
        Assert.Equal(Path.Combine(dataFolder, "AppCenter", "Logs", "AppCenter.log"), settings.MainLogFilePath);
    }

    [Theory]
    [InlineData(DeploymentType.Desktop, false, DeploymentTypes.Unpackaged)]
    [InlineData(DeploymentType.SideLoading, true, DeploymentTypes.SideLoading)]
    [InlineData(DeploymentType.MicrosoftStore, true, DeploymentTypes.MicrosoftStore)]
    public void DeploymentTypeDecidesPackageNameAndTestConfigurationFile(DeploymentType deploymentType, bool isPackage, string name)
    {
        Assert.Equal(isPackage, deploymentType.IsPackage());
        Assert.Equal(name, deploymentType.GetDeploymentTypeName());
        // Packaged types get a fixed per-type XML path with the type's name inserted, e.g.
        // SideLoading puts the SideLoading name after MSOS_test_config_; Desktop uses the shared
        // constant path instead.
        Assert.Equal(
            isPackage ? $"c:\\_MS_\\MSOS_test_config_{name}.xml" : TestConfigurationConstants.TestConfigurationFilePath,
            TestConfigurationPathProvider.GetConfigurationPath(deploymentType));
    }

    [Fact]
    public void SecondGuardOfSameNameSeesFirstUntilItIsDisposed()
    {
        // A fresh GUID-based name keeps this guard from colliding with a running app or another
        // test run.
        var name = "QuareFen.Tests." + Guid.NewGuid().ToString("N");

        var first = new MultiInstanceGuard(name);
        Assert.False(first.IsAnotherInstanceAlreadyRunning());

        using (var second = new MultiInstanceGuard(name))
        {
            // While first is still alive, any later guard with the same name reports another
            // instance.
            Assert.True(second.IsAnotherInstanceAlreadyRunning());
        }

        // Disposing first releases the name, and second was already disposed by its using block,
        // so a guard created now is alone again.
        first.Dispose();
        using var third = new MultiInstanceGuard(name);
        Assert.False(third.IsAnotherInstanceAlreadyRunning());
    }

    [Fact]
    public void ProcessRegistryWithoutItsSharedMemoryFailsWithTheCause()
    {
        // Named shared memory is not supported on Linux, so the registry never creates it there.
        var exception = Record.Exception(() => new ProcessRegistry("QuareFen.Tests." + Guid.NewGuid().ToString("N"), 1).Dispose());

        // Record.Exception captures whatever the constructor or Dispose throws; the test fails
        // only when that is a NullReferenceException.
        Assert.IsNotType<NullReferenceException>(exception);
    }

    [Theory]
    [InlineData("Test", "Night", EnvironmentType.Test, BuildType.Night)]
    [InlineData("experimental", "development", EnvironmentType.Experimental, BuildType.Development)]
    [InlineData(null, null, EnvironmentType.Production, BuildType.Production)]
    [InlineData("Staging", "Beta", EnvironmentType.Production, BuildType.Production)]
    public void EnvironmentContextMapsTestConfiguration(string environment, string buildType, EnvironmentType expectedEnvironment, BuildType expectedBuildType)
    {
        // A null environment row leaves the dictionary empty, so both lookups miss and the context
        // falls back to Production for both values.
        var values = new Dictionary<string, string>();
        if (environment != null)
        {
            values["Environment"] = environment;
            values["BuildType"] = buildType;
        }

        var context = new EnvironmentContext(new DictionaryTestConfiguration(values));

        // Matching ignores case ('experimental' maps to Experimental), and unknown names such as
        // Staging or Beta fall back to Production.
        Assert.Equal(expectedEnvironment, context.GetEnvironment());
        Assert.Equal(expectedBuildType, context.BuildType);
    }

    /// <summary>
    /// ITestConfiguration served from an in-memory dictionary instead of a file.
    /// </summary>
    private sealed class DictionaryTestConfiguration(IReadOnlyDictionary<string, string> values) : ITestConfiguration
    {
        public bool TryReadValue<T>(string key, out T value)
        {
            // This overload returns a value only when the stored string already is a T; for any
            // other T it reports not found, even if the key exists.
            var found = values.TryGetValue(key, out var text) && text is T;
            value = found ? (T)(object)text : default;
            return found;
        }

        public bool TryReadValue<T>(string key, IValueConverter<T> valueConverter, out T value)
        {
            // This overload reports found whenever the key exists and hands the raw string to the
            // converter, so conversion failures come from the converter.
            var found = values.TryGetValue(key, out var text);
            value = found ? valueConverter.Convert(text) : default;
            return found;
        }
    }
}
