/*
 * Names the per-user folder, ".quarefen", which FilePathConstants places under the user profile.
 */
namespace QuareFen.Constants
{
    public class DirectoryConstants
    {
        public const string QuareFenUserDirectoryName = ".quarefen";
    }
}
