/*
 * Gives the UserFlow of this run.
 */
namespace QuareFen.AppCenter;

public interface IUserFlowProvider
{
    UserFlow GetUserFlow();
}
