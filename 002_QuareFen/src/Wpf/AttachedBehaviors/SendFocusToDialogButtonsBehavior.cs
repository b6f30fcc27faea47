/*
 * Moves keyboard focus to a button when an OfficeSuiteDialogWindow loads, as long as the attached
 * IsEnabled property is true on that window. Turning the property on hooks Loaded and Unloaded
 * handlers, and turning it off removes them. On load, the DialogView inside the window is found,
 * and focus goes to the first visible default button, or else to the first visible button.
 * Unloaded removes both handlers. The property is still true after that, so a later load gets
 * focus handling only if the property is switched to false and then back to true.
 */
using System.Windows;
using System.Linq;
using QuareFen.Wpf.Controls;
using QuareFen.Wpf.Dialogs;

namespace QuareFen.Wpf.AttachedBehaviors
{
    public static class SendFocusToDialogButtonsBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled",
                typeof(bool),
                typeof(SendFocusToDialogButtonsBehavior),
                new PropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is OfficeSuiteDialogWindow dialogWindow)
            {
                if ((bool)e.NewValue)
                {
                    dialogWindow.Loaded += DialogWindow_Loaded;
                    dialogWindow.Unloaded += DialogWindow_Unloaded;
                }
                else
                {
                    dialogWindow.Loaded -= DialogWindow_Loaded;
                    dialogWindow.Unloaded -= DialogWindow_Unloaded;
                }
            }
        }



        /// <summary>
        /// Removes the same two handlers that clearing the property removes, so a window that
        /// reloads is no longer handled.
        /// </summary>
        private static void DialogWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is OfficeSuiteDialogWindow dialogWindow)
            {
                dialogWindow.Loaded -= DialogWindow_Loaded;
                dialogWindow.Unloaded -= DialogWindow_Unloaded;
            }
        }

        private static void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is OfficeSuiteDialogWindow dialogWindow)
            {
                // When no DialogView is found (null), both Try methods return false and no element
                // is given focus.
                var dialogView = dialogWindow.FindChildByType<DialogView>();

                // The first-button fallback runs only when the default button is missing, is
                // hidden or did not take focus.
                var setFocusToDefaultButton = TryFocusDefaultButton(dialogView);
                if (!setFocusToDefaultButton)
                {
                    TryFocusFirstButton(dialogView);
                }
            }
        }

        private static bool TryFocusDefaultButton(DialogView dialogView)
        {
            var defaultButton = dialogView?.ChildrenOfType<System.Windows.Controls.Button>()
                       .Where(b => b.IsDefault && b.IsVisible)
                       .FirstOrDefault();

            // Focus returns true only when the button actually took focus, so a default button
            // that cannot be focused, such as a disabled one, leads on to TryFocusFirstButton.
            return defaultButton?.Focus() == true;
        }

        private static bool TryFocusFirstButton(DialogView dialogView)
        {
            // Which button counts as first depends on the order in which ChildrenOfType yields
            // them.
            var firstButton = dialogView?.ChildrenOfType<System.Windows.Controls.Button>()
                      .Where(b=> b.IsVisible)
                      .FirstOrDefault();

            return firstButton?.Focus() == true;
        }
    }
}
