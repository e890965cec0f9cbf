/*
 * Identifies the processor architecture: 32-bit, 64-bit or ARM64.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public enum EPlatformArch
	{
		x32,
		x64,
		ARM64
	}
}
