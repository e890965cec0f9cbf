/*
 * Names the four operating systems the shared code distinguishes: Windows, macOS, Android and iOS.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public enum EOperatingSystem
	{
		Windows,
		MacOS,
		Android,
		iOS
	}
}
