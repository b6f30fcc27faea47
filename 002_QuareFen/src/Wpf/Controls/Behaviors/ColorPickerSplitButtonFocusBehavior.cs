/*
 * Attached flag for split buttons. Setting CustomFocusIsEnabled to true on an MSSplitButton hooks
 * its Loaded event once. When the button loads with no ContextMenu ancestor, it is made
 * non-focusable. Inside a ContextMenu, Focusable keeps whatever value it already had.
 */
using System.Windows;
using System.Windows.Controls;
using Fluent;
namespace QuareFen.Wpf.Controls.Behaviors
{
    public class ColorPickerSplitButtonFocusBehavior
    {
        public static bool GetCustomFocusIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(CustomFocusIsEnabledProperty);
        }

        public static void SetCustomFocusIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(CustomFocusIsEnabledProperty, value);
        }

        // Using a DependencyProperty as the backing store for CustomFocusIsEnabled.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CustomFocusIsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "CustomFocusIsEnabled",
                typeof(bool),
                typeof(ColorPickerSplitButtonFocusBehavior),
                new PropertyMetadata(false, OnCustomFocusIsEnabledChanged));

        /// <summary>
        /// Only MSSplitButton targets react. WPF raises this callback only when the value actually
        /// changes, so setting true twice does not stack two Loaded handlers.
        /// </summary>
        private static void OnCustomFocusIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MSSplitButton splitButton)
            {
                if ((bool)e.NewValue)
                {
                    splitButton.Loaded += Split_Loaded;
                }
                else
                {
                    splitButton.Loaded -= Split_Loaded;
                }
            }
        }

        private static void Split_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is MSSplitButton splitButton)
            {
                // The handler is detached first, so the ContextMenu check runs only once, even if
                // the button is later unloaded and loaded again.
                splitButton.Loaded -= Split_Loaded;

                var contextMenu = splitButton.FindParent<ContextMenu>(false);
                if (contextMenu == null)
                {
                    splitButton.Focusable = false;
                }
            }
        }
    }
}
