using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Encapsulate a property as a two-tuple.
	/// The PropertyValue tuple property encapsulates a property and allows
	/// user to implement get and set actions on the encapsulated property, defining PropertyValue.
	/// The OnChanged tuple property allows for notification of a property change
	/// event, defining OnChanged.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public interface IPropertyAdapter< T > : IDisposable
	{
		/// <summary>
		/// Reads and writes the wrapped value, applying its converter.
		/// </summary>
		IPropertyGetterSetter< T > PropertyValue { get; }
		/// <summary>
		/// Raises OnValueChanged when the wrapped value changes; disposing the adapter disposes
		/// both parts.
		/// </summary>
		IPropertyChangedNotification OnChanged { get; }
	}
}
