using System.Runtime.CompilerServices;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the QR code label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IQRCodeObject>))]
    public class QRCodeObjectFactory : BaseObjectFactory<IQRCodeObject>
    {
        /// <summary>
        /// Returns a new label object of type QRCodeObject
        /// </summary>
        /// <param name="layout">The layout and position the QR code should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new QR code object</param>
        /// <param name="foregroundColor">The foreground color of the new QR code object</param>
        /// <returns>An IQRCodeObject that can be placed on a label object surface.</returns>
        protected override IQRCodeObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            IBarcodeEngine engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
            // The sample value "123" is used both as the code content and in the text data holder.
            var textDataHolder = new TextDataHolder {Value = "123"};

            // QR codes start in AutoFit size with text content.
            return new QRCodeObject(name, layout, EBarcodeType.QRCode,EBarcodeSize.AutoFit, "123", EQRCodeType.QRCodeText, textDataHolder);
        }

        /// <summary>
        /// Set the base property colors for the input label object
        /// </summary>
        /// <param name="labelObject">The QRCodeObject that colors will be applied to.</param>
        /// <param name="backgroundColor">The background color of the new QR code object</param>
        /// <param name="foregroundColor">The foreground color of the new QR code object</param>
        protected override void SetBaseColors(ILabelObject labelObject, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            base.SetBaseColors(labelObject, backgroundColor, foregroundColor);
            // These solid brushes replace the semi-transparent ones set by the base, so the
            // modules print at full contrast.
            labelObject.FillBrush = new DYMOSolidColorBrush(foregroundColor);
            labelObject.BackgroundBrush = new DYMOSolidColorBrush(backgroundColor);
        }
    }
}
