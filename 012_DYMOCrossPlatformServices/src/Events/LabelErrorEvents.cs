/*
 * Two label-error events: one carries the full list of LabelObjectError entries, the other only a
 * bool.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.CrossPlatform.Services.Events
{
    public class LabelErrorsChangedEvent : ServiceImplementations.EventService.DYMOEvent<List<LabelObjectError>>
    {
    }

    public class LabelErrorsForMacChangedEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }
}
