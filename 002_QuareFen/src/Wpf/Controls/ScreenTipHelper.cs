/*
 * Adjusts tooltip placement through the ToolTip attached properties. SetFluentScreenTipPlacement
 * offsets tooltips by 9 on both axes only when isRibbonAligned is false. AdjustNoRibbonPlacement
 * waits for Loaded and removes its handler so it runs once per call. It then switches placement to
 * the mouse point when no Fluent Ribbon is among the element's ancestors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Fluent;

namespace QuareFen.Wpf.Controls
{
	public static class ScreenTipHelper
	{
        public static void SetFluentScreenTipPlacement(DependencyObject element, bool isRibbonAligned = true)
        {
            double offset = 9;

            if (!isRibbonAligned)
            {
                element.SetValue(ToolTip.HorizontalOffsetProperty, offset);
                element.SetValue(ToolTip.VerticalOffsetProperty, offset);
            }
        }

        public static void AdjustNoRibbonPlacement(DependencyObject d)
        {
            if (d is FrameworkElement element)
            {
                element.Loaded += ElementLoaded;
            }
        }

        private static void ElementLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            element.Loaded -= ElementLoaded;

            // if it is not ribbon aligned, default placement to mouse point
            if (element.ParentOfType<Fluent.Ribbon>() == null)
            {
                element.SetValue(ToolTip.PlacementProperty, PlacementMode.MousePoint);
            }
        }
    }
}
