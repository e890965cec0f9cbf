/*
 * Turns a circular-text element of a CALROREX node into a text label object. GetProperties reads
 * the Text child and the font into one DYMOFormattedText, and SetProperties assigns it to the
 * ITextObject that CreateLabelObject asks the layout manager for.
 */
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class CircularTextLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string TEXT = "Text";

    public CircularTextLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    #region IDLSLabelObjectNode Members

    public ILabelObject CreateLabelObject()
    {
        ILabelObject labelObject = null;

        labelObject = LayoutManager.CreateLabelObject<ITextObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }

    #endregion

    protected override void GetProperties()
    {
        base.GetProperties();
        string text = CALROREXNode.SelectSingleNode(TEXT).InnerText;
        var fontInfo = GetFontInfoFromNode(CALROREXNode, FONT);
        // A fresh formatted text is built on each read, holding the whole string in the single
        // font taken from the node.
        FormattedText = new DYMOFormattedText();
        FormattedText.SetString(text, fontInfo);
    }

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);
        ((ITextObject)labelObject).FormattedText = FormattedText;
    }

    #region Props

    private DYMOFormattedText FormattedText { get; set; }

    #endregion
}
