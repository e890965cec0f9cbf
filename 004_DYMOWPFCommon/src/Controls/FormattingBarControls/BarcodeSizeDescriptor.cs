/*
 * Size-list item carrying a BarcodeSize; ToString is overridden to return empty text.
 */
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeSizeDescriptor : ItemDescriptor<BarcodeSize>
    {
        public override string ToString()
        {
            return "";
        }

    }
}
