/*
 * Reads and writes shared string settings by name, with the read falling back to the given default
 * value.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ISharedSettingHelper
	{
		string GetSharedString( string name, string defaultValue );
		void SetSharedString( string name, string value );
	}
}
