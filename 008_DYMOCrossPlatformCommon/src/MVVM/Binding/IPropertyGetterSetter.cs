/*
 * Holds a property's readable and writable Value along with the IValueConverter that converts it
 * to and from object.
 */
namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	public interface IPropertyGetterSetter< T >
	{
		T Value { get; set;	}
		IValueConverter< T > Converter { get; }
	}
}
