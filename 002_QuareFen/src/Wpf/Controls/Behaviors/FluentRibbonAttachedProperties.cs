/*
 * These attached properties carry extra data for a Fluent ribbon: an additional UI element, an
 * active flag, and tooltip texts for the minimize and maximize buttons. No property has a change
 * callback, so values are only stored on the target and take effect through whatever binds to
 * them.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Controls.Behaviors
{
    public class FluentRibbonAttachedProperties
    {
        /// <summary>
        /// Returns null for a target with no additional content set.
        /// </summary>
        public static UIElement GetAdditionalContent(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(AdditionalContentProperty);
        }

        public static void SetAdditionalContent(DependencyObject obj, UIElement value)
        {
            obj.SetValue(AdditionalContentProperty, value);
        }

        /// <summary>
        /// Returns true for an element on which IsActive was never set, since the registered
        /// default is true.
        /// </summary>
        public static bool GetIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsActiveProperty);
        }

        public static void SetIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(IsActiveProperty, value);
        }

        public static string GetMinimizeButtonToolTip(DependencyObject obj)
        {
            return (string)obj.GetValue(MinimizeButtonToolTipProperty);
        }

        public static void SetMinimizeButtonToolTip(DependencyObject obj, string value)
        {
            obj.SetValue(MinimizeButtonToolTipProperty, value);
        }

        /// <summary>
        /// Registered as "MaximizeButtonTooltip" with a lower-case t, while its counterpart is
        /// "MinimizeButtonToolTip", so XAML must use each spelling exactly as registered.
        /// </summary>
        public static string GetMaximizeButtonTooltip(DependencyObject obj)
        {
            return (string)obj.GetValue(MaximizeButtonTooltipProperty);
        }

        public static void SetMaximizeButtonTooltip(DependencyObject obj, string value)
        {
            obj.SetValue(MaximizeButtonTooltipProperty, value);
        }

        /// <summary>
        /// Both tooltip strings default to null rather than empty, so readers should expect null
        /// when nothing was set.
        /// </summary>
        public static readonly DependencyProperty MinimizeButtonToolTipProperty =
            DependencyProperty.RegisterAttached(
                "MinimizeButtonToolTip",
                typeof(string),
                typeof(FluentRibbonAttachedProperties),
                new PropertyMetadata(null));

        public static readonly DependencyProperty MaximizeButtonTooltipProperty =
            DependencyProperty.RegisterAttached(
                "MaximizeButtonTooltip",
                typeof(string),
                typeof(FluentRibbonAttachedProperties),
                new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for IsActive.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.RegisterAttached(
                "IsActive",
                typeof(bool),
                typeof(FluentRibbonAttachedProperties),
                new PropertyMetadata(true));

        // Using a DependencyProperty as the backing store for AdditionalContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AdditionalContentProperty =
            DependencyProperty.RegisterAttached(
                "AdditionalContent",
                typeof(UIElement),
                typeof(FluentRibbonAttachedProperties),
                new PropertyMetadata(null));
    }
}
