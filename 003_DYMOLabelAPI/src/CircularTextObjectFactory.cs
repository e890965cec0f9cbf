using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the circular text label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<ICircularTextObject>))]
    public class CircularTextObjectFactory : BaseObjectFactory<ICircularTextObject>
    {
        /// <summary>
        /// Returns a new label object of type CircularTextObject
        /// </summary>
        /// <param name="layout">The layout and position the text should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new text label object</param>
        /// <param name="foregroundColor">The foreground color of the new text label object</param>
        /// <returns>An ICircularTextObject that can be placed on a label object surface.</returns>
        protected override ICircularTextObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The text starts empty, in the system default font at size 35 and black. This setup
            // is the same as the one used for plain text objects.
            DYMOFormattedText text = new DYMOFormattedText("", DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack), EHorizAlignment.Left, EVertAlignment.Top);

            // The object is centred within its layout, while the formatted text keeps its left and
            // top alignment.
            return new CircularTextObject(name, text, layout)
            {
                HorizontalAlignment = EHorizAlignment.Center,
                VerticalAlignment = EVertAlignment.Middle
            };
        }
    }
}
