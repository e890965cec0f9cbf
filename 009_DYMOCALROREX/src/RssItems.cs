using System.Collections;
using System;

namespace DYMO.CALROREX
{


[Serializable()]
public class RssItems : CollectionBase
{



    #region "methods"

    public void Add(RssItem rssItem) {
        List.Add(rssItem);
    }

    /// <summary>
    /// Returns false for an index outside 0..Count-1 instead of throwing.
    /// </summary>
    public bool Remove(int index) {
        // Check to see if there is an item at the supplied index.
            if ((index > Count - 1) || (index < 0))
            {
                return false;
            }
            else
            {
                List.RemoveAt(index);
                return true;
            }
    }


    private RssItem getItem(int Index)
    {
        // The appropriate item is retrieved from the List object and
        // explicitly cast to the RssItem type, then returned to the 
        // caller.
        return (RssItem) List[Index];
    }
    
    #endregion "methods"

    /// <summary>
    /// Read-only. An index out of range throws from the underlying list.
    /// </summary>
    public RssItem this[int item]
    {
        get { return getItem(item); }
    }
    
}

}
