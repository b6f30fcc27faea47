/*
 * Checks that a string is a six-digit hex color with an optional leading '#'.
 */
using System.Text.RegularExpressions;

namespace QuareFen.Wpf.Utils
{
    public static class HEXValidator
    {
        
        public static bool IsValidHex(string inputHex)
        {
            // "#1a2B3c" and "1A2B3C" match, while "#FFF" and eight-digit values do not.
            const string pattern = @"^#?((?:[0-9a-fA-F]{2}){3})$";

            Match match = Regex.Match(inputHex, pattern);
            return match.Success;
        }
    }
}
