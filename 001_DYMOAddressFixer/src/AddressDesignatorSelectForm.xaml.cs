/*
 * A dialog that asks for one address designator and enables OK only while the typed text falls
 * inside a given range. The constructor stores the bounds and tries to parse them as integers. It
 * also copies layout settings from the owner and fills in the prompt and the address template.
 * Each text change checks the entry again, either as a number with an optional even or odd rule or
 * as an uppercase string between the bounds, and turns OK on or off. Clicking OK stores the text
 * in Value and closes the dialog with DialogResult true.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddressFixerLib;

namespace DYMO.AddressFixer
{
    public partial class AddressDesignatorSelectForm : Window
    {
        private readonly string _lowRange;
        private readonly string _highRange;
        /// <summary>
        /// These stay 0 when the matching bound does not parse as an integer, and IsNumericRange
        /// relies on that.
        /// </summary>
        private readonly int _lowRangeInt;
        private readonly int _highRangeInt;
        private readonly AddressRangeTypeEnum _rangeType;
        /// <summary>
        /// Set only by the OK handler, so Value stays null when the dialog is cancelled or closed
        /// any other way.
        /// </summary>
        private string _value;

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public AddressDesignatorSelectForm(Window owner, string addressTemplate, string lowRange, string highRange, AddressRangeTypeEnum rangeType)
        {
            _lowRange = lowRange;
            _highRange = highRange;
            _rangeType = rangeType;
            Owner = owner;
            // TryParse writes 0 on failure, so letter bounds such as "A" and "F" leave both
            // integers at 0.
            int.TryParse(lowRange, out _lowRangeInt);
            int.TryParse(highRange, out _highRangeInt);
            
            // Copying the flow direction and layout transform makes the dialog follow the owner's
            // right-to-left setting and scaling.
            if (owner != null)
            {
                this.FlowDirection = owner.FlowDirection;
                this.LayoutTransform = owner.LayoutTransform;
            }

            string rangeTypeString;
            switch (rangeType)
            {
                case AddressRangeTypeEnum.AddressRange_Even:
                     rangeTypeString = "even";
                     break;
                case AddressRangeTypeEnum.AddressRange_Odd:
                     rangeTypeString = "odd";
                    break;
                default:
                    rangeTypeString = "";
                    break;
            }

            // Must run before AddressRangeText and Address are set, because it creates those named
            // elements.
            InitializeComponent();

            if (IsNumericRange())
            {
                AddressRangeText.Text = string.Format(Strings.AddressRangeNumber, rangeTypeString, lowRange, highRange);
            }
            else
            {
                // A character range has no parity, so an empty type word is passed to the format
                // string.
                AddressRangeText.Text = string.Format(Strings.AddressRangeChar, "", lowRange, highRange);
            }
            
            Address.Text = addressTemplate;
        }

        /// <summary>
        /// A range counts as numeric when at least one bound parsed to a nonzero number; for
        /// example, bounds "1" and "9" are numeric and "A" and "F" are not.
        /// </summary>
        private bool IsNumericRange()
        {
            return _lowRangeInt != 0 || _highRangeInt != 0;
        }
       
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            _value = AddressDesignatorTextBox.Text;
            DialogResult = true;
            Close();
        }

        private void AddressDesignatorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool valueIsCorrect = false;
            if (! IsNumericRange())
            {
                // The input is uppercased and compared as a string against the bounds, inclusive
                // at both ends; with bounds "A" and "F", typing "c" becomes "C" and passes.
                string value = AddressDesignatorTextBox.Text.ToUpper();
                valueIsCorrect = _lowRange.CompareTo(value) <= 0 && value.CompareTo(_highRange) <= 0;
            }
            else
            {
                int value;
                if (int.TryParse(AddressDesignatorTextBox.Text, out value))
                {
                    // Bounds are inclusive, and Even and Odd also check parity; for example, with
                    // 100..198 Even, 150 passes and 151 fails. Text that is not an integer, or any
                    // other range type, leaves OK disabled.
                    switch (_rangeType)
                    {
                        case AddressFixerLib.AddressRangeTypeEnum.AddressRange_Both:
                            valueIsCorrect = _lowRangeInt <= value && value <= _highRangeInt;
                            break;
                        case AddressFixerLib.AddressRangeTypeEnum.AddressRange_Even:
                            valueIsCorrect = _lowRangeInt <= value && value <= _highRangeInt && value % 2 == 0;
                            break;
                        case AddressFixerLib.AddressRangeTypeEnum.AddressRange_Odd:
                            valueIsCorrect = _lowRangeInt <= value && value <= _highRangeInt && value % 2 == 1;
                            break;
                    }
                }
            }
            OKButton.IsEnabled = valueIsCorrect;
        }

        private void AddressDesignatorTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the key as handled stops a space from being typed into the designator box.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void AddressDesignatorTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the caret in the designator box as soon as the dialog opens.
            AddressDesignatorTextBox.Focus();
        }
    }
}
