/*
 * Event data naming the line text span of formatted text that changed, optionally wrapping the
 * inner event that triggered it.
 */
namespace DYMO.LabelAPI
{
    public class DYMOFormattedTextChangedEventArgs : BaseLabelChangedEventArgs
    {
        #region Construction
        public DYMOFormattedTextChangedEventArgs(LineTextSpan lineTextspan, BaseLabelChangedEventArgs inner = null) : base(inner)
        {
            this.LineTextSpan = lineTextspan;
        }
        #endregion

        #region Properties
        public LineTextSpan LineTextSpan { get; protected set; }
        #endregion
    }
}
