/*
 * Merges several bound booleans into one Visibility: each value may be negated first, then they
 * are joined with Or or, otherwise, And. True maps to Visible, and false maps to Collapsed or
 * Hidden.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xaml;

namespace QuareFen.Wpf.Converters
{
	/// <summary>
	///     Converts a boolean values to Visibility enumartion
	/// </summary>
	public class MultiBooleanToVisibilityConverter : BaseMultiValueConverter
	{
		public bool HiddenInsteadOfCollapsed { get; set; }
		public bool Inverse { get; set; }
		public BooleanOperator? AggregateOperator { get; set; }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// If any value is not a bool, for example DependencyProperty.UnsetValue while a
			// binding resolves, the target is left unchanged.
			if (values != null && values.All(v => v is bool) == true)
			{
				List<bool> boolValues = values.Cast<bool>().ToList();
				
				if (Inverse)
				{
					Invert(boolValues);
				}
				bool booleanResul = false;
				// A null operator falls back to default(BooleanOperator); every value except Or
				// uses All. Example: {true,false} with Inverse becomes {false,true}, which gives
				// Visible under Or and Collapsed under And.
				if (AggregateOperator.GetValueOrDefault() == BooleanOperator.Or)
				{
					booleanResul = boolValues.Any(v => v == true);
				}
				else
				{
					// An empty array makes All return true, which gives Visible.
					booleanResul = boolValues.All(v => v == true);
				}
				
				Visibility visibility = this.ConvertToVisibility(booleanResul);
				return visibility;
			}
			return Binding.DoNothing;
		}
		private void Invert(List<bool> boolValues)
		{
			for (int i = 0; i < boolValues.Count; i++)
			{
				boolValues[i] = !boolValues[i];
			}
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
}
