/*
 * Picks the WPF data template for a QR code type strategy by the item's runtime class. The
 * constructor loads one resource dictionary and copies six named templates into fields.
 * SelectTemplate then tests the item against six strategy classes and returns the matching field.
 * Items that are not a QRCodeTypeStrategy, including null, go to the base selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies.DataTemplates
{
    /// <summary>
    /// A template selector that selects between QR Code types
    /// </summary>
    public class QRCodeTypeTemplateSelector : DataTemplateSelector
    {
        #region QRCodeTypeTemplateSelector constructor

        /// <summary>
        /// Constructor for the QRCodeTypeTemplateSelector class
        /// </summary>
        public QRCodeTypeTemplateSelector()
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            // Setting Source loads the XAML, so each new selector parses the dictionary again.
            resourceDictionary.Source = new Uri(BARCODE_TEMPLATES_URI);
            // A missing key or an entry that is not a DataTemplate leaves the field null; that
            // null is then returned for the matching strategy.
            _textTemplate = resourceDictionary["QRCodeTextTemplate"] as DataTemplate;
            _phoneTemplate = resourceDictionary["QRCodePhoneTemplate"] as DataTemplate;
            _emailTemplate = resourceDictionary["QRCodeEmailTemplate"] as DataTemplate;
            _smsTemplate = resourceDictionary["QRCodeSMSTemplate"] as DataTemplate;
            _vcardTemplate = resourceDictionary["QRCodeVCardTemplate"] as DataTemplate;
            _webpageTemplate = resourceDictionary["QRCodeWebPageTemplate"] as DataTemplate;
        }

        /// <summary>
        /// SelectTemplate method
        /// </summary>
        /// <param name="item">Item to be selected</param>
        /// <param name="container">DependencyObject container</param>
        /// <returns>returns a DataTemplate that selects between different types of QR Code templates</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This stays null when the item is a QRCodeTypeStrategy but none of the six classes
            // below. In that case the method returns null rather than deferring to the base
            // selector.
            DataTemplate template = null;
            if (item != null && item is QRCodeTypeStrategy)
            {
                // Tests run in order and the first match wins, so a class that matches two tests
                // gets the earlier template.
                if (item is QRCodeTextStrategy)
                {
                    template = _textTemplate;
                }
                else if (item is QRCodePhoneStrategy)
                {
                    template = _phoneTemplate;
                }
                else if (item is QRCodeEmailStrategy)
                {
                    template = _emailTemplate;
                }
                else if (item is QRCodeSMSStrategy)
                {
                    template = _smsTemplate;
                }
                else if (item is QRCodeVCardStrategy)
                {
                    template = _vcardTemplate;
                }
                else if (item is QRCodeWebPageStrategy)
                {
                    template = _webpageTemplate;
                }
            }
            else
            {
                template = base.SelectTemplate(item, container);
            }
            return template;
        }
        #endregion

        #region QRCodeTypeTemplateSelector data

        /// <summary>
        /// This is the same dictionary URI that the linear/2D and PDF417/QR selectors load.
        /// </summary>
        private static readonly String BARCODE_TEMPLATES_URI = "pack://application:,,,/DYMO.WPFCommon;component/Controls/BarcodeStrategies/DataTemplates/BarcodeDataTemplates.xaml";

        private DataTemplate _textTemplate;
        private DataTemplate _phoneTemplate;
        private DataTemplate _emailTemplate;
        private DataTemplate _smsTemplate;
        private DataTemplate _vcardTemplate;
        private DataTemplate _webpageTemplate;

        #endregion
    }
}
