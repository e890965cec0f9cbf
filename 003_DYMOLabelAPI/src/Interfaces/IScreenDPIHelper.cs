/*
 * Contracts for looking up a Skia typeface by name and style, and for reading the screen DPI and
 * scale.
 */
namespace DYMO.LabelAPI.Interfaces
{
	public interface ISKTypefaceProvider
	{
		SkiaSharp.SKTypeface GetTypeface(string name, bool isBold, bool isItalic);
	}

	public interface IScreenDPIHelper
	{
		float GetScreenDPI();
		float GetScreenScale();
	}
}
