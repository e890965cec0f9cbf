/*
 * A blur request event whose payload, BlurRequestArgs, carries one flag that is set only through
 * its constructor.
 */
namespace DYMO.CrossPlatform.Services.Events
{
    public class BlurRequestEvent : ServiceImplementations.EventService.DYMOEvent<BlurRequestArgs>
	{

	}
	public class BlurRequestArgs
	{
		public bool IsBlurred { get; private set; }
		public BlurRequestArgs(bool isBlurred)
		{
			this.IsBlurred = isBlurred;
		}
	}
}
