/*
 * Base type whose GetString lookup always returns an empty string.
 */
namespace DYMO.CALROREX.AddressBook
{
	public class SyncBase
	{
		public SyncBase()
		{
		}

		protected string GetString(string key)
		{
            return string.Empty;
		}
	}
}
