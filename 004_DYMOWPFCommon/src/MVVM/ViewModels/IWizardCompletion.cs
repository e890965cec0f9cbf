namespace DYMO.WPFCommon.MVVM.ViewModels
{
	#region IWizardCompletion
	/// <summary>
	/// IWizardCompletion
	/// </summary>
	public interface IWizardCompletion
	{
		#region Methods
		/// <summary>
		/// Complete
		/// </summary>
		bool Complete();
		#endregion Methods
	}
	#endregion IWizardCompletion
}
