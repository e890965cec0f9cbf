/*
 * Platform hook that hides the on-screen keyboard.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface INativeKeyboardHelper
	{
		void HideKeyboard();
	}
}
