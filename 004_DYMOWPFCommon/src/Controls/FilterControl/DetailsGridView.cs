/*
 * Adds a row-details template to a GridView and hands it to each row container as that container
 * is prepared, so the item's own template can read the template from the ListViewItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public class DetailsGridView : GridView
    {
        public static readonly DependencyProperty RowDetailsTemplateProperty =
            DependencyProperty.Register("RowDetailsTemplate",
                                        typeof(DataTemplate),
                                        typeof(DetailsGridView),
                                        new UIPropertyMetadata());
        
        public DataTemplate RowDetailsTemplate
        {
            get { return GetValue(RowDetailsTemplateProperty) as DataTemplate; }
            set { SetValue(RowDetailsTemplateProperty, value);}
        }

        protected override void PrepareItem(ListViewItem item)
        {
            base.PrepareItem(item);
            // Stored on the item under the same property and read from this view when the item is
            // prepared; items prepared before a later change keep the old template.
            item.SetValue(RowDetailsTemplateProperty, GetValue(RowDetailsTemplateProperty));
        }

    }
}
