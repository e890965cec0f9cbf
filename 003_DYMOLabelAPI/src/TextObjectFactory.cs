using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the text label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<ITextObject>))]
    public class TextObjectFactory : BaseObjectFactory<ITextObject>
    {
        /// <summary>
        /// Returns a new label object of type TextObject
        /// </summary>
        /// <param name="layout">The layout and position the text should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new text label object</param>
        /// <param name="foregroundColor">The foreground color of the new text label object</param>
        /// <returns>An ITextObject that can be placed on a label object surface.</returns>
        protected override ITextObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The text starts empty, in the system default font at size 35, black, and aligned
            // left and top inside the formatted text.
            DYMOFormattedText text = new DYMOFormattedText("", DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack), EHorizAlignment.Left, EVertAlignment.Top);

            // Only the object's own alignment is set to centre and middle. The alignment inside
            // the formatted text stays left and top.
            return new TextObject(name, text, layout)
            {
                HorizontalAlignment = EHorizAlignment.Center,
                VerticalAlignment = EVertAlignment.Middle
            };
        }
    }
}
