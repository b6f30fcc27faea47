/*
 * Lists build flavors; the first three share names with EnvironmentType.
 */
namespace QuareFen.Constants.Environment
{
    public enum BuildType
    {
        Production,
        Test,
        Experimental,
        Night,
        Development,
    }
}
