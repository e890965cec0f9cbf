/*
 * Maps a date-time element of a CALROREX node onto an IDateTimeObject. GetProperties turns the
 * node's DateTimeFormat and IncludeTime texts into a date format plus a time format. It also reads
 * the prefix, suffix, 24-hour flag, font, fit mode, alignments and vertical flag. SetProperties
 * copies all of them onto the object that CreateLabelObject gets from the layout manager.
 */
using System;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class DateTimeLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string DATETIMEFORMAT = "DateTimeFormat";
    private const string PRETEXT = "PreText";
    private const string POSTTEXT = "PostText";
    private const string INCLUDETIME = "IncludeTime";
    private const string USE24HOURFORMAT = "Use24HourFormat";
    /// <summary>
    /// A DateTimeFormat text equal to this sentinel makes GetProperties set the object to time
    /// only.
    /// </summary>
    private const string NONE = "None";

    public DateTimeLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    #region IDLSLabelObjectNode Members

    public ILabelObject CreateLabelObject()
    {
        ILabelObject labelObject = null;

        labelObject = LayoutManager.CreateLabelObject<IDateTimeObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }

    #endregion

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);
        var dt = (IDateTimeObject)labelObject;
        dt.Format = DateFormat;
        dt.Prefix = PreText;
        dt.Postfix = PostText;
        dt.FitMode = FitMode;
        dt.TimeFormat = TimeFormat;
        dt.Use24HourTime = Use24HourFormat;
        // The font is applied through ChangeAllFonts on the object's FormattedText, not through a
        // property.
        dt.FormattedText.ChangeAllFonts(fontInfo, null);
        dt.HorizontalAlignment = HorizAlignment;
        dt.VerticalAlignment = VertAlignment;
        dt.IsVertical = Verticalized;
    }

    protected override void GetProperties()
    {
        base.GetProperties();
        fontInfo = GetFontInfoFromNode(CALROREXNode, FONT);

        string dateFormat = CALROREXNode.SelectSingleNode(DATETIMEFORMAT).InnerText;
        // Equals here is ordinal and case-sensitive, so text such as "none" goes to the else
        // branch.
        if (dateFormat.Equals(NONE))
        {
            // For the sentinel the object shows time only. DateFormat still needs a value, so
            // ShortSystemDate fills it, and IncludeTime is never read.
            TimeFormat = ETimeFormat.Time;
            DateFormat = EDateFormat.ShortSystemDate;
        }
        else
        {
            DateFormat = (EDateFormat)Enum.Parse(typeof(EDateFormat), dateFormat);
            // For a real date format, IncludeTime chooses the time format: True gives DateAndTime,
            // False gives Date.
            if (bool.Parse(CALROREXNode.SelectSingleNode(INCLUDETIME).InnerText))
                TimeFormat = ETimeFormat.DateAndTime;
            else
                TimeFormat = ETimeFormat.Date;
        }
        PreText = CALROREXNode.SelectSingleNode(PRETEXT).InnerText;
        PostText = CALROREXNode.SelectSingleNode(POSTTEXT).InnerText;
        Use24HourFormat = bool.Parse(CALROREXNode.SelectSingleNode(USE24HOURFORMAT).InnerText);
        FitMode = GetFitMode(CALROREXNode);
        HorizAlignment = GetHorizontalAlignment(CALROREXNode);
        VertAlignment = GetVerticalAlignment(CALROREXNode);
        Verticalized = bool.Parse(CALROREXNode.SelectSingleNode(VERTICALIZED).InnerText);
    }

    #region Props

    private EDateFormat DateFormat { get; set; }

    private string PreText { get; set; }

    private string PostText { get; set; }

    private bool Use24HourFormat { get; set; }

    private FontInfo fontInfo { get; set; }

    private ETextFitMode FitMode { get; set; }

    private ETimeFormat TimeFormat { get; set; }

    private EHorizAlignment HorizAlignment { get; set; }

    private EVertAlignment VertAlignment { get; set; }

    private bool Verticalized { get; set; }

    #endregion
}
