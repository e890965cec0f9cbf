using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Define a type converter to convert from type T to U and
	/// from U to T.
	/// Mostly, type conversion is handled automatically by .Net/Mono. This
	/// class is for special conversions that must be defined by user.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public interface IValueConverter< T >
	{
		/// <summary>
		/// Converts a stored object into a T when the property is read.
		/// </summary>
		Func< object, T > PropertyGetConverter { get; }
		/// <summary>
		/// Converts a T back into the stored object when the property is set; keep it the reverse
		/// of PropertyGetConverter so values survive a round trip.
		/// </summary>
		Func< T, object > PropertySetConverter { get; }
	}
}
