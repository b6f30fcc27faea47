/*
 * Toggle button whose clicks can be cancelled and that drives its own visual states. OnClick
 * raises PreviewClick before toggling. If no handler marks it handled, the button toggles, raises
 * Activate and refreshes its visual states. UpdateVisualStates runs again after the template is
 * applied, on mouse enter and leave, and on left button up, so the template's states follow the
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace QuareFen.Wpf.Controls
{
    public class MSToggleButton : ToggleButton
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(MSToggleButton));

        public static readonly RoutedEvent PreviewClickEvent =
            EventManager.RegisterRoutedEvent("PreviewClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MSToggleButton));

        /// <summary>
        /// Activate is raised only after a click that was not cancelled and after the base toggle
        /// has run, so its handlers see the new IsChecked value.
        /// </summary>
        public static readonly RoutedEvent ActivateEvent = ActivateEvent = EventManager.RegisterRoutedEvent("Activate",
            RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(MSToggleButton));

        #region PreviewClick event
        public event RoutedEventHandler PreviewClick
        {
            add { AddHandler(PreviewClickEvent, value); }
            remove { RemoveHandler(PreviewClickEvent, value); }
        }

        public event EventHandler<RoutedEventArgs> Activate
        {
            add { AddHandler(ActivateEvent, value); }
            remove { RemoveHandler(ActivateEvent, value); }
        }
        #endregion PreviewClick event

        #region CornerRadius property
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        #endregion CornerRadius property

        #region Overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateVisualStates();
        }
        #endregion Overrides

        #region Private methods
        /// <summary>
        /// Sets one state in each of four groups. In the first group, disabled wins over pressed,
        /// pressed over mouse-over, and mouse-over over normal. A pressed button ignores IsChecked,
        /// while disabled and mouse-over pick a checked variant when IsChecked is true. Example:
        /// enabled, not pressed, mouse over and IsChecked true give MouseOverChecked.
        /// </summary>
        internal void UpdateVisualStates()
        {
            if (!IsEnabled)
            {
                if (IsChecked == true)
                {
                    VisualStateManager.GoToState(this, "DisabledChecked", true);
                }
                else
                {
                    VisualStateManager.GoToState(this, "Disabled", true);
                }
            }
            else if (IsPressed)
            {
                VisualStateManager.GoToState(this, "Pressed", true);
            }
            else if (IsMouseOver)
            {
                if (IsChecked == true)
                {
                    VisualStateManager.GoToState(this, "MouseOverChecked", true);
                }
                else
                {
                    VisualStateManager.GoToState(this, "MouseOver", true);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }

            if (IsChecked == true)
            {
                VisualStateManager.GoToState(this, "Checked", true);
            }
            else if (IsChecked == false)
            {
                VisualStateManager.GoToState(this, "Unchecked", true);
            }
            else
            {
                // GoToState returns false when the template defines no Indeterminate state, so a
                // null IsChecked then shows as Unchecked.
                if (!VisualStateManager.GoToState(this, "Indeterminate", true))
                {
                    VisualStateManager.GoToState(this, "Unchecked", true);
                }
            }

            // A disabled control always shows Unfocused, even if it holds focus.
            if (IsFocused && IsEnabled)
            {
                VisualStateManager.GoToState(this, "Focused", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Unfocused", true);
            }

            if (IsMouseOver || IsPressed)
            {
                // These background states switch without transitions, unlike the other groups.
                VisualStateManager.GoToState(this, "BackgroundVisible", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "BackgroundHidden", false);
            }
        }
        #endregion Private methods

        /// <summary>
        /// Lets code in this assembly run the full click path, including PreviewClick, without a
        /// mouse or keyboard click.
        /// </summary>
        internal void OnToggleInternal() => OnClick();

        protected override void OnClick()
        {
            var args = new RoutedEventArgs(PreviewClickEvent, this);
            RaiseEvent(args);
            // A PreviewClick handler that sets Handled stops the toggle, the Activate event and
            // the refresh of the visual states.
            if (!args.Handled)
            {
                base.OnClick();
                RaiseEvent(new RoutedEventArgs(ActivateEvent, this));

                UpdateVisualStates();
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateVisualStates();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateVisualStates();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            UpdateVisualStates();
        }
    }
}
