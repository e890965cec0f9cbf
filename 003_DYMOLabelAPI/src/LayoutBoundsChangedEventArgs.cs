/*
 * Carries the new layout bounds rectangle to handlers of a bounds change; unlike most event data
 * here, it does not derive from EventArgs.
 */
namespace DYMO.LabelAPI
{
    public class LayoutBoundsChangedEventArgs
    {
        #region Construction
        public LayoutBoundsChangedEventArgs(DYMORect bounds)
        {
            Bounds = bounds;
        }
        #endregion

        #region Properties
        public DYMORect Bounds { get; private set; }
        #endregion
    }
}
