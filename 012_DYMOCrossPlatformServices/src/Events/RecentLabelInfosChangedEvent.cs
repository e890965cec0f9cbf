/*
 * An event carrying one ILabelInfo<IPaperInfo> when recent label infos change.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public class RecentLabelInfosChangedEvent : ServiceImplementations.EventService.DYMOEvent<ILabelInfo<IPaperInfo>>
    {
        
    }
}
