/*
 * An event whose payload is an IRollStatus from the printer.
 */
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public class RollStatusChangedEvent : ServiceImplementations.EventService.DYMOEvent<IRollStatus>
    {
    }
}
