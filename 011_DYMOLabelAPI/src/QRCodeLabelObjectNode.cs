using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI;

/// <summary>
/// Handles barcode elements whose type is QRCode. It reuses the barcode parsing and then creates a
/// QR code object instead.
/// </summary>
internal class QRCodeLabelObjectNode : BarcodeLabelObjectNode
{
    public QRCodeLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    protected override void GetProperties()
    {
        base.GetProperties();
        // This repeats what the base class already read, so it adds no new values.
        Data = CALROREXNode.SelectSingleNode(DATA).InnerText;
        BarcodeSize = (EBarcodeSize)Enum.Parse(typeof(EBarcodeSize), CALROREXNode.SelectSingleNode(SIZE).InnerText);
        HorizAlignment = GetHorizontalAlignment(CALROREXNode);
    }

    /// <summary>
    /// The text goes into the QR code's data holder (a text holder, as the factory makes it), which
    /// is what the QR code draws.
    /// </summary>
    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);
        var qrCodeObject = (IQRCodeObject)labelObject;
        ((TextDataHolder)qrCodeObject.DataHolder).Value = Data;
        qrCodeObject.BarcodeSize = BarcodeSize;
        qrCodeObject.HorizontalAlignment = HorizAlignment;
    }

    public override ILabelObject CreateLabelObject()
    {
        var labelObject = LayoutManager.CreateLabelObject<IQRCodeObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }
}
