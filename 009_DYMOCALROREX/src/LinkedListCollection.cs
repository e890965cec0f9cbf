/*
 * Observable list of LinkedListItem entries. GetItem scans it in order and returns the first item
 * whose ToString equals the name, by case-sensitive comparison, or null if none does.
 */
using System.Collections.ObjectModel;

namespace DYMO.CALROREX
{
    public class LinkedListCollection : ObservableCollection<LinkedListItem>
    {        
        public LinkedListItem GetItem(string objectName)
        {
            foreach (LinkedListItem item in this)
            {
                if (item.ToString() == objectName)
                    return item;
            }
            return null;
        }
    }
}
