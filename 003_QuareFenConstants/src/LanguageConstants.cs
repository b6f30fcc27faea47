/*
 * Default language code, written with an underscore, "en_US", rather than a hyphen.
 */
namespace QuareFen.Constants
{
    public class LanguageConstants
    {
        public const string DefaultLanguageCode = "en_US";
    }
}
