using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Implemented by IPropertyNotification instances.
	/// When the OnPropertyBinding.Value property is set to a new instance, or an
	/// event subscription is set up by calling SubscribeEvent (i.e. a new instance is calculated),
	/// the PreDelegateEvent is invoked (set it to define custom property set behavior).
	/// After ValueSet or event subscription/execution of TargetEvent,
	/// the PostDelegateEvent is invoked (set it to define custom property changed behavior).
	/// </summary>
	/// <remarks>May be used to change behavior in OnPropertyBinding after a property setter is called.</remarks>
	public interface IBindingEventsDelegate
	{
		/// <summary>
		/// Define custom property set behavior
		/// </summary>
		Delegate PreDelegateEvent { get; set; }

		/// <summary>
		/// Set custom property changed behavior
		/// </summary>
		Delegate PostDelegateEvent { get; set; }
	}
}
