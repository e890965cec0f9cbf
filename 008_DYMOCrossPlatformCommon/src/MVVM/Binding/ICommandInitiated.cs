using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{

	/// <summary>
	/// Implemented by ICommand instances.
	/// An OnCommandInitiated event can be handled so that the command is invoked on some kind of event.
	/// For example, a button click.
	/// </summary>
	public interface ICommandInitiated : IDisposable
	{
		/// <summary>
		/// Invoke ICommand instance, when event is fired.
		/// </summary>
		event EventHandler OnCommandInitiated;
	}
}
