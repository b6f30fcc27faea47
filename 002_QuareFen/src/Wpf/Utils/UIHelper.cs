/*
 * Repeats the DPI reading and band thresholds used to pick image decorations, and adds a helper
 * that attaches a command binding to a user control. The thresholds are inclusive and contiguous:
 * 0–108, 109–132, 133–168, and 169 upward.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuareFen.Wpf.Utils
{
    public static class UIHelper
    {
        private const int Small = 96;
        private const int Medium = 120;
        private const int Large = 144;
        private const int XLarge = 192;

        //any new decorations need to also be added to the GetDpiSpecificImageDecoration method
        public static readonly int SmallLowerTreshold = 0; //96% - 108%
        public static readonly int SmallUpperTreshold = 108; //108%

        public static readonly int MediumLowerTreshold = SmallUpperTreshold + 1; //109% - 132%
        public static readonly int MediumUpperTreshold = Medium + (Medium * 10 / 100); //132%

        public static readonly int LargeLowerTreshold = MediumUpperTreshold + 1; //133% - 168%
        public static readonly int LargeUpperTreshold = 168; //168%

        public static readonly int XLargeLowerTreshold = LargeUpperTreshold + 1; //169% - ?;
        public static readonly int XLargeUpperTreshold = Int32.MaxValue; //169% - ?;

        public static int GetCurrentDPI()
        {
           
            PropertyInfo dpiProperty = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);
            int dpi = (int)dpiProperty.GetValue(null, null);

            return dpi;
        }

        public static double GetCurrentDPIScaleFactor()
        {
            // At the 96 DPI baseline this returns 1.0; 144 DPI gives 1.5.
            return GetCurrentDPI() / 96.0;
        }

        /// <summary>
        /// Both handlers mark the routed event handled, so it stops bubbling. CanExecute is true
        /// only when canExecute returns true, so a null or false result disables the command.
        /// </summary>
        public static void AddHandledCommandBinding(UserControl control, ICommand command, Action<object> execute, Func<bool?> canExecute) =>
            control.CommandBindings.Add(new CommandBinding(command, (s, p) => { execute(p.Parameter); p.Handled = true; }, (s, p) => { p.CanExecute = canExecute() == true; p.Handled = true; }));
    }
}
