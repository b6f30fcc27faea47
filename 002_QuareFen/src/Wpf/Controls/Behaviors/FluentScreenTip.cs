/*
 * Builds Fluent ScreenTips from the attached Title, Description, Image and IsRibbonAligned values.
 * These four properties share one change callback. On a ScreenTip it copies all four values into
 * the tip's own properties. On any other UIElement it creates or updates the element's tooltip, or
 * clears it when both texts are empty. Each change re-reads all four values, so the final tooltip
 * does not depend on the order they were set in. AdjustNoRibbonPlacement instead passes the
 * element to ScreenTipHelper when set to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls.Behaviors
{
    public class FluentScreenTip
    {
        public static string GetTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(TitleProperty);
        }

        public static void SetTitle(DependencyObject obj, string value)
        {
            obj.SetValue(TitleProperty, value);
        }

        public static string GetDescription(DependencyObject obj)
        {
            return (string)obj.GetValue(DescriptionProperty);
        }

        public static void SetDescription(DependencyObject obj, string value)
        {
            obj.SetValue(DescriptionProperty, value);
        }

        public static bool GetIsRibbonAligned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsRibbonAlignedProperty);
        }

        public static void SetIsRibbonAligned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsRibbonAlignedProperty, value);
        }

        public static ImageSource GetImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageProperty);
        }

        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageProperty, value);
        }

        public static bool GetAdjustNoRibbonPlacement(DependencyObject obj)
        {
            return (bool)obj.GetValue(AdjustNoRibbonPlacementProperty);
        }

        public static void SetAdjustNoRibbonPlacement(DependencyObject obj, bool value)
        {
            obj.SetValue(AdjustNoRibbonPlacementProperty, value);
        }

        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.RegisterAttached(
                "Title",
                typeof(string),
                typeof(FluentScreenTip),
                new PropertyMetadata(string.Empty, OnInfoChanged));

        // Using a DependencyProperty as the backing store for Description.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.RegisterAttached(
                "Description",
                typeof(string),
                typeof(FluentScreenTip),
                new PropertyMetadata(string.Empty, OnInfoChanged));

        /// <summary>
        /// Defaults to true, so an element that sets only a title gets a tooltip with
        /// IsRibbonAligned true.
        /// </summary>
        public static readonly DependencyProperty IsRibbonAlignedProperty =
            DependencyProperty.RegisterAttached(
                "IsRibbonAligned",
                typeof(bool),
                typeof(FluentScreenTip),
                new PropertyMetadata(true, OnInfoChanged));

        // Using a DependencyProperty as the backing store for Image.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached(
                "Image",
                typeof(ImageSource),
                typeof(FluentScreenTip),
                new PropertyMetadata(null, OnInfoChanged));

        public static readonly DependencyProperty AdjustNoRibbonPlacementProperty =
            DependencyProperty.RegisterAttached(
                "AdjustNoRibbonPlacement",
                typeof(bool),
                typeof(FluentScreenTip),
                new PropertyMetadata(false, OnAdjustNoRibbonPlacementChanged));

        /// <summary>
        /// Callbacks run only on real value changes, so an element that never sets any of the four
        /// properties keeps whatever tooltip it already had.
        /// </summary>
        private static void OnInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Fluent.ScreenTip screenTip)
            {
                screenTip.Title = GetTitle(screenTip);
                screenTip.Text = GetDescription(screenTip);
                screenTip.Image = GetImage(screenTip);
                screenTip.IsRibbonAligned = GetIsRibbonAligned(screenTip);
            }
            else if (d is UIElement uiElem)
            {
                UpdateScreenTip(uiElem);
            }
        }

        /// <summary>
        /// Image and alignment are copied on every update, so clearing the attached Image also
        /// clears the tip's image.
        /// </summary>
        private static void UpdateScreenTip(UIElement element)
        {
            string description = GetDescription(element);
            string title = GetTitle(element);

            // A tooltip is kept only if there is some text. For example, Title "Bold" with an
            // empty Description produces a ScreenTip, but clearing the title afterwards makes both
            // texts empty and takes the else branch.
            if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(description))
            {
                // An existing ScreenTip is reused and updated in place. Any other tooltip, such as
                // a plain string, makes the as-cast give null, so a new ScreenTip replaces it.
                Fluent.ScreenTip screenTip = ToolTipService.GetToolTip(element) as Fluent.ScreenTip;
                if (screenTip == null)
                {
                    screenTip = new Fluent.ScreenTip();
                    screenTip.IsRibbonAligned = false;
                }

                screenTip.Title = title;
                screenTip.Text = description;
                screenTip.Image = GetImage(element);
                screenTip.IsRibbonAligned = GetIsRibbonAligned(element);

                ToolTipService.SetToolTip(element, screenTip);
            }
            else
            {
                // Removes the element's tooltip whatever its type, including one that was not
                // created here.
                ToolTipService.SetToolTip(element, null);
            }
        }

        /// <summary>
        /// Only a change to true acts. Setting the value back to false does nothing in this class.
        /// </summary>
        private static void OnAdjustNoRibbonPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isAdjusted && isAdjusted == true)
            {
                ScreenTipHelper.AdjustNoRibbonPlacement(d);
            }
        }
    }
}
