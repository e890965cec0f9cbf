namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Implemented by ICommand instances.
	/// Provide an OnCommandInitiated event will invoke the ICommand instance upon event firing.
	/// Sets ICommand instance Enabled property.
	/// </summary>
	public interface ICommandInitiatedWithEnabling : ICommandInitiated
	{
		/// <summary>
		/// Enable or disable a command handler.
		/// </summary>
		bool Enabled { get; set; }
	}
}
