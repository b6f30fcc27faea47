/*
 * These attached properties extend Fluent drop-down buttons. Most of them only hold layout values
 * (width, padding, corner radius, offset, shadow) for whatever binds to them. Two of them install
 * event handlers. PressedStateIsEnabled wires mouse and close events so the read-only IsPressed
 * tracks the left button being held. DoNotHighlightFirstItemOnDropDownOpen hooks DropDownOpened so
 * that a drop-down opened without the keyboard gets keyboard focus on the popup's root child. Both
 * callbacks subscribe on true, unsubscribe on false and ignore targets that are not
 * DropDownButtons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuareFen.Wpf.Controls.Behaviors
{
    public class FluentDropDownAttachedProperties
    {
        public static bool GetPressedStateIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(PressedStateIsEnabledProperty);
        }

        public static void SetPressedStateIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(PressedStateIsEnabledProperty, value);
        }

        // Using a DependencyProperty as the backing store for PressedStateIsEnabled.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PressedStateIsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "PressedStateIsEnabled",
                typeof(bool),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(false, OnPressedStateEnabledChanged));

        /// <summary>
        /// Defaults to NaN, which WPF sizing treats as automatic, so an unset width lets the
        /// drop-down size itself.
        /// </summary>
        public static readonly DependencyProperty DropDownWidthProperty =
            DependencyProperty.RegisterAttached(
                "DropDownWidth",
                typeof(double),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(double.NaN));

        /// <summary>
        /// Defaults to positive infinity, so the drop-down width has no upper bound until a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownWidthProperty =
            DependencyProperty.RegisterAttached(
                "MaxDropDownWidth",
                typeof(double),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(double.PositiveInfinity));

        /// <summary>
        /// Defaults to zero padding on every side and has no change callback, like the other popup
        /// layout values.
        /// </summary>
        public static readonly DependencyProperty DropDownPopupPaddingProperty =
            DependencyProperty.RegisterAttached(
                "DropDownPopupPadding",
                typeof(Thickness),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        /// <summary>
        /// Its callback attaches or detaches the DropDownOpened handler. Setting it on anything
        /// other than a Fluent DropDownButton stores the value with no effect.
        /// </summary>
        public static readonly DependencyProperty DoNotHighlightFirstItemOnDropDownOpenProperty =
            DependencyProperty.RegisterAttached(
                "DoNotHighlightFirstItemOnDropDownOpen",
                typeof(bool),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(false, OnDoNotHighlightFirstItemOnDropDownOpenPropertyChanged)
                );

        public static double GetDropDownWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(DropDownWidthProperty);
        }

        public static void SetDropDownWidth(DependencyObject obj, double value)
        {
            obj.SetValue(DropDownWidthProperty, value);
        }

        public static double GetMinWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(MaxDropDownWidthProperty);
        }

        public static void SetMinWidth(DependencyObject obj, double value)
        {
            obj.SetValue(MaxDropDownWidthProperty, value);
        }

        public static Thickness GetDropDownPopupPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(DropDownPopupPaddingProperty);
        }

        public static void SetDropDownPopupPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(DropDownPopupPaddingProperty, value);
        }

        public static bool GetDoNotHighlightFirstItemOnDropDownOpen(DependencyObject obj)
        {
            return (bool)obj.GetValue(DoNotHighlightFirstItemOnDropDownOpenProperty);
        }

        public static void SetDoNotHighlightFirstItemOnDropDownOpen(DependencyObject obj, bool value)
        {
            obj.SetValue(DoNotHighlightFirstItemOnDropDownOpenProperty, value);
        }

        /// <summary>
        /// Defaults to true. Nothing in this class reads it, so its effect depends entirely on what
        /// binds to it.
        /// </summary>
        public static readonly DependencyProperty FocusablePopupChildrenProperty =
            DependencyProperty.RegisterAttached(
                "FocusablePopupChildren",
                typeof(bool),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(true));

        public static bool GetFocusablePopupChildren(DependencyObject obj)
        {
            return (bool)obj.GetValue(FocusablePopupChildrenProperty);
        }

        public static void SetFocusablePopupChildren(DependencyObject obj, bool value)
        {
            obj.SetValue(FocusablePopupChildrenProperty, value);
        }

        /// <summary>
        /// Reads the flag kept by the pressed-state handlers. It stays false on buttons where
        /// PressedStateIsEnabled was never set to true.
        /// </summary>
        public static bool GetIsPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPressedProperty);
        }

        /// <summary>
        /// This setter is private because IsPressed is registered read-only, so writes must go
        /// through IsPressedPropertyKey. The mouse and close handlers below are its only callers.
        /// </summary>
        private static void SetIsPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPressedPropertyKey, value);
        }

        /// <summary>
        /// Read-only registration yields this key, which is required to write the value.
        /// IsPressedProperty below is the read handle taken from it.
        /// </summary>
        public static readonly DependencyPropertyKey IsPressedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsPressed",
                typeof(bool),
                typeof(FluentDropDownAttachedProperties),
                new PropertyMetadata(false, null));

        public static readonly DependencyProperty IsPressedProperty = IsPressedPropertyKey.DependencyProperty;

        /// <summary>
        /// The four popup properties that follow (corner radius, horizontal offset, shadow margin,
        /// shadow element) have no change callbacks and only carry values for bindings elsewhere.
        /// </summary>
        public static void SetPopupCornerRadius(DependencyObject obj, CornerRadius value) =>
            obj.SetValue(PopupCornerRadiusProperty, value);

        public static CornerRadius GetPopupCornerRadius(DependencyObject obj) =>
            (CornerRadius)obj.GetValue(PopupCornerRadiusProperty);

        // Using a DependencyProperty as the backing store for PopupCornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupCornerRadiusProperty =
            DependencyProperty.RegisterAttached("PopupCornerRadius", typeof(CornerRadius), typeof(FluentDropDownAttachedProperties), new PropertyMetadata(new CornerRadius(0)));

        public static void SetPopupHorizontalOffset(DependencyObject obj, double value) =>
            obj.SetValue(PopupHorizontalOffsetProperty, value);

        public static double GetPopupHorizontalOffset(DependencyObject obj) =>
            (double)obj.GetValue(PopupHorizontalOffsetProperty);

        // Using a DependencyProperty as the backing store for PopupHorizontalOffset.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("PopupHorizontalOffset", typeof(double), typeof(FluentDropDownAttachedProperties), new PropertyMetadata(0d));

        public static void SetPopupShadowMargin(DependencyObject obj, Thickness value) =>
            obj.SetValue(PopupShadowMarginProperty, value);

        public static Thickness GetPopupShadowMargin(DependencyObject obj) =>
            (Thickness)obj.GetValue(PopupShadowMarginProperty);

        // Using a DependencyProperty as the backing store for PopupShadowMargin.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupShadowMarginProperty =
            DependencyProperty.RegisterAttached("PopupShadowMargin", typeof(Thickness), typeof(FluentDropDownAttachedProperties), new PropertyMetadata(new Thickness(0)));

        public static void SetPopupShadow(DependencyObject obj, FrameworkElement value) =>
         obj.SetValue(PopupShadowProperty, value);

        public static FrameworkElement GetPopupShadow(DependencyObject obj) =>
            (FrameworkElement)obj.GetValue(PopupShadowProperty);

        // Using a DependencyProperty as the backing store for PopupShadow.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupShadowProperty =
            DependencyProperty.RegisterAttached("PopupShadow", typeof(FrameworkElement), typeof(FluentDropDownAttachedProperties), new PropertyMetadata(null));

        /// <summary>
        /// The callback fires only on a real change, so true followed by true does not add the
        /// handler twice, and false removes it.
        /// </summary>
        private static void OnDoNotHighlightFirstItemOnDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Fluent.DropDownButton ddb)
            {
                if (e.NewValue is bool b && b == true)
                {
                    ddb.DropDownOpened += DropDownButtonDropDownOpened;
                }
                else
                {
                    ddb.DropDownOpened -= DropDownButtonDropDownOpened;
                }
            }
        }

        private static void DropDownButtonDropDownOpened(object sender, EventArgs e)
        {
            // Checks which device produced the latest input. Opening by keyboard keeps the default
            // behaviour, and only non-keyboard opening takes the branch below.
            bool isKeyboardDevice = System.Windows.Input.InputManager.Current.MostRecentInputDevice is KeyboardDevice;

            if (!isKeyboardDevice)
            {
                if (sender is Fluent.DropDownButton dropDownButton)
                {
                    // Focus is deferred through the dispatcher so it moves after the
                    // DropDownOpened handling has finished. It lands on the popup's root Child
                    // rather than on any item inside it.
                    dropDownButton.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Keyboard.Focus(dropDownButton.DropDownPopup.Child);
                    }));
                }
            }
        }
        /// <summary>
        /// All three handlers go on and off together, so a button never ends up with only part of
        /// the pressed-state tracking.
        /// </summary>
        private static void OnPressedStateEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Fluent.DropDownButton btn)
            {
                if (e.NewValue is bool b && b == true)
                {
                    btn.PreviewMouseLeftButtonDown += DropDownButton_PreviewMouseLeftButtonDown;
                    btn.PreviewMouseLeftButtonUp += DropDownButton_PreviewMouseLeftButtonUp;
                    btn.DropDownClosed += DropDownButton_DropDownClosed;
                }
                else
                {
                    btn.PreviewMouseLeftButtonDown -= DropDownButton_PreviewMouseLeftButtonDown;
                    btn.PreviewMouseLeftButtonUp -= DropDownButton_PreviewMouseLeftButtonUp;
                    btn.DropDownClosed -= DropDownButton_DropDownClosed;
                }
            }
        }

        /// <summary>
        /// Tunnelling preview events are used so the flag is set even when the button or its
        /// children handle the ordinary mouse events.
        /// </summary>
        private static void DropDownButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Fluent.DropDownButton btn)
            {
                SetIsPressed(btn, true);
            }
        }

        private static void DropDownButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Fluent.DropDownButton btn)
            {
                SetIsPressed(btn, false);
            }
        }

        /// <summary>
        /// The flag is also cleared when the drop-down closes, so IsPressed does not stay true if
        /// the button never receives the matching left-button-up.
        /// </summary>
        private static void DropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            if (sender is Fluent.DropDownButton btn)
            {
                SetIsPressed(btn, false);
            }
        }
    }
}
