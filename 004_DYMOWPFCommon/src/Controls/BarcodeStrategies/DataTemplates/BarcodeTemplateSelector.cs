using System;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies.DataTemplates
{
    /// <summary>
    /// A template selector that selects between a 1D or 2D template
    /// </summary>
    public class BarcodeTemplateSelector: DataTemplateSelector
    {
        #region BarcodeTemplateSelector constructor

        /// <summary>
        /// BarcodeTemplateSelector constructor that pulls from the barcode templates Uri
        /// </summary>
        public BarcodeTemplateSelector()
        {
            // The templates are loaded once per selector from the shared pack URI. A missing key
            // leaves the field null because of the "as" cast.
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri(BARCODE_TEMPLATES_URI);
            _linearTemplate = dictionary["LinearBarcodeTemplate"] as DataTemplate;
            _2DTemplate = dictionary["TwoDBarcodeTemplate"] as DataTemplate;
        }

        /// <summary>
        /// SelectTemplate method
        /// </summary>
        /// <param name="item">Item to be selected</param>
        /// <param name="container">DependencyObject container</param>
        /// <returns>returns a DataTemplate that selects between a 1D or 2D BarcodeStrategy</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // A non-null item that is not a BarcodeStrategy makes strategy null, and the next
                // line then throws.
                BarcodeStrategy strategy = item as BarcodeStrategy;
                // Every type not reported as 2D gets the linear template.
                if (!strategy.BarcodeType.Is2D())
                {
                    return _linearTemplate;
                }
                return _2DTemplate;
            }
            // A null item falls back to the default WPF selection.
            return base.SelectTemplate(item, container);
        }
        #endregion

        #region BarcodeTemplateSelector data

        private static readonly String BARCODE_TEMPLATES_URI = "pack://application:,,,/DYMO.WPFCommon;component/Controls/BarcodeStrategies/DataTemplates/BarcodeDataTemplates.xaml";
        private DataTemplate _linearTemplate;
        private DataTemplate _2DTemplate;

        #endregion
    }
}
