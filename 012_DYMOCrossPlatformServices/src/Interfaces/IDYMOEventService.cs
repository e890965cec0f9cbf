/*
 * Looks up events by type. T must derive from DYMOBaseEvent and, by the new() constraint, have a
 * public parameterless constructor.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IDYMOEventService : IDYMOService
    {
        T GetEvent<T>() where T : DYMOBaseEvent, new();
    }
}
