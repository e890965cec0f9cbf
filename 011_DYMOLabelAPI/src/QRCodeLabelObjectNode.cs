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

    public override ILabelObject CreateLabelObject()
    {
        var labelObject = LayoutManager.CreateLabelObject<IQRCodeObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }
}
