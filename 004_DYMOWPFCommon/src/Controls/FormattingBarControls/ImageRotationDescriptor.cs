using DYMO.WPFCommon.HelperClasses;
using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class ImageRotationDescriptor : ItemDescriptor<WidgetRotation>
    {
        /// <summary>
        /// Empty text so the list shows only the rotation item's visual, with no label.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
