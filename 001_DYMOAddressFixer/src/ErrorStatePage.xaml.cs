using System.Windows;
using System.Windows.Controls;

namespace DYMO.AddressFixer
{
	/// <summary>
	/// Interaction logic for ErrorStatePage.xaml
	/// </summary>
	public partial class ErrorStatePage : Page
	{
		#region Fields
		/// <summary>
		/// All fields are cleared on unload, so handlers must allow nulls.
		/// </summary>
		private FixingInfo _fixingInfo;
		private ReFixAdressDelegate _reFixAddress;
		private ReFixAdressDelegate _setResultAddress;
		#endregion

		#region Constructors
		/// <summary>
		/// Default ctor
		/// </summary>
		/// <param name="fixingInfo">The object with fixing address information</param>
		/// <param name="reFixAddress">The delegate which updates the list of addresses and tries to correct the address</param>
		/// <param name="setResultAddress">The delegate called to set the CurrentAddress to the ResultAddress</param>
		public ErrorStatePage(FixingInfo fixingInfo, ReFixAdressDelegate reFixAddress, ReFixAdressDelegate setResultAddress)
		{
			_fixingInfo = fixingInfo;
			_reFixAddress = reFixAddress;
			_setResultAddress = setResultAddress;

			InitializeComponent();

			// shows the original address so it can be edited and fixed again, and the error message
			UpdatedAddressTextBox.Text = fixingInfo.OriginalAddress;
			// The error code is passed as an int to look up its message.
			ErrorText.Text = AddressFixerExсeption.GetErrorMessage((int)fixingInfo.FixError);
		}
		#endregion

		#region Event handlers
		///<summary>
		///Takes the address entered by the user in the text box and tries to correct it again
		///</summary>
		private void FixButton_Click(object sender, RoutedEventArgs e)
		{
			// The page may already be unloaded, which clears both references.
			if (_reFixAddress == null || _fixingInfo == null)
			{
				return;
			}
			_reFixAddress(_fixingInfo, UpdatedAddressTextBox.Text);
		}

		private void Page_Unloaded(object sender, RoutedEventArgs e)
		{
			// Dropping references once the page leaves the frame stops it holding the item and the
			// form's callbacks.
			_fixingInfo = null;
			_reFixAddress = null;
			_setResultAddress = null;
		}

		/// <summary>
		/// The form passes its revert callback here, so the result becomes the original address.
		/// </summary>
		private void IgnoreButton_Click(object sender, RoutedEventArgs e)
		{
			//Revert back updated address typed by user to default
			//which will set the address to the result address when applying changes
			if (_setResultAddress == null || _fixingInfo == null)
			{
				return;
			}
			_setResultAddress(_fixingInfo, _fixingInfo.OriginalAddress);
		}
		#endregion
	}
}
