/*
 * Lists the kinds of editor control an editable item can use, from picker to custom.
 */
namespace DYMO.CrossPlatform.Common.Enums
{
	public enum EDMEditableType
	{
		Picker,
		Switch,
		Slider,
		Entry,
		Stepper,
		Custom
	}
}
