/*
 * Descriptor holding a double; ToString shows the header, a space, then the localized font-size
 * unit.
 */
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class DoubelDescriptor : ItemDescriptor<double>
    {
        public override string ToString()
        {
            return this.Header.ToString() + " " + DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.FontSizeUnit;
        }
    }
}
