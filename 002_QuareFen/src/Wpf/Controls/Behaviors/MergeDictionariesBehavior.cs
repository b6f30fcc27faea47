/*
 * Lets markup attach a list of resource dictionary paths to an element. Setting the list hooks the
 * element's Loaded event. On load, the handler builds one ResourceDictionary per path and appends
 * it to the element's merged dictionaries. The handler then unhooks itself, so each hook runs
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace QuareFen.Wpf.Controls.Behaviors;

public class MergeDictionariesBehavior
{
    public static readonly DependencyProperty ResourcePathsProperty =
            DependencyProperty.RegisterAttached("ResourcePaths", typeof(IEnumerable<string>), typeof(MergeDictionariesBehavior), new PropertyMetadata(OnResourcePathsChanged));

    public static IEnumerable<string> GetResourcePaths(DependencyObject obj)
    {
        return (IEnumerable<string>)obj.GetValue(ResourcePathsProperty);
    }

    public static void SetResourcePaths(DependencyObject obj, IEnumerable value)
    {
        obj.SetValue(ResourcePathsProperty, value);
    }

    private static void OnResourcePathsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a non-null string sequence on a FrameworkElement hooks Loaded; null or any other
        // element type does nothing.
        if (e.NewValue is IEnumerable<string> _ && d is FrameworkElement element)
        {
            element.Loaded += Element_Loaded;
        }
    }

    private static void Element_Loaded(object sender, RoutedEventArgs e)
    {
        FrameworkElement element = sender as FrameworkElement;
        element.Loaded -= Element_Loaded;

        // This reads the value at load time, not the one passed to the change callback, so the
        // last list set before Loaded is used.
        var resourcesPaths = (IEnumerable<string>)element.GetValue(ResourcePathsProperty);

        foreach (string path in resourcesPaths)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            // The Uri(string) constructor needs an absolute URI, so a relative path throws
            // UriFormatException.
            resourceDictionary.Source = new System.Uri(path);
            element.Resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
