/*
 * Kinds of analytics hit; the @ prefix lets the C# keyword event serve as a member name.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public enum EHitType
	{
		@event,
		pageview,
		screenview
	}
}
