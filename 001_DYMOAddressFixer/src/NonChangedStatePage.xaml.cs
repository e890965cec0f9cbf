using System.Windows;
using System.Windows.Controls;

namespace DYMO.AddressFixer
{
	/// <summary>
	/// Interaction logic for NonChangedStatePage.xaml
	/// </summary>
	public partial class NonChangedStatePage : Page
	{
		#region Constructors
		/// <summary>
		/// Default ctor
		/// </summary>
		public NonChangedStatePage()
		{
			// This page takes no item or callbacks; it shows only static content.
			InitializeComponent();
		}

		#endregion
	}
}
