using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the address label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IAddressObject>))]
    public class AddressObjectFactory : BaseObjectFactory<IAddressObject>
    {
        /// <summary>
        /// Returns a new label object of type AddressObject
        /// </summary>
        /// <param name="layout">The layout and position the text should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new text label object</param>
        /// <param name="foregroundColor">The foreground color of the new text label object</param>
        /// <returns>An IAddressObject that can be placed on a label object surface.</returns>
        protected override IAddressObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The address starts out empty, in the default font at size 35, using the same text
            // setup as plain text objects.
            var text = new DYMOFormattedText("", DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack), EHorizAlignment.Left, EVertAlignment.Top);

            // The object itself is centred horizontally and vertically within its layout.
            return new AddressObject(name, text, layout)
            {
                HorizontalAlignment = EHorizAlignment.Center,
                VerticalAlignment = EVertAlignment.Middle
            };
        }
    }
}
