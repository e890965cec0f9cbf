/*
 * BeginBackgroundTask returns an int id, and that same id is passed to EndBackgroundTask to close
 * the task.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public interface IBackgroundHelper
	{
		int BeginBackgroundTask();
		void EndBackgroundTask( int id );
	}
}
