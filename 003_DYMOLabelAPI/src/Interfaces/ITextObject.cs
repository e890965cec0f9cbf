/*
 * Contract for a text label object. It holds formatted text, horizontal and vertical alignment, a
 * fit mode, and a flag for vertical text, and it supports data mapping.
 */
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ITextObject : ILabelObject, IDataMappable
    {
        DYMOFormattedText FormattedText { get; set; }

        EHorizAlignment HorizontalAlignment { get; set; }

        EVertAlignment VerticalAlignment { get; set; }

        ETextFitMode FitMode { get; set; }

        bool IsVertical { get; set; }
    }
}
