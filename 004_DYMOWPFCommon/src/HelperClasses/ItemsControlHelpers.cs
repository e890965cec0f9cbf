/*
 * Finds the generated container for a data item in a nested ItemsControl such as a TreeView by a
 * depth-first search, recording the chain of parent containers so callers can expand that chain
 * and set the item's selection.
 */
#region Usings

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>
    /// Provides extension methods for ItemsControl class and deriveds.
    /// </summary>
    public static class ItemsControlHelpers
    {
        /// <summary>
        /// Expands all items to root for items for specified item and select it.
        /// </summary>
        public static void ExpandAndSelectItem(this ItemsControl itemsCtrl, object item)
        {
            // Get hierarchy of items from bottom to top
            List<DependencyObject> pathItems = new List<DependencyObject>();
            // pathItems fills innermost parent first, because each level adds its container only
            // after the deeper call has succeeded; the found container itself is not in the list,
            // so it is selected but not expanded.
            DependencyObject itemContainer = GetContainerFromItem(itemsCtrl, item, pathItems);
            if (itemContainer != null)
                itemContainer.SetValue(TreeViewItem.IsSelectedProperty, true);
            foreach (DependencyObject containerObj in pathItems)
            {
                containerObj.SetValue(TreeViewItem.IsExpandedProperty, true);
            }
        }

        public static void UnselectItem(this ItemsControl itemsCtrl, object item)
        {
            DependencyObject itemContainer = GetContainerFromItem(itemsCtrl, item, null);
            if (itemContainer != null)
                itemContainer.SetValue(TreeViewItem.IsSelectedProperty, false);
        }

        /// <summary>
        /// Gets visual container while building the path to it.
        /// </summary>
        public static DependencyObject GetContainerFromItem(this ItemsControl itemsCtrl, object item, List<DependencyObject> pathItems)
        {
            if (itemsCtrl == null)
                return null;

            // ContainerFromItem gives null for items whose container has not been generated, so
            // items inside collapsed or not yet realized branches are not found.
            DependencyObject itemContainer = itemsCtrl.ItemContainerGenerator.ContainerFromItem(item);
            if (itemContainer == null)
            {
                foreach (var containerItem in itemsCtrl.Items)
                {
                    ItemsControl subItemsCtrl = containerItem as ItemsControl;
                    if (subItemsCtrl == null)
                    {
                        // Items that are data rather than controls are mapped to their generated
                        // container; if that is not an ItemsControl, the recursive call gets null
                        // and returns null at once.
                        subItemsCtrl = itemsCtrl.ItemContainerGenerator.ContainerFromItem(containerItem) as ItemsControl;
                    }
                    itemContainer = GetContainerFromItem(subItemsCtrl, item, pathItems);
                    if (itemContainer != null)
                    {
                        if (itemsCtrl != null && pathItems != null)
                            pathItems.Add(subItemsCtrl);
                        return itemContainer;
                    }
                }
            }
            return itemContainer;
        }
    }
}
