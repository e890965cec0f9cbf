/*
 * Shows a WPF dialog listing the caller's FixingInfo items, lets the user filter them by fixing
 * state with toggle buttons, and shows a page for the selected item that depends on its state.
 * Each item's StateChanged callback is set at construction to re-apply the filter, recount the
 * states, relabel the OK button, and select the item when only one is listed. Pages get delegates
 * back into the form to revert, set or re-fix an address. A re-fix runs a fresh fixer on the
 * thread pool and applies the result through the item's Dispatcher. Once the native handle exists
 * the title bar shows the system menu and help button but no minimize or maximize box, and the
 * saved window size is restored and saved.
 */
using AddressFixerLib;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Input;
using DYMO.AddressFixer.Properties;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Diagnostics;

namespace DYMO.AddressFixer
{
	/// <summary>
	/// Interaction logic for AddressFixerForm.xaml
	/// </summary> 
	public partial class AddressFixerForm : Window
	{
		#region Constants
		/* from winuser.h */
		private const int  GWL_STYLE = -16;
		/// <summary>
		/// Index of the extended style word; GWL_STYLE selects the normal one.
		/// </summary>
		private const int GWL_EXSTYLE = -20;

		/// <summary>
		/// Bits set or cleared in the GWL_STYLE value by SetWindowIcons.
		/// </summary>
		private const long WS_MINIMIZEBOX= 0x00020000L;
		private const long WS_MAXIMIZEBOX = 0x00010000L;
		private const long WS_SYSMENU = 0x00080000L;

		/// <summary>
		/// Goes in the extended style word, not the normal one.
		/// </summary>
		private const long WS_EX_CONTEXTHELP = 0x00000400L;
		#endregion

		#region Fields
		/// <summary>
		/// The collection the caller passed in; items are updated in place, and its default
		/// collection view is what the filter acts on.
		/// </summary>
		private readonly ObservableCollection<FixingInfo> _addresses;
		/// <summary>
		/// Standardizes addresses on the UI thread; background re-fixes read its settings to build
		/// their own instance.
		/// </summary>
		private readonly AddressFixer _addressFixer;
		/// <summary>
		/// May be null, in which case OnHelp does nothing.
		/// </summary>
		private readonly Action _help;
		#endregion
		#region Properties
		public AddressFixer AddressFixer
		{
			get{return _addressFixer;}
		}
		
		public ObservableCollection<FixingInfo> Addresses
		{
			get { return _addresses; }
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Default ctor
		/// </summary>
		/// <param name="owner">Window owner</param>
		/// <param name="addressFixer">Instanse of AddressFixer </param>
		/// <param name="addresses">Collection of FixingInfo items</param>
		/// <param name="help">The message to show help</param>
		public AddressFixerForm(Window owner, AddressFixer addressFixer, ObservableCollection<FixingInfo> addresses, Action help)
		{
			_addresses = addresses;
			_addressFixer = addressFixer;
			_help = help;

			Owner = owner;
			// Must run before Content is read below, since Content comes from the XAML.
			InitializeComponent();
			// With an owner, the dialog copies its flow direction and, when the owner's content is
			// a FrameworkElement, its layout transform, so scaling matches.
			if (owner != null)
			{
				// set the owner's LayoutTransform to the content of the dialog box
				FlowDirection = owner.FlowDirection;
				FrameworkElement s = owner.Content as FrameworkElement;
				if (s != null)
				{
					(this.Content as FrameworkElement).LayoutTransform = s.LayoutTransform;
				}
			}
			// Only items present now are hooked; items added to the collection later get no
			// StateChanged handler.
			SetAddressesBindings();
		}

		private void SetAddressesBindings()
		{
			foreach (FixingInfo info in _addresses)
			{
				// Plain assignment, so any earlier callback on the item is replaced and it reports
				// to this form.
				info.StateChanged = StateChangedHandler;
			}
		}

		/// <summary>
		/// Re-applies the filter so an item whose new state is hidden drops out, refreshes the
		/// counts, then selects the item if the list shows just one.
		/// </summary>
		private void StateChangedHandler()
		{
			UpdateAddressFilter();
			UpdateAddressesByStateCount();
			if (AddressesListBox != null && AddressesListBox.Items != null && AddressesListBox.Items.Count == 1)
			{
				AddressesListBox.SelectedIndex = 0; 
			}
		}
		#endregion
		#region PInvokes

		[DllImport("User32.DLL")]
		private static extern int SetWindowLong(
			IntPtr hwnd,
			int index,
			int value);

		[DllImport("User32.DLL")]
		private static extern int GetWindowLong(
			IntPtr hwnd,
			int index);
		
		/// <summary>
		///	Toggles sysmenu, minimizebox, maximizebox, and help
		///	buttons of a window.  Note that hiding the minimizebox or maximizebox
		///	will remove the hide the sysmenu as well.
		///	Also note WS_ExContextHelp cannot be used with
		///	WS_Minimize/WS_Maximize styles
		/// </summary>
		/// <param name="window">WPF Window</param>
		/// <param name="sysMenu"></param>
		/// <param name="minimizeBox"></param>
		/// <param name="maximizeBox"></param>
		/// <param name="helpBox"></param>
		private static void SetWindowIcons(Window window, bool sysMenu, bool minimizeBox, bool maximizeBox, bool helpBox)
		{
			// Needs a created handle, so it is called from OnSourceInitialized.
			WindowInteropHelper wi = new WindowInteropHelper(window);

			// Both style words are read, each flag turns one bit on or off, and both are written
			// back; other bits are kept.
			long style = GetWindowLong(wi.Handle, GWL_STYLE);
			long style_ex = GetWindowLong(wi.Handle, GWL_EXSTYLE);

			if (sysMenu)
				style |= WS_SYSMENU;
			else
				style &= ~WS_SYSMENU;

			if (minimizeBox)
				style |= WS_MINIMIZEBOX;
			else
				style &= ~WS_MINIMIZEBOX;

			if (maximizeBox)
				style |= WS_MAXIMIZEBOX;
			else
				style &= ~WS_MAXIMIZEBOX;

			if (helpBox)
				style_ex |= WS_EX_CONTEXTHELP;
			else
				style_ex &= ~WS_EX_CONTEXTHELP;

			// unchecked narrows the long back to int without an overflow exception when a high bit
			// is set.
			SetWindowLong(wi.Handle, GWL_STYLE, unchecked((int)style));
			SetWindowLong(wi.Handle, GWL_EXSTYLE, unchecked((int)style_ex));
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// The native window exists from this point, so the title bar styles and the message hook
		/// are applied here, not in the constructor.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			SetWindowIcons(this, true, false, false, true);

			// hwndSource is utilized as an event to recieve click event for the ? icon on title bar
			HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
			// WndProc sees the window's messages before WPF handles them.
			hwndSource.AddHook(WndProc);

			// call base class method
			base.OnSourceInitialized(e);
		}
		
		/// <summary>
		/// Process the window's message
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <param name="handled"></param>
		/// <returns></returns>
		IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// process the help message (question icon on the window header)
			if (msg == 0x0112 &&
				wParam.ToInt32() == 0xF180)
			{
				// The title bar help button and the Help command both end in OnHelp.
				OnHelp(EventArgs.Empty);
				// Marks the message handled so it is not processed further.
				handled = true;
			}

			// Zero is returned for every message; only the help case sets handled.
			return IntPtr.Zero;
		}

