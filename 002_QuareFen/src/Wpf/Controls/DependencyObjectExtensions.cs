/*
 * Walks WPF element trees in both directions. GetParents climbs one ancestor at a time through the
 * private GetParent step, which tries the visual parent and falls back to the logical Parent,
 * while ChildrenOfType recurses down the visual tree only. ParentOfType and FindChildByType take
 * the first match from these lazy sequences, so the walk stops as soon as a match is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    public static class DependencyObjectExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element)
            where T : DependencyObject
        {
            if (element == null)
                return default(T);

            // Ancestors come nearest first, so this returns the closest ancestor of type T and
            // never the element itself; a null element gives null rather than an exception.
            return element.GetParents().OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject element)
        {
            // Because this is an iterator, the null check runs only when enumeration starts, not
            // when GetParents is called.
            var element1 = element ?? throw new ArgumentNullException(nameof(element));

            while (true)
            {
                DependencyObject parent = element1.GetParent();
                if (parent == null)
                    break;
                yield return parent;
                element1 = parent;
            }
        }

        /// <summary>
        /// The descendants of the given type in the visual tree, depth first; the element itself
        /// is not included.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element)
            where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T typedChild)
                    yield return typedChild;
                foreach (T descendant in child.ChildrenOfType<T>())
                    yield return descendant;
            }
        }

        /// <summary>
        /// The first descendant of the given type in the visual tree, or null.
        /// </summary>
        public static T FindChildByType<T>(this DependencyObject element)
            where T : DependencyObject
        {
            return element.ChildrenOfType<T>().FirstOrDefault();
        }

        private static DependencyObject GetParent(this DependencyObject element)
        {
            DependencyObject dependencyObject = null;
            try
            {
                // VisualTreeHelper.GetParent throws InvalidOperationException for objects that are
                // not Visual or Visual3D, such as content elements; that case falls through to the
                // logical parent below.
                dependencyObject = VisualTreeHelper.GetParent(element);
            }
            catch (InvalidOperationException)
            {
                dependencyObject = null;
            }

            if (dependencyObject == null)
            {
                if (element is FrameworkElement frameworkElement)
                    dependencyObject = frameworkElement.Parent;
                else if (element is FrameworkContentElement frameworkContentElement)
                    dependencyObject = frameworkContentElement.Parent;
            }

            return dependencyObject;
        }
    }
}
