using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Argument class used for profiling changes in a text span for change events
    /// </summary>
    public class TextSpanChangedEventArgs : BaseLabelChangedEventArgs
    {
        #region Properties

        /// <summary>
        /// Gets the type of change that occurred to the text span
        /// </summary>
        public ETextSpanChange Change { get; private set; }

        /// <summary>
        /// Returns true if the font changed, otherwise returns false
        /// </summary>
        public bool IsFontChanged
        {
            // Text changes and fit mode changes are not counted here, but a fit mode change
            // arrives as FontSize and so counts as a font change.
            get
            {
                if ((this.Change == ETextSpanChange.FontName ||
                    this.Change == ETextSpanChange.FontSize ||
                    this.Change == ETextSpanChange.FontColor ||
                    this.Change == ETextSpanChange.IsBold ||
                    this.Change == ETextSpanChange.IsItalic ||
                    this.Change == ETextSpanChange.IsUnderline))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        #region Construction
        /// <summary>
        /// Instantiates a new instance of this class
        /// </summary>
        /// <param name="change">Change type that occurred in the text span</param>
        public TextSpanChangedEventArgs(ETextSpanChange change, BaseLabelChangedEventArgs inner = null) : base(inner)
        {
            Change = change;
        }
        #endregion
    }
}
