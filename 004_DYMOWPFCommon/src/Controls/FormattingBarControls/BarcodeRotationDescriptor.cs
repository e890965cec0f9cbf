/*
 * Descriptor item carrying a WidgetRotation; ToString is overridden to return empty text.
 */
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeRotationDescriptor : ItemDescriptor<WidgetRotation>
    {
        public override string ToString()
        {
            return "";
        }
    }
}
