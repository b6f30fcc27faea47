/*
 * Implements a Button that shows drop-down content in a ContextMenu placed against the button.
 * Clicking toggles IsOpen. The IsOpen callback builds the menu when it is first needed, takes or
 * releases mouse capture, opens or closes the menu and refreshes the visual states. The menu's
 * Opened and Closed events feed back into IsOpen and raise the DropDownOpened and DropDownClosed
 * routed events. Changes to placement, position or content re-run the visual states, and a
 * DataContext change rebuilds the menu. On unload the menu is closed and its handlers are removed;
 * on load the handlers are added back.
 */
using QuareFen.Wpf.Enums;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    /// <summary>
    /// Reports the drop-down content as the peer's only child, so UI automation finds it under the
    /// button; without content the peer has no children.
    /// </summary>
    internal class DropDownAutomationPeer : FrameworkElementAutomationPeer
    {
        private DropDownButton _dropDownButton;

        public DropDownAutomationPeer(DropDownButton dropDownButton) : base(dropDownButton)
        {
            _dropDownButton = dropDownButton;
        }

        protected override List<AutomationPeer> GetChildrenCore() => _dropDownButton.DropDownContent == null ? null : new List<AutomationPeer>()
        {
            new FrameworkElementAutomationPeer(_dropDownButton.DropDownContent)
        };
    }

    /// <summary>
    /// Represents a drop down button.
    /// </summary>
    public class DropDownButton : Button
    {
        #region [Static members]

        /// <summary>
        /// The DropDownContextMenuStyle default is read from Application.Current.Resources only
        /// once, when the type is first initialized. Application.Current must exist at that point,
        /// and if the key is missing the default style is null.
        /// </summary>
        static DropDownButton()
        {
            //Registering the dependency properties.
            DropDownIndicatorVisibilityProperty = DependencyProperty.Register("DropDownIndicatorVisibility", typeof(Visibility), typeof(DropDownButton), new PropertyMetadata(Visibility.Visible));
            // IsOpen defaults to false. Every change to it, whether from a click, from code or
            // from a binding, runs OnIsOpenChanged.
            IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownButton), new PropertyMetadata(false, OnIsOpenPropertyChanged));
            // The defaults are Right for the button position and Bottom for the placement. Both
            // feed the visual state names that UpdateVisualStates builds.
            DropDownButtonPositionProperty = DependencyProperty.Register("DropDownButtonPosition", typeof(DropDownButtonPosition), typeof(DropDownButton), new PropertyMetadata(DropDownButtonPosition.Right, OnDropDownButtonPositionPropertyChanged));
            DropDownPlacementProperty = DependencyProperty.Register("DropDownPlacement", typeof(PlacementMode), typeof(DropDownButton), new PropertyMetadata(PlacementMode.Bottom, OnDropDownPlacementChanged));
            // DropDownContent is typed as FrameworkElement, so a ContextMenu or any other element
            // can be given as content.
            DropDownContentProperty = DependencyProperty.Register("DropDownContent", typeof(FrameworkElement), typeof(DropDownButton), new PropertyMetadata(null, OnDropDownContentChanged));
            DropDownIndicatorImageSourceProperty = DependencyProperty.Register("DropDownIndicatorImageSource", typeof(ImageSource), typeof(DropDownButton));
            CustomPopupPlacementCallbackProperty = DependencyProperty.Register("CustomPopupPlacementCallback", typeof(CustomPopupPlacementCallback), typeof(DropDownButton), new PropertyMetadata(null));

            DropDownContextMenuStyleProperty = DependencyProperty.Register(
                "DropDownContextMenuStyle",
                typeof(Style),
                typeof(DropDownButton),
                new PropertyMetadata(Application.Current.Resources["DropDownButtonSingleElementContextMenuStyle"]));

            //Registering the routed events.
            DropDownOpenedEvent = EventManager.RegisterRoutedEvent("DropDownOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));
            DropDownClosedEvent = EventManager.RegisterRoutedEvent("DropDownClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));

            //Listening for changes of the ContextMenu property.
            FrameworkElement.ContextMenuProperty.OverrideMetadata(
                typeof(DropDownButton),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnContextMenuChanged)));
        }

        #endregion

        #region [Constructors]

        /// <summary>
        /// Initializes a new instance of the DropDownButton class.
        /// </summary>
        public DropDownButton()
        {
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
            // A DataContext change rebuilds the menu, so content wrapped in a new menu picks up
            // the new DataContext.
            this.DataContextChanged += OnDataContextChanged;
        }

        #endregion

        #region [Events]

        /// <summary>
        /// Raised from the menu's Opened event. The event bubbles, so ancestors of the button can
        /// handle it.
        /// </summary>
        public event RoutedEventHandler DropDownOpened
        {
            add { AddHandler(DropDownOpenedEvent, value); }
            remove { RemoveHandler(DropDownOpenedEvent, value); }
        }

        /// <summary>
        /// Raised once each time the menu's Closed event fires. OnUnloaded also raises it when the
        /// button is unloaded while open.
        /// </summary>
        public event RoutedEventHandler DropDownClosed
        {
            add { AddHandler(DropDownClosedEvent, value); }
            remove { RemoveHandler(DropDownClosedEvent, value); }
        }

        #endregion

        #region [Dependency Properties]

        public static readonly DependencyProperty DropDownIndicatorVisibilityProperty;

        public static readonly DependencyProperty IsOpenProperty;

        public static readonly DependencyProperty DropDownButtonPositionProperty;

        public static readonly DependencyProperty DropDownPlacementProperty;

        public static readonly DependencyProperty DropDownContentProperty;

        public static readonly DependencyProperty DropDownIndicatorImageSourceProperty;

        public static readonly DependencyProperty CustomPopupPlacementCallbackProperty;

        /// <summary>
        /// Applied only to a DropDownButtonMenu built around content that is not a menu. A
        /// ContextMenu given as DropDownContent keeps its own style.
        /// </summary>
        public static readonly DependencyProperty DropDownContextMenuStyleProperty;

        #endregion

        #region [Routed Events]

        public static readonly RoutedEvent DropDownOpenedEvent;

        public static readonly RoutedEvent DropDownClosedEvent;

        #endregion

        #region [Properties]

		/// <summary>
		/// When this is non-null, the menu's placement is switched to Custom and this callback
		/// positions it, whatever DropDownPlacement says.
		/// </summary>
		public CustomPopupPlacementCallback CustomPopupPlacementCallback
		{
			get { return (CustomPopupPlacementCallback)GetValue(CustomPopupPlacementCallbackProperty); }
			set { SetValue(CustomPopupPlacementCallbackProperty, value); }
		}

        /// <summary>
        /// Gets or Sets whether the drop down is open.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the visibility of the drop down indicator.
        /// </summary>
        public Visibility DropDownIndicatorVisibility
        {
            get { return (Visibility)GetValue(DropDownIndicatorVisibilityProperty); }
            set { SetValue(DropDownIndicatorVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the position of the drop down button.
        /// </summary>
        public DropDownButtonPosition DropDownButtonPosition
        {
            get { return (DropDownButtonPosition)GetValue(DropDownButtonPositionProperty); }
            set { SetValue(DropDownButtonPositionProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the drop down placement mode.
        /// </summary>
        public PlacementMode DropDownPlacement
        {
            get { return (PlacementMode)GetValue(DropDownPlacementProperty); }
            set { SetValue(DropDownPlacementProperty, value); }
        }

        /// <summary>
        /// Content that is a ContextMenu becomes the menu itself; any other element is wrapped in a
        /// DropDownButtonMenu. Setting new content only updates the visual states and does not
        /// rebuild an existing menu. The menu picks up the new content only on a DataContext
        /// change.
        /// </summary>
        public FrameworkElement DropDownContent
        {
            get { return (FrameworkElement)GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        /// <summary>
        /// Stored here only; none of this class's own code reads it.
        /// </summary>
        public ImageSource DropDownIndicatorImageSource
        {
            get { return (ImageSource)GetValue(DropDownIndicatorImageSourceProperty); }
            set { SetValue(DropDownIndicatorImageSourceProperty, value); }
        }

        public Style DropDownContextMenuStyle
        {
            get { return (Style)GetValue(DropDownContextMenuStyleProperty); }
            set { SetValue(DropDownContextMenuStyleProperty, value); }
        }

        #endregion

        #region [Public Methods]

        /// <summary>
        /// The states are applied without transitions, so the control's first appearance is not
        /// animated. Placement is applied again here in case a ContextMenu was assigned before the
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            //Applying the current visual states.
            UpdateVisualStates(false);

            SetContextMenuPlacement(DropDownPlacement);
        }

        #endregion

        #region [Internal Methods]

        /// <summary>
        /// Does nothing while ContextMenu is null; OnContextMenuChanged calls this again once a
        /// menu is assigned. The menu always targets this button and has its drop shadow turned
        /// off.
        /// </summary>
        internal void SetContextMenuPlacement(PlacementMode placement)
        {
            if (ContextMenu != null)
            {
                ContextMenu.Placement = placement;
                ContextMenu.PlacementTarget = this;
                ContextMenu.HasDropShadow = false;

                SetCustomPopupPlacementIfNeeded();
            }
        }

	    /// <summary>
	    /// A custom callback takes precedence over the placement that was just set.
	    /// </summary>
	    private void SetCustomPopupPlacementIfNeeded()
	    {
		    if (CustomPopupPlacementCallback != null)
		    {
			    ContextMenu.Placement = PlacementMode.Custom;
				ContextMenu.CustomPopupPlacementCallback = CustomPopupPlacementCallback;
			}
	    }

	    /// <summary>
	    /// Sets one state in each group. For the common state, Disabled takes precedence over
	    /// Pressed, Pressed over MouseOver and MouseOver over Normal. Position and placement state
	    /// names are built from the enum names: Right gives "DropDownButtonAtRight" and Bottom
	    /// gives "PlacementBottom", and these always change without transitions.
	    /// </summary>
	    internal virtual void UpdateVisualStates(bool useTransitions)
        {
            //UpdateCommonState.
            if (!IsEnabled)
            {
                GoToState("Disabled", useTransitions);
            }
            else if (IsPressed)
            {
                GoToState("Pressed", useTransitions);
            }
            else if (IsMouseOver)
            {
                GoToState("MouseOver", useTransitions);
            }
            else
            {
                GoToState("Normal", useTransitions);
            }

            //UpdateFocusState.
            if (IsFocused && IsEnabled)
            {
                GoToState("Focused", useTransitions);
            }
            else
            {
                GoToState("Unfocused", useTransitions);
            }

            //Updating the "open" state.
            if (IsOpen)
            {
                GoToState("Opened", useTransitions);
            }
            else
            {
                GoToState("Closed", useTransitions);
            }

            //Placement states;
            GoToState("DropDownButtonAt" + DropDownButtonPosition.ToString(), false);
            GoToState("Placement" + DropDownPlacement.ToString(), false);
        }

        /// <summary>
        /// Returns false when the template has no state of that name, and that state group is then
        /// left unchanged.
        /// </summary>
        internal bool GoToState(string stateName, bool useTransitions)
        {
            return VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        #endregion

        #region [Protected Override Methods]

        /// <summary>
        /// Right-button presses are marked handled in the tunnelling phase, so the button and its
        /// content never see them as unhandled.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e) => e.Handled = true;

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e) => e.Handled = true;

        /// <summary>
        /// The base class raises Click and runs any Command first, and then the drop-down flips. A
        /// second click closes it again.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            //Opening/Closing the drop down.
            IsOpen = !IsOpen;
        }

        protected override AutomationPeer OnCreateAutomationPeer() => new DropDownAutomationPeer(this);
        #endregion

        #region [Protected Virtual Methods]

        protected virtual void ApplyDropDownButtonPosition() => UpdateVisualStates(false);

        /// <summary>
        /// A placement change updates both the Placement visual state and the menu's Placement.
        /// </summary>
        protected virtual void ApplyContextMenuPlacement()
        {
            UpdateVisualStates(false);
            SetContextMenuPlacement(DropDownPlacement);
        }

        protected virtual void OnDropDownPlacementChanged() => ApplyContextMenuPlacement();

        /// <summary>
        /// The static callback updates the visual states before calling this, so an override runs
        /// with the states already refreshed.
        /// </summary>
        protected virtual void OnDropDownContentChanged(object oldValue, object newValue) => UpdateVisualStates(true);

        /// <summary>
        /// The menu must exist before capture and focus are set. When the menu closes by itself,
        /// ContextMenuClosed sets IsOpen to false and this method runs with the menu already
        /// closed, so setting ContextMenu.IsOpen to false again changes nothing. If there is no
        /// content and no ContextMenu, opening still captures the mouse but shows nothing.
        /// </summary>
        protected virtual void OnIsOpenChanged(bool newValue, bool oldValue)
        {
            //Initializing the context menu.
            InitializeContextMenu();

            //Capturing the mouse according to the open state.
            if (newValue)
            {
                // SubTree capture sends mouse input to this button and the elements under it. On
                // close, capture is released only if this button still holds it, so capture held
                // by another element is not taken away.
                Mouse.Capture(this, CaptureMode.SubTree);
                ContextMenu?.Focus();
            }
            else if (Mouse.Captured == this)
            {
                Mouse.Capture(null);
            }

            //Opening the context menu.
            if (ContextMenu != null)
            {
                // Setting this to true makes the menu raise Opened, and ContextMenu_Opened turns
                // that into DropDownOpened.
                ContextMenu.IsOpen = newValue;
            }

            //Updating the view states.
            UpdateVisualStates(true);
        }

        /// <summary>
        /// Reads the ContextMenu property, which holds the new value, rather than the arguments.
        /// Removing each handler before adding it keeps a single subscription when the same menu is
        /// assigned again.
        /// </summary>
        protected virtual void OnContextMenuChanged(object oldValue, object newValue)
        {
            if (ContextMenu != null)
            {
                ContextMenu.Closed -= ContextMenuClosed;
                ContextMenu.Closed += ContextMenuClosed;
                ContextMenu.Opened -= ContextMenu_Opened;
                ContextMenu.Opened += ContextMenu_Opened;

                ApplyContextMenuPlacement();
            }
        }

        #endregion

        #region [Static Event Handlers]

        /// <summary>
        /// The static callbacks forward to the instance virtuals. The `as` check skips other types,
        /// and the new value is passed first to match OnIsOpenChanged's parameter order.
        /// </summary>
        private static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton)?.OnIsOpenChanged((bool)e.NewValue, (bool)e.OldValue);
        }

        private static void OnDropDownPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton)?.OnDropDownPlacementChanged();
        }

        private static void OnDropDownButtonPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton)?.ApplyDropDownButtonPosition();
        }

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton)?.OnContextMenuChanged(e.OldValue, e.NewValue);
        }

        private static void OnDropDownContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DropDownButton dropDownButton)
            {
                dropDownButton.UpdateVisualStates(true);
                dropDownButton.OnDropDownContentChanged(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Copies the values once, so a later font change on the button reaches the menu only when
        /// the menu is rebuilt.
        /// </summary>
        private static void CopyFontProperties(Control source, Control destination)
        {
            destination.FontFamily = source.FontFamily;
            destination.FontSize = source.FontSize;
            destination.FontStretch = source.FontStretch;
            destination.FontStyle = source.FontStyle;
            destination.FontWeight = source.FontWeight;
        }

        #endregion

        #region [Button Event Handlers]

        /// <summary>
        /// StaysOpen is cleared before IsOpen so the menu really closes on unload. The menu's Closed
        /// comes later, after its handler is removed, so an open drop-down is marked closed here.
        /// OnLoaded adds back the handlers removed here.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (ContextMenu != null)
            {
                ContextMenu.Closed -= ContextMenuClosed;
                ContextMenu.Opened -= ContextMenu_Opened;

                ContextMenu.StaysOpen = false;
                ContextMenu.IsOpen = false;

                if (IsOpen)
                {
                    ContextMenuClosed(ContextMenu, EventArgs.Empty);
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ContextMenu != null)
            {
                // Removing first keeps one subscription when the menu was built before loading.
                ContextMenu.Closed -= ContextMenuClosed;
                ContextMenu.Closed += ContextMenuClosed;
                ContextMenu.Opened -= ContextMenu_Opened;
                ContextMenu.Opened += ContextMenu_Opened;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ReInitializeContextMenu();
        }

        #endregion

        #region [Private Methods]

        /// <summary>
        /// Builds a menu only when none exists. A ContextMenu assigned directly is kept, and
        /// DropDownContent is then ignored here.
        /// </summary>
        private void InitializeContextMenu()
        {
            if (ContextMenu == null)
            {
                ReInitializeContextMenu();
            }
        }

        /// <summary>
        /// With null content this returns early, leaving any existing menu as it is and copying no
        /// fonts. In both other cases, assigning ContextMenu runs OnContextMenuChanged, which hooks
        /// Opened and Closed and applies placement.
        /// </summary>
        private void ReInitializeContextMenu()
        {
            if (DropDownContent == null)
            {
                return;
            }

            if (DropDownContent is ContextMenu contextMenu)
            {
                ContextMenu = contextMenu;
            }
            else
            {
                // Other content becomes the only item of a new menu on every rebuild; the old menu
                // lets go of it first, since it can have only one parent. The menu is outside the
                // button's tree, so the DataContext is handed over explicitly.
                if (ContextMenu is DropDownButtonMenu oldMenu)
                {
                    oldMenu.ItemsSource = null;
                }

                // Placement is applied through OnContextMenuChanged as soon as the menu is
                // assigned, before the items and style are set below.
                ContextMenu = new DropDownButtonMenu();

                //Initializing the drop down context menu.
                DropDownContent.DataContext = DataContext;
                ContextMenu.ItemsSource = new List<FrameworkElement>() { DropDownContent };

                //Setting the style.
                ContextMenu.Style = DropDownContextMenuStyle;
            }

            // copy font settings from control to its context menu
            CopyFontProperties(this, ContextMenu);
        }

        #endregion

        #region [ContextMenu Event Handlers]

        /// <summary>
        /// Takes plain EventArgs so OnUnloaded can call it directly with EventArgs.Empty. Setting
        /// IsOpen to false runs OnIsOpenChanged, which releases the mouse capture. When IsOpen is
        /// already false, only DropDownClosed is raised, so it fires once per close of the menu.
        /// </summary>
        private void ContextMenuClosed(object sender, EventArgs e)
        {
            IsOpen = false;
            this.RaiseEvent(new RoutedEventArgs(DropDownClosedEvent, this));
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e) => this.RaiseEvent(new RoutedEventArgs(DropDownOpenedEvent, this));

        #endregion
    }
}
