using System.Windows.Controls;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.WPFCommon.MVVM.ViewModels
{
	/// <summary>
	/// What a WizardForm binds to: the page shown, its number and the text of the last page's button.
	/// </summary>
	public class WizardFormViewModel : BasePropertyNotify
	{
		private readonly WizardFormModel _model;
		private int _activeBreadCrumb;
		private string _finalPageButtonText = "Finish";

		public WizardFormViewModel(WizardFormModel model)
		{
			_model = model;
			_activeBreadCrumb = model.NumberOfPages > 0 ? 1 : 0;
		}

		/// <summary>
		/// The number of the page shown, from 1.
		/// </summary>
		public int ActiveBreadCrumb
		{
			get { return _activeBreadCrumb; }
			set
			{
				_activeBreadCrumb = value;
				OnPropertyChanged("ActiveBreadCrumb");
				OnPropertyChanged("ActivePage");
			}
		}

		public Page ActivePage
		{
			get { return _activeBreadCrumb > 0 ? _model.Pages[_activeBreadCrumb - 1] : null; }
		}

		public string FinalPageButtonText
		{
			get { return _finalPageButtonText; }
			set
			{
				_finalPageButtonText = value;
				OnPropertyChanged("FinalPageButtonText");
			}
		}
	}
}
