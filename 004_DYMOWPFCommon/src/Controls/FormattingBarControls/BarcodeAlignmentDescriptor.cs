/*
 * Descriptor item carrying an Alignment; ToString is overridden to return empty text.
 */
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeAlignmentDescriptor : ItemDescriptor<Alignment>
    {
        public override string ToString()
        {
            return "";
        }
    }
}
