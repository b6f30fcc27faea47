/*
 * Reads the system DPI through reflection and defines inclusive ranges that sort a DPI value into
 * scale bands. Each upper bound plus one gives the next lower bound, so the ranges cover 0 to
 * int.MaxValue with no gaps.
 */
using System.Reflection;
using System.Windows;

namespace QuareFen.Wpf.Display
{
    /// <summary>
    /// Static class that provides some helper methods and properties to work with DPI testings.
    /// </summary>
    public static class DpiHelper
    {
        private const int Small = 96;
        private const int Medium = 120;
        private const int Large = 144;
        private const int XLarge = 192;

        //any new decorations need to also be added to the GetDpiSpecificImageDecoration method
        public static readonly int SmallLowerTreshold = 0; //96% - 108%
        public static readonly int SmallUpperTreshold = 108; //108%

        public static readonly int MediumLowerTreshold = SmallUpperTreshold + 1; //109% - 132%
        /// <summary>
        /// Evaluates to 120 + 1200 / 100 = 132, so Medium covers 109 to 132 and Large begins at
        /// 133.
        /// </summary>
        public static readonly int MediumUpperTreshold = Medium + (Medium * 10 / 100); //132%

        public static readonly int LargeLowerTreshold = MediumUpperTreshold + 1; //133% - 168%
        public static readonly int LargeUpperTreshold = 168; //168%

        public static readonly int XLargeLowerTreshold = LargeUpperTreshold + 1; //169% - ?;
        public static readonly int XLargeUpperTreshold = int.MaxValue; //169% - ?;

        public static int GetCurrentDPI()
        {
            // SystemParameters.Dpi is non-public, so it is found by a static, non-public
            // reflection lookup and read with a null target.
            PropertyInfo dpiProperty = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);
            int dpi = (int)dpiProperty.GetValue(null, null);

            return dpi;
        }

        public static double GetCurrentDPIScaleFactor()
        {
            return GetCurrentDPI() / 96.0;
        }
    }
}
