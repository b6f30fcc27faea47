using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QuareFen.Wpf.Converters
{
	/// <summary>
	///     Converts a boolean value to Visibility enumartion
	/// </summary>
	public class BooleanToVisibilityConverter: BaseValueConverter
	{
		public bool HiddenInsteadOfCollapsed { get; set; }
		public bool Inverse { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool booleanValue = GetBoolean(value);
			var convertValue = Inverse ?
				!booleanValue : booleanValue;
			Visibility visibility = ConvertToVisibility(convertValue);
			return visibility;
		}

		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility visibility = GetVisibility(value);
			bool valueFromVisibility = ConvertToBoolean(visibility);
			return Inverse ? !valueFromVisibility : valueFromVisibility;
		}

		private bool GetBoolean(object value)
		{
			// Anything that is not a true bool, including null, counts as false.
			if (value is bool && (bool) value)
			{
				return true;
			}
			return false;
		}

		private bool ConvertToBoolean(Visibility value)
		{
			// With HiddenInsteadOfCollapsed only Hidden maps to false, so Collapsed reads back as
			// true; without it only Visible maps to true.
			if (HiddenInsteadOfCollapsed)
			{
				if (value == Visibility.Hidden)
					return false;
				return true;
			}
			if (value == Visibility.Visible)
				return true;
			return false;
		}

		private Visibility GetVisibility(object value)
		{
			// Parsing the text form accepts both a Visibility value and a string such as "Hidden";
			// null throws here.
			return (Visibility)Enum.Parse(typeof(Visibility), value.ToString());
		}
		private Visibility ConvertToVisibility(bool value)
		{
			if (value)
				return Visibility.Visible;
			else
			{
				if (HiddenInsteadOfCollapsed)
					return Visibility.Hidden;
				return Visibility.Collapsed;
			}
		}
	}

	public class BooleanToVisibilityReverseConverter : BaseValueConverter, IValueConverter
	{
		readonly BooleanToVisibilityConverter straightConverter = new BooleanToVisibilityConverter();

		// Summary:
		//     Converts a boolean into a Visibility enumeration, but does it in reverse
		//     (ie: true = collapsed, false = visible)
		//
		// Parameters:
		//   value:
		//     The value should always be a boolean value.
		//
		//   parameter:
		//     Not used.
		//
		//   culture:
		//     Not Used.
		//
		// Returns:
		//     If the value setting is true, it will return a Visibility.Collapsed value,
		//     and if the setting is false, it will return Visibility.Visible.
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// This just reverses the visibility enum settings
			var v = (Visibility)straightConverter.Convert(value, targetType, parameter, culture);
			// The straight converter is never configured, so it returns only Visible or Collapsed;
			// true therefore gives Collapsed and false gives Visible.
			return (v.Equals(Visibility.Collapsed)) ? Visibility.Visible : Visibility.Collapsed;
		}

		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Negating the straight result turns Visible into false and Collapsed into true.
			bool v = !(bool)straightConverter.ConvertBack(value, targetType, parameter, culture);
			return v;
		}
	}
}
