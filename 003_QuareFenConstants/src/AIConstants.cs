/*
 * Holds a single constant string, "FreeAICallout", under the name AIFreeFlyoutName.
 */
namespace QuareFen.Constants;

public class AIConstants
{
    public const string AIFreeFlyoutName = "FreeAICallout";
}
