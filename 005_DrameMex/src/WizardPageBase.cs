/*
 * Base class for wizard pages: a UserControl whose Start and Finish hooks report success by
 * default. Its CanAdvance and CanGoBack flags can be set only by subclasses and raise
 * PropertyChanged so that bound navigation controls update.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DrameMex
{
	public class WizardPageBase : UserControl, INotifyPropertyChanged
	{
		#region Member variables

		private bool _canAdvance;
		private bool _canGoBack;

		#endregion

		#region Construction

		public WizardPageBase()
			: base()
		{
		}

		#endregion

		#region Public methods

		public virtual bool Start()
		{
			return true;
		}

		public virtual bool Finish()
		{
			return true;
		}

		#endregion

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			// The handler is copied to a local first so that the null check and the call use the
			// same delegate even if a subscriber is removed in between.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Properties

		public bool CanAdvance
		{
			get { return _canAdvance; }
			protected set
			{
				_canAdvance = value;
				NotifyPropertyChanged("CanAdvance");
			}
		}

		public bool CanGoBack
		{
			get { return _canGoBack; }
			protected set
			{
				_canGoBack = value;
				NotifyPropertyChanged("CanGoBack");
			}
		}

		#endregion
	}
}
