/*
 * Resource dictionary that exposes a single Initialize step and nothing else.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IDYMOResourceDictionary
	{
		void Initialize();

	}
}
