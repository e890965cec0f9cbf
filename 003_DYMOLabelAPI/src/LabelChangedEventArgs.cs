/*
 * Event data for a change to a label as a whole: Change gives its kind, LabelObject gives the
 * object involved, or null when none is passed, and any inner event is chained.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class LabelChangedEventArgs : BaseLabelChangedEventArgs
    {
        #region Construction
        public LabelChangedEventArgs(ELabelChangeType changeType, BaseLabelChangedEventArgs inner = null, ILabelObject labelObject = null) : base(inner)
        {
            this.Change = changeType;
            this.LabelObject = labelObject;
        }
        #endregion

        #region Properties
        public ELabelChangeType Change { get; private set; }

        public ILabelObject LabelObject { get; private set; }
        #endregion
    }
}
