using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the counter label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<ICounterObject>))]
    public class CounterObjectFactory : BaseObjectFactory<ICounterObject>
    {
        /// <summary>
        /// Returns a new label object of type CounterObject
        /// </summary>
        /// <param name="layout">The layout and position the counter should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new counter label object</param>
        /// <param name="foregroundColor">The foreground color of the new counter label object</param>
        /// <returns>An ICounterObject that can be placed on a label object surface.</returns>
        protected override ICounterObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // The counter is built only from its name and layout. The colour arguments reach it
            // only through SetBaseColors.
            return new CounterObject(name, layout);
        }

    }
}
