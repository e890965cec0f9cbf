/*
 * Native BLE support that checks for the main thread and sets up a device passed as a plain
 * object.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface INativeBLEHelper
	{
		bool IsMainThread();
		void SetupBLEDevice( object obj );
	}
}
