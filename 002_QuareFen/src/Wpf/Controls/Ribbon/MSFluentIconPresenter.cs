/*
 * Fluent icon presenter that overrides the IsEnabled metadata for its own type to attach a change
 * callback of its own.
 */
using System.Windows;
using Fluent;

namespace QuareFen.Wpf.Controls.Ribbon
{
	public class MSFluentIconPresenter : IconPresenter
	{
        static MSFluentIconPresenter()
        {
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(MSFluentIconPresenter),
                new UIPropertyMetadata(OnIsEnabledChanged));
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
