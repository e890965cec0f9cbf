/*
 * Page shown when an address has several candidate matches. The user can either retype the address
 * and re-check it, or pick a listed match. A match without number ranges is accepted at once
 * through the result callback. A match with ranges opens a dialog for choosing a number, then
 * rebuilds the address through ComposeAddressForRechecking and sends it back through the re-fix
 * callback. Unloading drops every reference so the page holds nothing after navigation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.Common;

namespace DYMO.AddressFixer
{
    public partial class MultipleMatchesStatePage : Page
    {
        private AddressFixerForm _owner;
        private FixingInfo       _fixingInfo;

        /// <summary>
        /// Both callbacks belong to the owner; one re-checks an address, the other accepts an
        /// address as final.
        /// </summary>
        private ReFixAdressDelegate _reFixAddress;
        private ReFixAdressDelegate _setResultAddress;

        static readonly char[] _digits = new [] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        public MultipleMatchesStatePage(AddressFixerForm owner, 
                                        FixingInfo info,
                                        ReFixAdressDelegate reFixAddress,
                                        ReFixAdressDelegate setResultAddress)
        {
            _owner = owner;
            _fixingInfo = info;
            _reFixAddress = reFixAddress;
            _setResultAddress = setResultAddress;
            // DataContext is set before InitializeComponent, so bindings created from XAML see the
            // FixingInfo from the start.
            DataContext = info;

            InitializeComponent();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            _owner = null;
            DataContext = null;
            _fixingInfo = null;
            
            _reFixAddress = null;
            _setResultAddress = null;
        }

        private void FixButton_Click(object sender, RoutedEventArgs e)
        {
            // After Page_Unloaded these fields are null, so a late click does nothing.
            if (_reFixAddress == null || _fixingInfo == null) return;

            _reFixAddress(_fixingInfo, UpdatedAddressTextBox.Text);
        }

        /// <summary>
        /// Splits a range bound into a prefix and a number: "N125" gives ("N","125"), "125A" gives
        /// ("125","A"), "ABC" gives ("","ABC"), and null or "" gives ("","0").
        /// </summary>
        private static Pair<string, string> SplitRange(string range)
        {
            if (string.IsNullOrEmpty(range))      return new Pair<string, string>(string.Empty, "0");

            int val;

            // A purely numeric bound is normalized through int, so "007" gives ("","7").
            if (int.TryParse(range, out val))         return new Pair<string, string>(string.Empty, val.ToString());
           
            var first = range.IndexOfAny(_digits);

            // When the first digit is not at position 0, everything before it is the prefix.
            if (first > 0)                        return new Pair<string, string>(range.Substring(0, first), range.Substring(first));

            var last = range.LastIndexOfAny(_digits);

            // Otherwise the split falls after the last digit; with no digits, last is -1 and the
            // whole text goes to Second.
            return new Pair<string, string>(range.Substring(0, last + 1), range.Substring(last + 1));
        }

        private void ChooseMatchButton_Click(object sender, RoutedEventArgs e)
        {
            var match = AddressMatchesListBox.SelectedItem as AddressMatch;
            if (match == null) return;

            // Primary ranges take precedence; the secondary range is used only when there is no
            // primary.
            if (match.Match.HasPrimary || match.Match.HasSecondary)
            {
                string low, high, dirs;
                AddressFixerLib.AddressRangeTypeEnum type;

                if (match.Match.HasPrimary)
                {
                    // For "N125" to "N199", low becomes "N", dirs "125" and high "199"; the prefix
                    // of the high bound is ignored.
                    var lowRange = SplitRange(match.Match.PrimaryLow);
                    low = lowRange.First;
                    dirs = lowRange.Second;

                    high = SplitRange(match.Match.PrimaryHigh).Second;
                    type = match.Match.PrimaryType;
                }
                else
                {
                    var lowRange = SplitRange(match.Match.SecondaryLow);
                    low = lowRange.First;
                    dirs = lowRange.Second;

                    high = SplitRange(match.Match.SecondaryHigh).Second;
                    type = match.Match.SecondaryType;
                }

                var addressAdfForm = new AddressDesignatorSelectForm(_owner, match.AddressTemplate,
                                                                      dirs, high, type);

                // Only a true dialog result triggers a re-check; cancelling leaves the page as it
                // was.
                if (addressAdfForm.ShowDialog().Value)
                {
                    var primaryRange = "";
                    var secondaryRange = "";

                    if (match.Match.HasPrimary)
                    {
                        // The kept prefix is joined to the chosen value, so "N" plus "150" gives
                        // "N150".
                        primaryRange = low + addressAdfForm.Value;
                    }
                    else
                    {
                        secondaryRange = low + addressAdfForm.Value;
                    }

                    _reFixAddress(_fixingInfo,
                        match.Match.ComposeAddressForRechecking(primaryRange,
                                                                secondaryRange));
                }
            }
            else
            {
                // With no ranges to fill, the match template is taken as the final address.
                _setResultAddress(_fixingInfo, match.AddressTemplate);
            }
        }

        private void AddressMatchesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChooseMatchButton.IsEnabled = AddressMatchesListBox.SelectedItem != null;
        }

        private void AddressMatchesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks that land on a TextBlock, that is on item text, choose a match;
            // clicks on other elements are ignored.
            if (!(e.OriginalSource as TextBlock != null))
            {
                return;
            }

            // Reuses the button handler, which does not read its arguments.
            ChooseMatchButton_Click(null, null);
        }
    }
}
