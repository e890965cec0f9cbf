/*
 * Extension methods that walk the WPF visual tree through VisualTreeHelper. Parent searches go
 * upward and start at the element's parent. Child searches go depth-first and return the first
 * match found, while the collection methods gather every match. When a name is given, an element
 * matches only if it is a FrameworkElement whose Name equals it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>
    /// Searches up and down the visual tree for elements of a type, optionally by name.
    /// </summary>
    public static class VisualTreeHelpers
    {
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            return FindVisualParent<T>(child, null);
        }

        public static T FindVisualParent<T>(this DependencyObject child, string name) where T : DependencyObject
        {
            // The search starts at the parent, so the element itself is never returned even when
            // it matches. A null child gives null.
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null)
            {
                T found = parent as T;
                // With a name given, a T that is not a FrameworkElement has a null Name and never
                // matches. A null name accepts any T.
                if (found != null && (name == null || (found as FrameworkElement)?.Name == name))
                    return found;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        public static FrameworkElement FindVisualParent(this DependencyObject child, string name)
        {
            return FindVisualParent<FrameworkElement>(child, name);
        }

        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            return FindVisualChild<T>(parent, null);
        }

        public static T FindVisualChild<T>(this DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent == null)
                return null;
            // Depth-first order: each child is tested, then its whole subtree is searched before
            // its next sibling. For a panel holding a border with a nested TextBox and, after it,
            // a sibling TextBox, the nested TextBox is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found != null && (name == null || (found as FrameworkElement)?.Name == name))
                    return found;
                found = FindVisualChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>The first descendant of the given type (or a type derived from it).</summary>
        public static DependencyObject FindVisualChild(this DependencyObject parent, Type type)
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // IsInstanceOfType also accepts derived types. A child that matches is returned
                // without its subtree being searched.
                DependencyObject found = type.IsInstanceOfType(child) ? child : FindVisualChild(child, type);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The parent is typed as object. Anything that is not a DependencyObject gives an empty
        /// list, never null.
        /// </summary>
        public static List<T> GetVisualChildCollection<T>(this object parent) where T : Visual
        {
            List<T> list = new List<T>();
            GetVisualChildCollection(parent as DependencyObject, list);
            return list;
        }

        public static IEnumerable<T> FindVisualChildCollection<T>(this DependencyObject parent) where T : Visual
        {
            return GetVisualChildCollection<T>(parent);
        }

        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> list) where T : Visual
        {
            if (parent == null)
                return;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A match is added before its subtree is searched. The list is therefore in
                // pre-order and also holds matches nested inside other matches.
                if (child is T)
                    list.Add((T)child);
                GetVisualChildCollection(child, list);
            }
        }
    }
}
