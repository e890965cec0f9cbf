/*
 * Dash-pattern item descriptor whose ToString returns an empty string, so its items render without
 * default text.
 */
using DYMO.WPFCommon.HelperClasses;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class ShapeStyleDescriptor : ItemDescriptor<ShapeStrokeDashPattern>
    {
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
