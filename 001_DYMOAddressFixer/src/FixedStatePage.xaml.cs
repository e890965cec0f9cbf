using System.Windows;
using System.Windows.Controls;

namespace DYMO.AddressFixer
{
	/// <summary>
	/// Interaction logic for FixedStatePage.xaml
	/// </summary>
	public partial class FixedStatePage : Page
	{
		#region Fields
		private ReFixAdressDelegate _setResultAddress;
		private FixingInfo _fixingInfo;
		#endregion

		#region Constructors
		/// <summary>
		/// Default ctor
		/// </summary>
		/// <param name="info">The object with fixing address information</param>
		/// <param name="setResultAddress">The delegate called to set the CurrentAddress to the ResultAddress</param>
		public FixedStatePage(FixingInfo info, ReFixAdressDelegate setResultAddress)
		{
			_fixingInfo = info;
			_setResultAddress = setResultAddress;
			// DataContext is set before the XAML loads so the ResultAddress binding resolves
			// against this item from the start.
			DataContext = info;
			InitializeComponent();
		}
		#endregion

		#region Event handlers
		private void Page_Unloaded(object sender, RoutedEventArgs e)
		{
			// Clearing DataContext detaches the bindings from the item once the page is replaced.
			DataContext = null;
			_setResultAddress = null;
			_fixingInfo = null;
		}

		private void IgnoreButton_Click(object sender, RoutedEventArgs e)
		{
			// Both references are null after unload, and the click is then ignored.
			if (_setResultAddress == null || _fixingInfo == null)
			{
				return;
			}
			// where user does not agree with the result address and wants to apply the original one, replacing the result address with original one.
			_setResultAddress(_fixingInfo, _fixingInfo.OriginalAddress);
		}
		#endregion
	}
}
