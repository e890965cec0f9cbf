/*
 * Classifies the device form the code runs on: desktop, phone, tablet or web browser.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public enum EPlatform
	{
		Desktop,
		Phone,
		Tablet,
		WebBrowser
	}
}
