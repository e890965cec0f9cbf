using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the barcode label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IBarcodeObject>))]
    public class BarcodeObjectFactory : BaseObjectFactory<IBarcodeObject>
    {
        /// <summary>
        /// Returns a new label object of type BarcodeObject
        /// </summary>
        /// <param name="layout">The layout and position the barcode should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new barcode object</param>
        /// <param name="foregroundColor">The foreground color of the new barcode object</param>
        /// <returns>An IBarcodeObject that can be placed on a label object surface.</returns>
        protected override IBarcodeObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The default human-readable font comes from the barcode engine, and its brush uses
            // the foreground colour.
            IBarcodeEngine engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
            string fontFamily = engine.GetDefaultFontName();
            float size = engine.GetDefaultFontSize();
            FontInfo textFont = new FontInfo(fontFamily, size, new DYMOSolidColorBrush(foregroundColor));
            // New barcodes start as Code128Auto in the SmallMedium size, with the sample content
            // "1234567890" and the readable text at the bottom.
            return new BarcodeObject(name, layout, EBarcodeType.Code128Auto, EBarcodeSize.SmallMedium, "1234567890", textFont, EHRTPosition.Bottom);
        }

        /// <summary>
        /// Set the base property colors for the input label object
        /// </summary>
        /// <param name="labelObject">The BarcodeObject that colors will be applied to.</param>
        /// <param name="backgroundColor">The background color of the new barcode object</param>
        /// <param name="foregroundColor">The foreground color of the new barcode object</param>
        protected override void SetBaseColors(ILabelObject labelObject, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // This runs after the base colours are set and replaces the base's semi-transparent
            // fill and background with solid colours, so the bars print in the foreground colour
            // on the background colour.
            base.SetBaseColors(labelObject, backgroundColor, foregroundColor);
            labelObject.FillBrush = new DYMOSolidColorBrush(foregroundColor);
            labelObject.BackgroundBrush = new DYMOSolidColorBrush(backgroundColor);
        }
    }
}
