/*
 * A title bar control whose template supplies the window buttons by name. Each time the template
 * is applied, it looks up those buttons and a system-menu element, keeping the buttons in a map
 * keyed by ButtonType. The HideInactiveButtons callback uses that map to collapse or restore the
 * minimize and maximize buttons. It waits for Loaded if the control is not loaded yet. Presses on
 * the system-menu element either close the window on a left double-click or run the ShowSystemMenu
 * command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuareFen.Wpf.Windows;

namespace QuareFen.Wpf.Controls;

public class StandardTitleBar : ContentControl
{
    /// <summary>
    /// This is filled by OnApplyTemplate and holds only the buttons the current template provides,
    /// so every lookup checks ContainsKey first.
    /// </summary>
    private Dictionary<ButtonType, Button> parts = new Dictionary<ButtonType, Button>();
    private FrameworkElement sysMenuElement;

    public static readonly DependencyProperty IsFullScreenSupportedProperty = DependencyProperty.Register(nameof(IsFullScreenSupported), typeof(bool), typeof(StandardTitleBar), new PropertyMetadata(true));
    public static readonly DependencyProperty CloseButtonStyleProperty = DependencyProperty.Register(nameof(CloseButtonStyle), typeof(Style), typeof(StandardTitleBar));
    public static readonly DependencyProperty MinimizeButtonStyleProperty = DependencyProperty.Register(nameof(MinimizeButtonStyle), typeof(Style), typeof(StandardTitleBar));
    /// <summary>
    /// This is set on the title bar from outside. The HideInactiveButtons callback reads it to find
    /// the window whose styles decide whether buttons are hidden.
    /// </summary>
    public static readonly DependencyProperty ParentWindowProperty = DependencyProperty.RegisterAttached("ParentWindow", typeof(ChromeWindow), typeof(StandardTitleBar));
    public static readonly DependencyProperty WindowButtonsContentProperty = DependencyProperty.Register(nameof(WindowButtonsContent), typeof(object), typeof(ContentControl));
    public static readonly DependencyProperty HideInactiveButtonsProperty =
        DependencyProperty.Register(nameof(HideInactiveButtons), typeof(bool), typeof(StandardTitleBar)
            , new PropertyMetadata(false, OnHideInactiveButtonsPropertyChanged));

    /// <summary>
    /// Maps each ButtonType to the element name a template must give that button. A name missing
    /// from the template is skipped rather than treated as an error.
    /// </summary>
    private static Dictionary<ButtonType, string> buttonsParts = new Dictionary<ButtonType, string>()
    {
        {
            ButtonType.FullScreenButton, "PART_FullScreenButton"
        }
        ,
        {
            ButtonType.ReverseFullScreenButton, "PART_ReverseFullScreenButton"
        }
        ,
        {
            ButtonType.MinimizeButton, "PART_MinimizeButton"
        }
        ,
        {
            ButtonType.MaximizeButton, "PART_MaximizeButton"
        }
        ,
        {
            ButtonType.ReverseMaximizeButton, "PART_ReverseMaximizeButton"
        }
        ,
        {
            ButtonType.CloseButton, "PART_CloseButton"
        }
    };

    public bool HideInactiveButtons
    {
        get
        {
            return (bool)GetValue(HideInactiveButtonsProperty);
        }
        set
        {
            SetValue(HideInactiveButtonsProperty, value);
        }
    }

    public bool IsFullScreenSupported
    {
        get
        {
            return (bool)GetValue(IsFullScreenSupportedProperty);
        }
        set
        {
            SetValue(IsFullScreenSupportedProperty, value);
        }
    }

    public Style CloseButtonStyle
    {
        get
        {
            return (Style)GetValue(CloseButtonStyleProperty);
        }
        set
        {
            SetValue(CloseButtonStyleProperty, value);
        }
    }

    public Style MinimizeButtonStyle
    {
        get
        {
            return (Style)GetValue(MinimizeButtonStyleProperty);
        }
        set
        {
            SetValue(MinimizeButtonStyleProperty, value);
        }
    }

    /// <summary>
    /// Held in WindowButtonsContentProperty, apart from Content, so the title bar can show both.
    /// </summary>
    [Bindable(true)]
    public object WindowButtonsContent
    {
        get => GetValue(WindowButtonsContentProperty);
        set => SetValue(WindowButtonsContentProperty, value);
    }

    public static void SetParentWindow(UIElement element, ChromeWindow value)
    {
        element.SetValue(ParentWindowProperty, value);
    }

    public static ChromeWindow GetParentWindow(UIElement element)
    {
        return (ChromeWindow)element.GetValue(ParentWindowProperty);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Cleared first, so applying the template again holds only the new template's buttons.
        parts.Clear();
        foreach (ButtonType button in buttonsParts.Keys)
        {
            // The pattern match skips names that are absent or that name an element that is not a
            // Button.
            if (GetTemplateChild(buttonsParts[button]) is Button buttonObject)
            {
                parts.Add(button, buttonObject);
            }
        }

        // This is null when the template has no PART_SysMenu element, and then no mouse handlers
        // are attached.
        sysMenuElement = GetTemplateChild("PART_SysMenu") as FrameworkElement;

        if (sysMenuElement != null)
        {
            sysMenuElement.MouseLeftButtonDown += SysMenuElement_MouseButtonDown;
            sysMenuElement.MouseRightButtonDown += SysMenuElement_MouseButtonDown;
        }
    }

    private static void OnHideInactiveButtonsPropertyChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        StandardTitleBar titleBarControl = d as StandardTitleBar;
        // The update runs at once if the control is loaded, otherwise on the first Loaded, after
        // the template's buttons are normally in the map.
        titleBarControl.ExecuteIfLoadedOrDeferExecutionUntilLoaded(() =>
        {
            if (titleBarControl != null)
            {
                if ((bool)e.NewValue)
                {
                    // Buttons are hidden only when the parent window is an OfficeSuiteWindow whose
                    // ChromeWindowStyles lack HasMinimizeButton, and then minimize and maximize
                    // are collapsed together. With no parent window, or a window of another type,
                    // true leaves the buttons as they are.
                    if (GetParentWindow(titleBarControl) is OfficeSuiteWindow window && !window.ChromeWindowStyles.HasFlag(ChromeWindowStyles.HasMinimizeButton))
                    {
                        titleBarControl.SetVisibilityToCollapsed(ButtonType.MinimizeButton);
                        titleBarControl.SetVisibilityToCollapsed(ButtonType.MaximizeButton);
                    }
                }
                else
                {
                    // ClearValue removes any local value, so Visibility is again taken from
                    // styles, the template or the default.
                    titleBarControl.ResetVisibility(ButtonType.MinimizeButton);
                    titleBarControl.ResetVisibility(ButtonType.MaximizeButton);
                }
            }
        });
    }

    /// <summary>
    /// Both mouse buttons route here. A left double-click closes the window. A single left press
    /// opens the system menu with a null parameter. A press where the left button is not down, such
    /// as a right press, opens it at the pointer position relative to the window.
    /// </summary>
    private void SysMenuElement_MouseButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Window.GetWindow returns null when the control is not inside a window, and the press is
        // then ignored.
        Window window = Window.GetWindow(this);
        if (window != null)
        {
            if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                SystemCommands.CloseWindow(window);
            }
            else
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ChromeWindowCommands.ShowSystemMenu.Execute(null, this);
                }
                else
                {
                    ChromeWindowCommands.ShowSystemMenu.Execute(e.GetPosition(window), this);
                }
            }
        }
    }

    private void ExecuteIfLoadedOrDeferExecutionUntilLoaded(Action action)
    {
        if (IsLoaded)
        {
            action.Invoke();
        }
        else
        {
            // The variable is declared before it is assigned so the lambda can refer to itself.
            // The handler removes itself before running, so a deferred action runs once, on the
            // first Loaded only.
            RoutedEventHandler eventHandler = null;
            eventHandler = (object s, RoutedEventArgs e) =>
            {
                Loaded -= eventHandler;
                action.Invoke();
            };
            Loaded += eventHandler;
        }
    }

    private void SetVisibilityToCollapsed(ButtonType buttonType)
    {
        if (parts.ContainsKey(buttonType))
        {
            // SetCurrentValue changes the effective value without replacing the button's value
            // source, so a binding on Visibility is kept.
            parts[buttonType].SetCurrentValue(VisibilityProperty, Visibility.Collapsed);
        }
    }

    private void ResetVisibility(ButtonType buttonType)
    {
        if (parts.ContainsKey(buttonType))
        {
            parts[buttonType].ClearValue(VisibilityProperty);
        }
    }

    /// <summary>
    /// These are the keys of buttonsParts and parts; the enum is private, so only this class uses
    /// it.
    /// </summary>
    private enum ButtonType
    {
        FullScreenButton,
        ReverseFullScreenButton,
        MinimizeButton,
        MaximizeButton,
        ReverseMaximizeButton,
        CloseButton
    }
}
