/*
 * Non-generic base that lets DYMOEventService store and create events of any payload type.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	public class DYMOBaseEvent
	{
		public DYMOBaseEvent()
		{
		}
	}
}
