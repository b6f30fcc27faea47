/*
 * Multi-binding converter that shows an element only when all bound values are bools set to true,
 * and collapses it otherwise.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using QuareFen.Wpf.Converters;

namespace QuareFen.AppCenter.Converters
{
    public class MultiBooleanToVisibilityConverter : BaseMultiValueConverter
    {
        public override object Convert(object[] values, System.Type targetType, object? parameter, CultureInfo culture)
        {
            List<bool> boolValues = values.OfType<bool>().ToList();
            // An empty values array counts as all true and gives Visible; any non-bool value gives
            // Collapsed.
            return boolValues.Count == values.Length && boolValues.All(b => b == true) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
