/*
 * Selects whether a binding flows one way or both ways.
 */
namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
	public enum EBindingMode
	{
		OneWay,
		TwoWay
	}
}
