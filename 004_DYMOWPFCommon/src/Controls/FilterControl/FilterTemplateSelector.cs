using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public class FilterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DetailsTemplate { get; set; }
        public DataTemplate PreviewTemplate { get; set; }

        /// <summary>
        /// Any mode other than Details uses PreviewTemplate. A null item, or one that is not
        /// IFilterData, falls back to DetailsTemplate.
        /// </summary>
        public override DataTemplate  SelectTemplate(object item, DependencyObject container)
        {
            IFilterData data = item as IFilterData;
            if (data != null)
            {
                if (data.Mode != EFilterSelectionMode.Details)
                {
                    return PreviewTemplate;
                }
                else
                {
                    return DetailsTemplate;
                }
            }
            else return DetailsTemplate;
        }
    }
}
