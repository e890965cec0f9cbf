/*
 * Maps a counter element of a CALROREX node onto an ICounterObject. GetProperties parses the
 * prefix, suffix, start value, increment, digit width, leading-zero flag, font, fit mode,
 * alignments and vertical flag from child elements. SetProperties, called from CreateLabelObject
 * on the object the layout manager creates, copies them all across in one pass.
 */
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class CounterLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string PRETEXT = "PreText";
    private const string POSTTEXT = "PostText";
    private const string STARTAT = "Start";
    private const string INCREMENT = "Increment";
    /// <summary>
    /// The node's element is named FormatWidth, but its value ends up as the counter's TextWidth.
    /// </summary>
    private const string TEXTWIDTH = "FormatWidth";
    private const string PRINTLEADINGZEROS = "UseLeadingZeros";

    public CounterLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    #region IDLSLabelObjectNode Members

    public ILabelObject CreateLabelObject()
    {
        ILabelObject labelObject = null;

        labelObject = LayoutManager.CreateLabelObject<ICounterObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }

    #endregion

    #region Props

    private string PreText { get; set; }

    private string PostText { get; set; }

    private FontInfo FontInfo { get; set; }

    private ETextFitMode FitMode { get; set; }

    private EHorizAlignment HorizAlignment { get; set; }

    private EVertAlignment VertAlignment { get; set; }

    private bool Verticalized { get; set; }

    private int Increment { get; set; }

    private int StartAt { get; set; }

    private int TextWidth { get; set; }

    private bool PrintLeadingZeros { get; set; }

    #endregion

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);
        var counter = (ICounterObject)labelObject;
        counter.Prefix = PreText;
        counter.Postfix = PostText;
        counter.FitMode = FitMode;
        counter.IsVertical = Verticalized;
        counter.Increment = Increment;
        counter.StartAt = StartAt;
        counter.TextWidth = TextWidth;
        counter.PrintLeadingZeros = PrintLeadingZeros;
        // The font is applied through ChangeAllFonts on the counter's existing FormattedText
        // instead of being assigned as a property.
        counter.FormattedText.ChangeAllFonts(FontInfo, null);
        counter.HorizontalAlignment = HorizAlignment;
        counter.VerticalAlignment = VertAlignment;
    }

    protected override void GetProperties()
    {
        base.GetProperties();
        FontInfo = GetFontInfoFromNode(CALROREXNode, FONT);
        PreText = CALROREXNode.SelectSingleNode(PRETEXT).InnerText;
        PostText = CALROREXNode.SelectSingleNode(POSTTEXT).InnerText;
        FitMode = GetFitMode(CALROREXNode);
        HorizAlignment = GetHorizontalAlignment(CALROREXNode);
        VertAlignment = GetVerticalAlignment(CALROREXNode);
        // bool.Parse accepts only True or False, in any letter case, and throws on anything else,
        // including empty text.
        Verticalized = bool.Parse(CALROREXNode.SelectSingleNode(VERTICALIZED).InnerText);
        // int.Parse throws on empty or non-numeric text and on values outside the int range, so a
        // Start text such as "one" fails the whole read.
        StartAt = int.Parse(CALROREXNode.SelectSingleNode(STARTAT).InnerText);
        Increment = int.Parse(CALROREXNode.SelectSingleNode(INCREMENT).InnerText);
        TextWidth = int.Parse(CALROREXNode.SelectSingleNode(TEXTWIDTH).InnerText);
        PrintLeadingZeros = bool.Parse(CALROREXNode.SelectSingleNode(PRINTLEADINGZEROS).InnerText);
    }
}
