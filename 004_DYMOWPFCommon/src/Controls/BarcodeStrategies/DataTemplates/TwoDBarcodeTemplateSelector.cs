using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies.DataTemplates
{
    /// <summary>
    /// A template selector that selects between PDF417 or other 2D templates
    /// </summary>
    public class TwoDBarcodeTemplateSelector : DataTemplateSelector
    {
        #region TwoDBarcodeTemplateSelector constructor

        /// <summary>
        /// Constructor for the TwoDBarcodeTemplateSelector class
        /// </summary>
        public TwoDBarcodeTemplateSelector()
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri(BARCODE_TEMPLATES_URI);
            _pdf417Template = dictionary["PDF417Template"] as DataTemplate;
            _qrcodeTemplate = dictionary["QRCodeTemplate"] as DataTemplate;
        }

        /// <summary>
        /// SelectTemplate method
        /// </summary>
        /// <param name="item">Item to be selected</param>
        /// <param name="container">DependencyObject container</param>
        /// <returns>returns a DataTemplate that selects between a PDF417 and a QR Code template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // Any other non-null item, including other 2D strategies, gets the QR code
                // template.
                return item is PDF417Strategy ? _pdf417Template : _qrcodeTemplate;
            }
            return base.SelectTemplate(item, container);
        }
        #endregion

        #region TwoDBarcodeTemplateSelector data

        private static readonly String BARCODE_TEMPLATES_URI = "pack://application:,,,/DYMO.WPFCommon;component/Controls/BarcodeStrategies/DataTemplates/BarcodeDataTemplates.xaml";
        private DataTemplate _pdf417Template;
        private DataTemplate _qrcodeTemplate;

        #endregion
    }
}
