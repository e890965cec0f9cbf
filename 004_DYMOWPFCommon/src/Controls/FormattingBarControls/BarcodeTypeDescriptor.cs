/*
 * Descriptor item carrying a BarcodeType, adding no members of its own.
 */
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeTypeDescriptor : ItemDescriptor<BarcodeType>
    {
    }
}
