/*
 * Decides for a multi-binding whether a list item's button shows: shown whenever the first value
 * is true, otherwise only for the item at index 0 of its owning ListView.
 */
#region Imports
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
#endregion
namespace DYMO.WPFCommon.ValueConverters
{
   /// <summary>
   /// A multi bool converter used to hide the scroller for Book-mark famility dialog
   /// </summary>
   public class MultiBoolConverter : IMultiValueConverter
   {
      /// <inheritdoc />
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         bool bShowButton = false;

         bool bAlwaysShowScoller = false;

            try
            {
                // A first value that isn't a boolean, such as DependencyProperty.UnsetValue before
                // the binding resolves, throws here and makes the converter return true.
                bAlwaysShowScoller = (bool)values[0];
            }
            catch (InvalidCastException)
            {
                return true;
            }
       

         if (bAlwaysShowScoller == true)
         {
            bShowButton = true;
         }
         else
         {
            // The second value must be a ListViewItem; an item whose container isn't a ListView,
            // or whose index is -1 or above 0, stays hidden.
            var currentListViewItem = (ListViewItem)values[1];
            var parentObj = ItemsControl.ItemsControlFromItemContainer(currentListViewItem) as ListView;
            int index = 0;
            if (parentObj != null)
            {
               index = parentObj.ItemContainerGenerator.IndexFromContainer(currentListViewItem);
               if (index == 0)
               {
                  bShowButton = true;
               }
            }
         }
         return bShowButton;
      }
      /// <inheritdoc />
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
