/*
 * Reports the environment type and build type the application runs under.
 */
namespace QuareFen;

public interface IEnvironmentContext
{
    Constants.EnvironmentType GetEnvironment();

    Constants.Environment.BuildType BuildType { get; }
}
