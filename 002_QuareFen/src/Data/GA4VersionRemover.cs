/*
 * Strips every case-insensitive match of "GA", digits, dot, digits, dot from an identifier and
 * reports whether any was removed.
 */
using System;
using System.Text.RegularExpressions;

namespace QuareFen.Data
{
    public class GA4VersionRemover
    {
        private const string GA4VersionPattern = @"GA\d+\.\d+\.";
        
        /// <summary>
        /// Compiled once and shared by all instances.
        /// </summary>
        private static readonly Regex Ga4VersionRegex = new Regex(GA4VersionPattern, 
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public bool TryRemoveVersionPrefix(string analyticsId, out string result)
        {
            if (string.IsNullOrEmpty(analyticsId))
            {
                result = string.Empty;
                return false;
            }
            else if (Ga4VersionRegex.IsMatch(analyticsId))
            {
                // Removes every match, not just a leading one; "GA1.2.12345.678" becomes
                // "12345.678".
                result = Ga4VersionRegex.Replace(analyticsId, string.Empty);
                return true;
            }
            else
            {
                // The input passes through unchanged, and false means nothing was stripped.
                result = analyticsId;
                return false;
            }
        }
    }
}
