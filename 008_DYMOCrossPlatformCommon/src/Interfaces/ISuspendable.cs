/*
 * Lets a component be suspended and later resumed.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ISuspendable
	{
		void Resume();
		void Suspend();
	}
}
