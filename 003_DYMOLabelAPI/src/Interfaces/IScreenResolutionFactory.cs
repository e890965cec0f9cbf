/*
 * Supplies the resolution object that describes the screen.
 */
namespace DYMO.LabelAPI.Interfaces
{
	public interface IScreenResolutionFactory
	{
		IResolution ScreenResolution { get; }
	}
}
