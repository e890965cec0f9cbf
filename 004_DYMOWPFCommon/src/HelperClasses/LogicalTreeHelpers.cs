/*
 * Searches the WPF logical tree downward for a child by exact type or by assignable type, and
 * upward for an ancestor of a given type. Both child searches are depth-first: each child is
 * tested before its own subtree, and the first match wins. A match deep under an earlier sibling
 * therefore beats a direct child that comes later, and logical children that are not
 * DependencyObjects, such as strings, are neither tested nor searched.
 */
using System.Collections;
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class LogicalTreeHelpers
    {
        public static object FindLogicalChild(DependencyObject obj, System.Type childType)
        {
            IEnumerable childList = LogicalTreeHelper.GetChildren(obj);

            foreach (object item in childList)
            {
                DependencyObject child = item as DependencyObject;
                if (child != null)
                {
                    // This is an exact type comparison, so subclasses of childType do not match.
                    // The generic overload uses is and does match derived types.
                    if (child.GetType().Equals(childType))
                        return child;

                    object childchild = FindLogicalChild(child, childType);
                    if (childchild != null)
                        return childchild;
                }
            }

            return null;
        }

        public static T FindLogicalChild<T>(DependencyObject obj) where T : DependencyObject
        {
            IEnumerable childList = LogicalTreeHelper.GetChildren(obj);

            foreach (object item in childList)
            {
                DependencyObject child = item as DependencyObject;
                if (child != null)
                {
                    if (child is T)
                        return (T)child;

                    T childchild = FindLogicalChild<T>(child);
                    if (childchild != null)
                        return childchild;
                }
            }

            return null;
        }

        public static T FindLogicalParent<T>(DependencyObject obj) where T : DependencyObject
        {
            // The search starts at obj's parent, so obj itself is never returned even if it is a
            // T. The result is null when no ancestor matches.
            DependencyObject parent = LogicalTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is T)
                    break;

                parent = LogicalTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    }
}
