/*
 * Event data for a content change on a barcode label object: the base records the object and any
 * wrapped inner event, and Change records which barcode content kind changed.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class BarcodeObjectContentChangedEventArgs : LabelObjectContentChangedEventArgs
    {
        #region Construction
        public BarcodeObjectContentChangedEventArgs(ILabelObject labelObject, EBarcodeContentChange change, BaseLabelChangedEventArgs inner = null)
            :base(labelObject, inner)
        {
            Change = change;
        }
        #endregion

        #region Properties
        public EBarcodeContentChange Change { get; protected set; }
        #endregion
    }
}
