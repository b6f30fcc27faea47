using System.Windows;

namespace QuareFen.Wpf.Controls.Behaviors
{
    /// <summary>
    /// Icon sizes and rotation read by icon presenters. There are no change callbacks, so these
    /// values only matter where a style or template reads them.
    /// </summary>
    public class ElementWithIconPresenterAttachedProperties
    {
        // Using a DependencyProperty as the backing store for SmallIconSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SmallIconSizeProperty =
            DependencyProperty.RegisterAttached(
                "SmallIconSize",
                typeof(Size),
                typeof(ElementWithIconPresenterAttachedProperties),
                new PropertyMetadata(new Size(20.0, 20.0)));

        // Using a DependencyProperty as the backing store for LargeIconSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LargeIconSizeProperty =
            DependencyProperty.RegisterAttached(
                "LargeIconSize",
                typeof(Size),
                typeof(ElementWithIconPresenterAttachedProperties),
                new PropertyMetadata(new Size(36.0, 36.0)));

        public static double GetIconRotationAngle(DependencyObject obj)
        {
            return (double)obj.GetValue(IconRotationAngleProperty);
        }

        public static void SetIconRotationAngle(DependencyObject obj, double value)
        {
            obj.SetValue(IconRotationAngleProperty, value);
        }

        // Using a DependencyProperty as the backing store for IconRotationAngle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IconRotationAngleProperty =
            DependencyProperty.RegisterAttached(
                "IconRotationAngle",
                typeof(double),
                typeof(ElementWithIconPresenterAttachedProperties),
                new PropertyMetadata(0.0));

        public static Size GetLargeIconSize(DependencyObject obj)
        {
            return (Size)obj.GetValue(LargeIconSizeProperty);
        }

        public static void SetLargeIconSize(DependencyObject obj, Size value)
        {
            obj.SetValue(LargeIconSizeProperty, value);
        }

        public static Size GetSmallIconSize(DependencyObject obj)
        {
            return (Size)obj.GetValue(SmallIconSizeProperty);
        }

        public static void SetSmallIconSize(DependencyObject obj, Size value)
        {
            obj.SetValue(SmallIconSizeProperty, value);
        }
    }
}
