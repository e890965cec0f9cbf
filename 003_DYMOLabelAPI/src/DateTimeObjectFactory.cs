using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the date time label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IDateTimeObject>))]
    public class DateTimeObjectFactory : BaseObjectFactory<IDateTimeObject>
    {
        /// <summary>
        /// Returns a new label object of type DataTimeObject
        /// </summary>
        /// <param name="layout">The layout and position the date/time should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new date/time label object</param>
        /// <param name="foregroundColor">The foreground color of the new date/time label object</param>
        /// <returns>An IDateTimeObject that can be placed on a label object surface.</returns>
        protected override IDateTimeObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The date/time element is created centred both horizontally and vertically within its
            // layout.
            return new DateTimeObject(name, layout)
            {
                HorizontalAlignment = EHorizAlignment.Center,
                VerticalAlignment = EVertAlignment.Middle
            };
        }

    }
}