		protected virtual void OnHelp(EventArgs e)
		{
			if (_help != null)
			{
				_help();
			}
		}   
		
		/// <summary>
		/// Add event handler for help command
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			// Binds ApplicationCommands.Help, F1 by default in WPF, to the same help action.
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, Help_Executed));
		}

		private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			OnHelp(EventArgs.Empty);
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Only OK sets DialogResult to true.
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Also called with null arguments to rebuild the page after an item changes; the page is
		/// picked from the selected item's current state.
		/// </summary>
		private void AddressesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Page page = null;

			FixingInfo info = AddressesListBox.SelectedItem as FixingInfo;
			if (info != null)
			{
				// Any state not listed, such as Fixing, leaves page null, so the frame is empty
				// while a re-fix runs.
				switch (info.State)
				{
					case FixingState.NonChanged:
						page = new NonChangedStatePage();
						break;

					case FixingState.Fixed:
						page = new FixedStatePage(info, RevertToOriginalAddress);
						break;

					case FixingState.MultipleMatches:
						page = new MultipleMatchesStatePage(this, info, ReFixAddress, SetResultAddress);
						break;

					case FixingState.FixError:
						page = new ErrorStatePage(info, ReFixAddress, RevertToOriginalAddress);
						break;
				}
			}

			// A null page clears the frame.
			ClientFrame.Content = page;
		}

        private void RevertToOriginalAddress(FixingInfo info, string newAddress)
		{
			// The result becomes the original text; the page is then rebuilt for the item's state.
			info.UpdateResultAddress(info.OriginalAddress);
			AddressesListBox_SelectionChanged(null, null);
		}
		
		private void SetResultAddress(FixingInfo info, string newAddress)
		{
			// The chosen text is standardized with the shared fixer before it is stored.
			info.UpdateResultAddress(_addressFixer.StandardizeAddress(newAddress)); 
	
			AddressesListBox_SelectionChanged(null, null);

			// If the update filtered the selected item out, the first listed item is selected.
			if (AddressesListBox.SelectedItem == null && AddressesListBox.Items.Count > 0)
			{
				AddressesListBox.SelectedIndex = 0; 
			}
		}

		private void ReFixAddress(FixingInfo info, string newAddress)
		{
			// The state right after SetFixingState is captured so the background callback can tell
			// whether the final state differs.
			info.SetFixingState();
			FixingState currentState = info.State;

			// The work runs on a thread pool thread with the trimmed text; this method returns at
			// once.
			System.Threading.ThreadPool.UnsafeQueueUserWorkItem(fi => ReFixAddressInBackground(fi as FixingInfo, newAddress.Trim(), currentState), info);
		}
		
		private void ReFixAddressInBackground(FixingInfo info, string address, FixingState currentState)
		{
			// need to use different instance of AddressFixer because AddressesFixer object is not thread safe
			AddressFixer fixer = new AddressFixer(_addressFixer.Standardization, _addressFixer.LeaveOutPunctuation, _addressFixer.MixCaseDict);	
			
			// Either fixedAddress is set or, on a COMException, fixError holds the code from
			// HResultToErrorCode; no other exception type is caught here.
			IFixedAddress fixedAddress = null;
			FixError fixError = FixError.NoError;
			
			try
			{
				AddressFixerLib.AddressFixer comFixer = new AddressFixerLib.AddressFixer();
				fixedAddress = comFixer.FixAddress(address.Trim(), fixer);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				fixError = (FixError)AddressFixer.HResultToErrorCode(ex.ErrorCode);
			}
			// The result is applied on the item's dispatcher thread without waiting, since the
			// item and the list box belong to the UI.
			info.Dispatcher.BeginInvoke(new Action(delegate
			{
				info.UpdateFixedAddress(fixedAddress, fixError);

				// The page is rebuilt only when the state moved away from the captured one.
				if (info.State != currentState)
				{
					AddressesListBox_SelectionChanged(null, null);
				}

				if (AddressesListBox.SelectedItem == null && AddressesListBox.Items.Count > 0)
				{
					AddressesListBox.SelectedIndex = 0;
				}
			}));
		}

		private void UnchangedAddressesButton_Click(object sender, RoutedEventArgs e)
		{
			UpdateAddressFilter();
		}

		private void UpdateAddressFilter()
		{
			// Each toggle must hold true or false; .Value on a null IsChecked throws.
			bool showUnchanged = UnchangedAddressesButton.IsChecked.Value;
			bool showFixed = FixedAddressesButton.IsChecked.Value;
			bool showMultipleMatch = MultipleMatchAddressesButton.IsChecked.Value;
			bool showError = ErrorAddressesButton.IsChecked.Value;
			var view = System.Windows.Data.CollectionViewSource.GetDefaultView(Addresses);
			if (view == null)
            {
				return;
            }
			view.Filter = null; // this should clear the filter
			// The flags are copied into locals, so the filter keeps the toggle states of this call
			// and must be rebuilt when a toggle or an item state changes.
			view.Filter = o =>
			{
				var info = o as FixingInfo;
				if (info == null)
				{
					return true;
				}
				
				switch (info.State)
				{
					case FixingState.Fixed:
						return showFixed;
					case FixingState.FixError:
						return showError;
					// Items being re-fixed stay listed whatever the toggles say.
					case FixingState.Fixing:
						return true;
					case FixingState.MultipleMatches:
						return showMultipleMatch;
					case FixingState.NonChanged:
						return showUnchanged;
				}
				return true;
			};
		}

		/// <summary>
		/// Counts each of four states; items in Fixing or any other state are in no count.
		/// </summary>
		private void UpdateAddressesByStateCount()
		{
			int unchangedCount = 0;
			int fixedCount = 0;
			int multipleMatchCount = 0;
			int fixErrorCount = 0;

			foreach (FixingInfo info in _addresses)
			{
				switch (info.State)
				{
					case FixingState.Fixed:
						fixedCount++;
						break;
					case FixingState.FixError:
						fixErrorCount++;
						break;
					case FixingState.MultipleMatches:
						multipleMatchCount++;
						break;
					case FixingState.NonChanged:
						unchangedCount++;
						break;
				}
			}
			UnchangedAddressesButton.Content = string.Format(Strings.UnchangedButtonText, unchangedCount);
			FixedAddressesTextBlock.Text = string.Format(Strings.FixedButtonText, fixedCount);
			MultipleMatchAddressesTextBlock.Text = string.Format(Strings.MultipleButtonText, multipleMatchCount);
			ErrorAddressesTextBlock.Text = string.Format(Strings.ErrorButtonText, fixErrorCount);

			// One fixed address gets the singular label; zero or many get the formatted one, e.g.
			// 3 fills 3 into OKButtonUpdateMultipleAddresses.
			if (fixedCount == 1)
			{
				OKButton.Content = Strings.OKButtonUpdateOneAddress;
			}
			else
			{
				OKButton.Content = string.Format(Strings.OKButtonUpdateMultipleAddresses, fixedCount);
			}
			// OK is enabled only when at least one address is fixed.
			OKButton.IsEnabled = (fixedCount > 0);
		}
		#endregion

		#region Dimension stuff
		/// <summary>
		/// The size is saved on every close, whatever the dialog result.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			Settings.Default.AddressFixerFormWidth = Width;
			Settings.Default.AddressFixerFormHeight = Height;
			Settings.Default.Save();
		}

		private void Window_Initialized(object sender, EventArgs e)
		{
			// A saved value of zero or less leaves the size set in XAML.
			if (Settings.Default.AddressFixerFormWidth > 0)
			{
				Width = Settings.Default.AddressFixerFormWidth;
			}

			if (Settings.Default.AddressFixerFormHeight > 0)
			{
				Height = Settings.Default.AddressFixerFormHeight;
			}
		}
		#endregion
	}
}
