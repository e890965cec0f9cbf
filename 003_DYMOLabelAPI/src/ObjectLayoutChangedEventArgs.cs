/*
 * Event data for a change to an object's layout, pairing the kind of change with the ObjectLayout
 * it applies to and optionally wrapping an inner event.
 */
namespace DYMO.LabelAPI
{
    public class ObjectLayoutChangedEventArgs : BaseLabelChangedEventArgs
    {
        #region Construction
        public ObjectLayoutChangedEventArgs(EObjectLayoutChange change, ObjectLayout layout, BaseLabelChangedEventArgs inner = null) : base(inner)
        {
            this.Change = change;
            this.Layout = layout;
        }
        #endregion

        #region Properties
        public EObjectLayoutChange Change { get; private set; }

        public ObjectLayout Layout { get; private set; }
        #endregion
    }
}
