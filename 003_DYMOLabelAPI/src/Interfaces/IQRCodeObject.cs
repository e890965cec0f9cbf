/*
 * Barcode contract for QR codes that combines a QR data type with data held in a data holder, and
 * supports data mapping.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IQRCodeObject : IBaseBarcodeObject, IDataMappable
    {
        #region Properties
        EQRCodeType QRDataType { get; set; }
        IDataHolder DataHolder { get; }
        DataString Data { get; }
        #endregion
    }
}
