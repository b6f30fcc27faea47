/*
 * Holds the assembly name string "ElranexOffice.Collaboration" for the collaboration service.
 */
namespace QuareFen.Constants
{
    public class AssemblyNameConstants
    {
        public const string CollaborationService = "ElranexOffice.Collaboration";
    }
}
