/*
 * Adds opt-in Enter-key handling for Fluent menu items. When OpenSubMenuOnEnter is true, pressing
 * Return on an item with children and a closed submenu opens the submenu and marks the key
 * handled. Once layout has run, keyboard focus moves to the first visible generated child
 * container.
 */
using Fluent;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace QuareFen.Wpf.Controls.Behaviors
{
    public class FluentMenuItemBehavior
    {
        public static bool GetOpenSubMenuOnEnter(DependencyObject obj)
        {
            return (bool)obj.GetValue(OpenSubMenuOnEnterProperty);
        }

        public static void SetOpenSubMenuOnEnter(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenSubMenuOnEnterProperty, value);
        }

        // Using a DependencyProperty as the backing store for OpenSubMenuOnEnter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OpenSubMenuOnEnterProperty =
            DependencyProperty.RegisterAttached(
                "OpenSubMenuOnEnter",
                typeof(bool),
                typeof(FluentMenuItemBehavior),
                new PropertyMetadata(false, OnOpenSubMenuOnEnterChanged));

        private static void OnOpenSubMenuOnEnterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Fluent.MenuItem fluentMenuItem)
            {
                // Detaching before reattaching keeps at most one handler per item, whatever
                // sequence of values is set.
                fluentMenuItem.PreviewKeyDown -= FluentMenuItem_PreviewKeyDown;
                if (e.NewValue is bool b && b)
                {
                    fluentMenuItem.PreviewKeyDown += FluentMenuItem_PreviewKeyDown;
                }
            }
        }

        private static void FluentMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Fluent.MenuItem fluentMenuItem)
            {
                // Items without children, or with a submenu already open, fall through untouched
                // and leave Return to its normal handling.
                if (e.Key == Key.Return && fluentMenuItem.HasItems && !fluentMenuItem.IsSubmenuOpen)
                {
                    fluentMenuItem.IsSubmenuOpen = true;
                    // The submenu's containers are generated and shown only by the layout that
                    // follows, so focus moves once the dispatcher reaches Loaded priority.
                    fluentMenuItem.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => FocusFirstVisibleUIElementInSubMenu(fluentMenuItem)));
                    // Marking the event handled stops Return from reaching the item's ordinary key
                    // processing once the submenu is open.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Walks the items by index, skipping any whose container was not generated (null) and any
        /// that are hidden. If no child is visible, focus stays where it was.
        /// </summary>
        private static void FocusFirstVisibleUIElementInSubMenu(Fluent.MenuItem fluentMenuItem)
        {
            for (int i = 0; i < fluentMenuItem.Items.Count; i++)
            {
                if (fluentMenuItem.ItemContainerGenerator.ContainerFromIndex(i) is UIElement uiElem)
                {
                    if (uiElem.IsVisible)
                    {
                        uiElem.Focus();
                        break;
                    }
                }
            }
        }
    }
}
