/*
 * Events for the current and the allowable label applications. The first passes a
 * Lazy<T,TMetadata>, so its capabilities metadata can be read without creating the application.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;

namespace DYMO.CrossPlatform.Services.Events
{
    public class LabelApplicationChangedEvent : ServiceImplementations.EventService.DYMOEvent<System.Lazy<ILabelApplication,ILabelApplicationCapabilities>>
    {
    }

    public class AllowableLabelApplictionsChangedEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }
}
