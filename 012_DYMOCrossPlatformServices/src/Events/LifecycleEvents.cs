/*
 * Application sleep/resume state event, plus a reset event carrying a string.
 */
namespace DYMO.CrossPlatform.Services.Events
{
    public enum EApplicationState
    {
        Sleep,
        Resume
    }

    public class ApplicationStateChangedEvent : ServiceImplementations.EventService.DYMOEvent<EApplicationState>
	{
	}

    public class ResetEvent : ServiceImplementations.EventService.DYMOEvent<string>
	{
	}
}
