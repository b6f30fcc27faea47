/*
 * These attached values configure an in-ribbon gallery's popup and its buttons: viewport size,
 * border and content spacing, and title and tooltip strings. None of the properties registers a
 * change callback, so setting one changes nothing by itself. It only stores a value on the target
 * for styles, templates or code to read back through the matching getter.
 */
using System.Windows;

namespace QuareFen.Wpf.Controls.Behaviors
{
    public class FluentInRibbonGalleryAttachedProperties
    {
        public static string GetMoreButtonTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(MoreButtonTitleProperty);
        }

        public static void SetMoreButtonTitle(DependencyObject obj, string value)
        {
            obj.SetValue(MoreButtonTitleProperty, value);
        }

        /// <summary>
        /// Returns NaN when unset, and NaN propagates through any sum, so a caller doing arithmetic
        /// on the width should check double.IsNaN first.
        /// </summary>
        public static double GetPopupViewportWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupViewportWidthProperty);
        }

        public static void SetPopupViewportWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PopupViewportWidthProperty, value);
        }

        /// <summary>
        /// Returns positive infinity when unset. For example, Math.Min(300,
        /// GetPopupViewportHeight(e)) yields 300 for an element with no value set.
        /// </summary>
        public static double GetPopupViewportHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupViewportHeightProperty);
        }

        public static void SetPopupViewportHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PopupViewportHeightProperty, value);
        }

        public static Thickness GetPopupBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PopupBorderThicknessProperty);
        }

        public static void SetPopupBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PopupBorderThicknessProperty, value);
        }

        /// <summary>
        /// Returns zero on all four sides for an element with no margin set.
        /// </summary>
        public static Thickness GetPopupContentMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PopupContentMarginProperty);
        }



        public static void SetPopupContentMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PopupContentMarginProperty, value);
        }

        /// <summary>
        /// Both tooltip getters return an empty string, not null, when nothing was set.
        /// </summary>
        public static string GetDropDownButtonToolTipTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(DropDownButtonToolTipTitleProperty);
        }

        public static void SetDropDownButtonToolTipTitle(DependencyObject obj, string value)
        {
            obj.SetValue(DropDownButtonToolTipTitleProperty, value);
        }

        public static string GetDropDownButtonToolTipDescription(DependencyObject obj)
        {
            return (string)obj.GetValue(DropDownButtonToolTipDescriptionProperty);
        }

        public static void SetDropDownButtonToolTipDescription(DependencyObject obj, string value)
        {
            obj.SetValue(DropDownButtonToolTipDescriptionProperty, value);
        }

        /// <summary>
        /// Defaults to positive infinity, so the popup viewport height is unbounded until a value
        /// is given.
        /// </summary>
        public static readonly DependencyProperty PopupViewportHeightProperty =
            DependencyProperty.RegisterAttached(
                "PopupViewportHeight",
                typeof(double),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(double.PositiveInfinity));

        /// <summary>
        /// Defaults to NaN, which WPF layout treats as an automatic width rather than zero.
        /// </summary>
        public static readonly DependencyProperty PopupViewportWidthProperty =
            DependencyProperty.RegisterAttached(
                "PopupViewportWidth",
                typeof(double),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(double.NaN));

        /// <summary>
        /// The default for all three string properties is an empty string, not null, so a reader
        /// sees empty text when nothing was set.
        /// </summary>
        public static readonly DependencyProperty MoreButtonTitleProperty =
            DependencyProperty.RegisterAttached(
                "MoreButtonTitle",
                typeof(string),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Unlike the content margin below, the border defaults to one unit on each side, so a
        /// popup using this value shows a thin border unless zero is set.
        /// </summary>
        public static readonly DependencyProperty PopupBorderThicknessProperty =
            DependencyProperty.RegisterAttached(
                "PopupBorderThickness",
                typeof(Thickness),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        public static readonly DependencyProperty PopupContentMarginProperty =
            DependencyProperty.RegisterAttached(
                "PopupContentMargin",
                typeof(Thickness),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        public static readonly DependencyProperty DropDownButtonToolTipTitleProperty =
            DependencyProperty.RegisterAttached(
                "DropDownButtonToolTipTitle",
                typeof(string),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty DropDownButtonToolTipDescriptionProperty =
            DependencyProperty.RegisterAttached(
                "DropDownButtonToolTipDescription",
                typeof(string),
                typeof(FluentInRibbonGalleryAttachedProperties),
                new PropertyMetadata(string.Empty));
    }
}
