/*
 * A list view style whose default style and item container style are found through component
 * resource keys, built from the runtime type with the names ImageView and ImageViewItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.LM500TS.Views
{
    public class ImageView : ViewBase
    {
        protected override object DefaultStyleKey
        {
            get
            {
                return new ComponentResourceKey(GetType(), "ImageView");
            }
        }
        protected override object ItemContainerDefaultStyleKey
        {
            get
            {
                return new ComponentResourceKey(GetType(), "ImageViewItem");
            }
        }

    }

}
