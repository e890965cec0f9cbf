using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Implemented by user as a way to set a change of property event handler.
	/// </summary>
	public interface IPropertyChangedNotification : IDisposable
	{
		/// <summary>
		/// Called when the property value has changed.
		/// Can be used to set up notification.
		/// </summary>
		event EventHandler OnValueChanged;
	}
}
