/*
 * Provides an attached bool property that sets where a Window first appears when it is set to
 * true. If the window has no owner yet, the application's main window becomes its owner, provided
 * that main window exists, is loaded and is a different window. The window is then set to center
 * on its owner, or on the screen when it still has no owner. Setting the property to false does
 * nothing, and targets that are not a Window are ignored.
 */
using System.Windows;

namespace QuareFen.Wpf.AttachedBehaviors
{
    public static class CenterWindowBehavior
    {
        public static readonly DependencyProperty IsCenteredProperty =
            DependencyProperty.RegisterAttached("IsCentered",
                typeof(bool),
                typeof(CenterWindowBehavior),
                new PropertyMetadata(false, OnIsCenteredChanged));

        public static bool GetIsCentered(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCenteredProperty);
        }

        public static void SetIsCentered(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCenteredProperty, value);
        }



        private static void OnIsCenteredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                if ((bool)e.NewValue)
                {
                    // An owner set elsewhere is kept, and a main window that is this same window
                    // or is not yet loaded is never used as the owner.
                    if (window.Owner == null
                        && Application.Current.MainWindow != null
                        && Application.Current.MainWindow != window
                        && Application.Current.MainWindow.IsLoaded)
                    {
                        window.Owner = Application.Current.MainWindow;
                    }

                    // Only WindowStartupLocation changes, so the property has to be set before the
                    // window is shown for the centering to have any effect.
                    CenterWindow(window);
                }
            }
        }

        private static void CenterWindow(Window window)
        {
            if (window.Owner != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
    }
}
