/*
 * Preference events for the measurement unit, ruler and guide visibility, and print settings. The
 * last passes an untyped object, so subscribers must cast it or ignore it.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.CrossPlatform.Services.Events
{
    public class UnitOfMeasurementChangedEvent : ServiceImplementations.EventService.DYMOEvent<EMeasurementType>
	{
	}

    public class ShowRulerChangedEvent : ServiceImplementations.EventService.DYMOEvent<bool>
	{
	}

    public class ShowGuidesChangedEvent : ServiceImplementations.EventService.DYMOEvent<bool>
	{
	}




    public class PrintSettingsChangedEvent : ServiceImplementations.EventService.DYMOEvent<object>
	{
	}

}
