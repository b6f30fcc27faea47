/*
 * Maps an enum value to true when its integer value equals the integer in the converter parameter,
 * and maps true back to that parameter, so several check or radio controls can each stand for one
 * enum member. Inverse flips both directions.
 */
using QuareFen.Wpf.Converters;
using System;
using System.Globalization;

namespace QuareFen.AppCenter.Converters
{
    /// <summary>
    /// Converts an enum value to a boolean value.
    /// </summary>
    public class EnumToBooleanConverter : BaseValueConverter
    {
        #region Properties

        public bool Inverse { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Both sides go through Convert.ChangeType to int, so the parameter may be the enum member
        /// itself or a numeric string. For example, a member whose underlying value is 1, with
        /// parameter "1", gives true, or false with Inverse set.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            int intValue = (int)System.Convert.ChangeType(value, typeof(int));
            int intParameter = (int)System.Convert.ChangeType(parameter, typeof(int));

            if (Inverse)
            {
                return !intValue.Equals(intParameter);
            }

            return intValue.Equals(intParameter);
        }

        /// <summary>
        /// Only the checked state (or the unchecked state with Inverse) writes back, and it returns
        /// the parameter unchanged. Any other state returns Binding.DoNothing, which leaves the
        /// source as it was, so unchecking one option does not clear the selection.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Inverse)
            {
                if (value.Equals(false))
                {
                    return parameter;
                }
            }
            else
            {
                if (value.Equals(true))
                {
                    return parameter;
                }
            }

            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }
}
