using DYMO.Common;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    /// <summary>
    /// vCard kind: the whole mapping is the card text, from "BEGIN:VCARD", edited in one box.
    /// </summary>
    public class QRCodeVCardStrategy : QRCodeOneBoxStrategy
    {
        public QRCodeVCardStrategy()
            : base(QRCodeType.vCard, @"^(?i)BEGIN:VCARD")
        {
        }
    }
}
