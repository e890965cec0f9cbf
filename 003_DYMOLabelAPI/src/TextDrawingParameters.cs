/*
 * Holds what a text drawing needs: the formatted text and area size, plus an optional background
 * brush and rounded rectangle setting that stay null when omitted; all are fixed after
 * construction.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class TextDrawingParameters
    {
        public TextDrawingParameters(DYMOFormattedText text, DYMOSize size, IDYMOBrush backgroundBrush = null, RoundRectParameter rectParam = null)
        {
            this.FormattedText = text;
            this.Size = size;
            this.BackgroundBrush = backgroundBrush;
            this.RectParam = rectParam;
        }

        public IDYMOBrush BackgroundBrush { get; private set; }

        public RoundRectParameter RectParam { get; private set; }

        public DYMOFormattedText FormattedText { get; private set; }

        public DYMOSize Size { get; private set; }

    }
}
