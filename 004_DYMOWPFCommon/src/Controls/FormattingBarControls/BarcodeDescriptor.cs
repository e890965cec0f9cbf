/*
 * Descriptor item carrying a BarcodeStrategy; the barcode bar reads its type list as these.
 */
using DYMO.WPFCommon.Controls.BarcodeStrategies;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeDescriptor : ItemDescriptor<BarcodeStrategy>
    {
    }
}
