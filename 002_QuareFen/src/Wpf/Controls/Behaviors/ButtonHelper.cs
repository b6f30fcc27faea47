/*
 * Declares six attached properties that buttons can carry for styles and templates to read: corner
 * radius, image, icon-only flag, no-states flag, rotate-icon-when-checked flag and disabled
 * opacity. None has a change callback, so setting one only stores the value on the object and
 * changes nothing here by itself. Each property has a static Get/Set pair, which is the naming WPF
 * needs to use an attached property from XAML.
 */
using System.Windows;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls.Behaviors;

public static class ButtonHelper
{
    /// <summary>
    /// An object that never sets this reads a uniform radius of 0, meaning square corners.
    /// </summary>
    public static readonly DependencyProperty BorderCornerRadiusProperty =
            DependencyProperty.RegisterAttached("BorderCornerRadius", typeof(CornerRadius), typeof(ButtonHelper), new PropertyMetadata(new CornerRadius(0)));

    /// <summary>
    /// No metadata is given, so an unset value reads as null and GetImageSource returns null.
    /// </summary>
    public static readonly DependencyProperty ImageSourceProperty =
        DependencyProperty.RegisterAttached("ImageSource", typeof(ImageSource), typeof(ButtonHelper));

    /// <summary>
    /// No metadata is given, so the default is the bool default of false, the same as NoStates.
    /// </summary>
    public static readonly DependencyProperty IconOnlyProperty =
        DependencyProperty.RegisterAttached("IconOnly", typeof(bool), typeof(ButtonHelper));

    public static readonly DependencyProperty NoStatesProperty =
        DependencyProperty.RegisterAttached("NoStates", typeof(bool), typeof(ButtonHelper), new PropertyMetadata(false));

    public static readonly DependencyProperty RotateIconCheckedStateProperty =
        DependencyProperty
            .RegisterAttached("RotateIconCheckedState", typeof(bool), typeof(ButtonHelper), new PropertyMetadata(false));

    /// <summary>
    /// The default is 0.5. No validation callback is registered, so any double is stored as given,
    /// including negative values or values above 1.
    /// </summary>
    public static readonly DependencyProperty DisabledOpacityProperty =
        DependencyProperty
            .RegisterAttached("DisabledOpacity", typeof(double), typeof(ButtonHelper), new PropertyMetadata(0.5));

    /// <summary>
    /// Each getter's cast matches the type given at registration, and SetValue rejects values of
    /// any other type.
    /// </summary>
    public static void SetRotateIconCheckedState(DependencyObject obj, bool value)
    {
        obj.SetValue(RotateIconCheckedStateProperty, value);
    }

    public static bool GetRotateIconCheckedState(DependencyObject obj)
    {
        return (bool)obj.GetValue(RotateIconCheckedStateProperty);
    }

    public static double GetDisabledOpacity(DependencyObject obj)
    {
        return (double)obj.GetValue(DisabledOpacityProperty);
    }

    public static void SetDisabledOpacity(DependencyObject obj, double value)
    {
        obj.SetValue(DisabledOpacityProperty, value);
    }

    public static bool GetNoStates(DependencyObject obj)
    {
        return (bool)obj.GetValue(NoStatesProperty);
    }

    public static void SetNoStates(DependencyObject obj, bool value)
    {
        obj.SetValue(NoStatesProperty, value);
    }

    public static ImageSource GetImageSource(DependencyObject obj)
    {
        return (ImageSource)obj.GetValue(ImageSourceProperty);
    }

    public static void SetImageSource(DependencyObject obj, ImageSource value)
    {
        obj.SetValue(ImageSourceProperty, value);
    }

    public static CornerRadius GetBorderCornerRadius(DependencyObject obj)
    {
        return (CornerRadius)obj.GetValue(BorderCornerRadiusProperty);
    }

    public static void SetBorderCornerRadius(DependencyObject obj, CornerRadius value)
    {
        obj.SetValue(BorderCornerRadiusProperty, value);
    }

    public static bool GetIconOnly(DependencyObject obj)
    {
        return (bool)obj.GetValue(IconOnlyProperty);
    }

    public static void SetIconOnly(DependencyObject obj, bool value)
    {
        obj.SetValue(IconOnlyProperty, value);
    }
}
