/*
 * Holds the bracket, space and timestamp-format strings, which have the same values as the text
 * layout that Log builds inline.
 */
namespace QuareFen.Logging
{
    internal class LogInterpolatedStringHandlerConstants
    {
        public const string OpeningBracket = "[";

        public const string ClosingBracket = "]";

        public const string Whitespace = " ";

        public const string DateTimeFormat = "MM.dd HH:mm:ss.fff";
    }
}
