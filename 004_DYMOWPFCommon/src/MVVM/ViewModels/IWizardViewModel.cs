namespace DYMO.WPFCommon.MVVM.ViewModels
{
	#region IWizardViewModel
	/// <summary>
	/// IWizardViewModel
	/// </summary>
	public interface IWizardViewModel
	{
		#region Properties
		/// <summary>
		/// NextCanExecute
		/// </summary>
		bool NextCanExecute { get; }
		#endregion Properties
		
		#region Methods
		/// <summary>
		/// CancelGoForward
		/// </summary>
		bool CancelGoForward();
		#endregion Methods
	}
	#endregion IWizardViewModel
}
