/*
 * Event data that records which SheetLabelMediator change occurred; the value is given at
 * construction.
 */
using System;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;


namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class SheetLabelMediatorChangeEventArgs : EventArgs
    {
        public SheetLabelMediatorChangeEventArgs(SheetLabelMediator.EChangeType changeType)
        {
            ChangeType = changeType;
        }
        public SheetLabelMediator.EChangeType ChangeType { get; set; }
    }
}
