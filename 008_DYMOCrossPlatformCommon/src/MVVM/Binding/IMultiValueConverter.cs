using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Define converters to map properties of type T to an array of properties of type object[].
	/// Generally, used by OnPropertyBinding to map multiple independent properties, presented
	/// as an array. For example, in a PUT, the UI may present a Name, Version and a Uid. These three properties
	/// may be accessed as an array of objects and mapped to an appropriate object, such as an Endpoint.
	/// </summary>
	/// <remarks>The user of this interface must define the precise mapping of the T property type.</remarks>
	public interface IMultiValueConverter< T >
	{
		/// <summary>
		/// Define gettor method to map an array of properties to a specific type T property.
		/// </summary>
		Func< object[], T > PropertyGetConverter { get; }

		/// <summary>
		/// Define the settor method to map T property to an array of properties.
		/// </summary>
		Func< T, object[] > PropertySetConverter { get; }
	}
}
