using DYMO.Common;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    /// <summary>
    /// Web page kind: the whole mapping is the address, edited in one box.
    /// </summary>
    public class QRCodeWebPageStrategy : QRCodeOneBoxStrategy
    {
        public QRCodeWebPageStrategy()
            : base(QRCodeType.WebPage, @"^(?i)(https?://|www\.)")
        {
        }
    }
}
