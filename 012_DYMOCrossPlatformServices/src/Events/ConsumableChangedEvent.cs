/*
 * An event whose payload is a single ILabelInfo<IPaperInfo> consumable description.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public class ConsumableChangedEvent : ServiceImplementations.EventService.DYMOEvent<ILabelInfo<IPaperInfo>>
    {
    }
}
