/*
 * Reads a barcode element of a CALROREX label node into properties and copies them onto a barcode
 * label object that the layout manager creates. GetProperties parses the text, text position,
 * size, type and alignment from child elements. SetProperties writes them to an IBarcodeObject,
 * and CreateLabelObject runs the create-then-set sequence. When the parsed type is QRCode, the
 * finished barcode object is dropped and a QRCodeLabelObjectNode over the same node builds the
 * result instead.
 */
using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class BarcodeLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string TEXTFONT = "TextFont";

    private const string CHECKSUMFONT = "CheckSumFont";

    /// <summary>
    /// Protected, like BARCODETYPE, so the QR code subclass can read the same child elements.
    /// </summary>
    protected const string DATA = "Text";

    private const string TEXTPOSITION = "TextPosition";

    protected const string BARCODETYPE = "Type";

    public BarcodeLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    private FontInfo TextFont
    {
        get;
        set;
    }

    private FontInfo CheckSumFont
    {
        get;
        set;
    }

    /// <summary>
    /// Data, BarcodeSize and HorizAlignment are protected so QRCodeLabelObjectNode can read and
    /// assign them again.
    /// </summary>
    protected string Data
    {
        get;
        set;
    }

    private EHRTPosition HRTPosition
    {
        get;
        set;
    }

    protected EBarcodeSize BarcodeSize
    {
        get;
        set;
    }

    private EBarcodeType BarcodeType
    {
        get;
        set;
    }

    protected EHorizAlignment HorizAlignment
    {
        get;
        set;
    }

    protected override void GetProperties()
    {
        base.GetProperties();
        TextFont = GetFontInfoFromNode(CALROREXNode, TEXTFONT);
        CheckSumFont = GetFontInfoFromNode(CALROREXNode, CHECKSUMFONT);
        // A missing child element makes SelectSingleNode return null, so the InnerText access
        // throws; the same holds for every element read this way here.
        Data = CALROREXNode.SelectSingleNode(DATA).InnerText;
        // Enum.Parse matches the element text against the enum member names, case-sensitively by
        // default, and throws ArgumentException on text that names no member.
        HRTPosition = (EHRTPosition)Enum.Parse(typeof(EHRTPosition), CALROREXNode.SelectSingleNode(TEXTPOSITION).InnerText);
        BarcodeSize = (EBarcodeSize)Enum.Parse(typeof(EBarcodeSize), CALROREXNode.SelectSingleNode(SIZE).InnerText);
        BarcodeType = (EBarcodeType)Enum.Parse(typeof(EBarcodeType), CALROREXNode.SelectSingleNode(BARCODETYPE).InnerText);
        HorizAlignment = GetHorizontalAlignment(CALROREXNode);
    }

    protected override DYMOColor GetColorFromNode(XmlNode node)
    {
        // Sets alpha to 1 whatever the node stored, for every color this node reads through
        // GetColorFromNode.
        var color = base.GetColorFromNode(node);
        color.A = 1f;
        return color;
    }

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);
        // A QR code object is no IBarcodeObject: QRCodeLabelObjectNode sets what it has.
        if (!(labelObject is IBarcodeObject))
            return;

        (labelObject as IBarcodeObject).Data.Text = Data;
        (labelObject as IBarcodeObject).TextPosition = HRTPosition;
        (labelObject as IBarcodeObject).BarcodeSize = BarcodeSize;
        (labelObject as IBarcodeObject).BarcodeType = BarcodeType;
        (labelObject as IBarcodeObject).HorizontalAlignment = HorizAlignment;
        (labelObject as IBarcodeObject).FontInfo = TextFont;
    }

    public virtual ILabelObject CreateLabelObject()
    {
        var labelObject = LayoutManager.CreateLabelObject<IBarcodeObject>(Name);
        // SetProperties copies the parsed BarcodeType onto the object, and the check below reads
        // it back from there.
        SetProperties(labelObject);

        // The first object is built and then thrown away. The CALROREX node is read again to produce
        // the QR code object.
        if (labelObject.BarcodeType == EBarcodeType.QRCode)
        {
            // Dispatches to the QRCodeLabelObjectNode override, which asks the layout manager for
            // an IQRCodeObject instead of an IBarcodeObject.
            return new QRCodeLabelObjectNode(CALROREXNode, LayoutManager).CreateLabelObject();
        }

        return labelObject;
    }
}
