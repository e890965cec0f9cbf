/*
 * Property page for a barcode's data, which is either fixed text typed into DataTextBox or a link
 * to another object on the label picked from LinkedObjectsListCombo.
 * InitializeBarcodePropertyPageData reads the barcode object, lists the objects it can link to,
 * sets the radio buttons from LinkedObjectName and returns the control that should get focus.
 * Radio button and text changes update IsFixedData and call ValidateBarcodeData, which enables the
 * dialog's OK button only while there is no error. UpdateProperties writes the choice back to the
 * barcode object, either as validated fixed text with the link cleared or as the selected link
 * name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.Common;
using DYMO.CALROREX;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public partial class BarcodePropertyPageData : UserControl, IBarcodePropertyPageData
    {
        /// <summary>
        /// Created in InitializeBarcodePropertyPageData; it stays null until then, which
        /// ErrorHelpLink_Click checks for.
        /// </summary>
        private BarcodeValidationErrorInfo _errorInfo;
        private IObjectPropertyEditDlg _parent;
        private readonly LinkedListCollection _linkedListCollection = new LinkedListCollection();
        
        #region IBarcodePropertyPageData Members

        public int HelpTopicId
        {
            get { return 1002; }
        }

        public string Data { get; set; }
        public BarcodeType SelectedBarcodeType { get; set; }
        /// <summary>
        /// True when the barcode shows typed text, false when it takes its data from a linked
        /// object.
        /// </summary>
        public bool IsFixedData { get; set; }

        #endregion

        public BarcodePropertyPageData()
        {
            InitializeComponent();
        }

            
        /// <summary>
        /// Returns false, with nothing written, when the fixed text fails validation or validation
        /// throws; in linked mode it always returns true.
        /// </summary>
        public bool UpdateProperties(BarcodeObject barcodeObject )
        {
            if (IsFixedData)
            {
                try
                {
                    // Validates the text box contents, although Data is what gets written below.
                    if (_errorInfo.Validate(DataTextBox.Text, SelectedBarcodeType) != BarcodeError.None)
                        return false;
                }
                catch(Exception)
                {
                    return false;
                }

                barcodeObject.BarcodeText = Data;

                // Clearing the link makes the barcode use the fixed text.
                barcodeObject.LinkedObjectName = string.Empty;
                // IsChecked is a nullable bool; an indeterminate checkbox leaves IsVariable as it
                // was.
                if (VariableCheckBox.IsChecked != null)
                    barcodeObject.IsVariable = VariableCheckBox.IsChecked.Value;
            }
            else
            {
                // With no selection the barcode object is left unchanged; BarcodeText and
                // IsVariable are untouched in linked mode.
                if (LinkedObjectsListCombo.SelectedItem != null)
                    barcodeObject.LinkedObjectName = LinkedObjectsListCombo.SelectedItem.ToString();
            }

            return true;
        }

        public UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, DYMO.CALROREX.Runtime.Label labelTemplate, LabelObject labelObject)
        {
            _parent = propDlg;

            // A non-barcode object returns null and leaves the page's fields unset.
            if ((labelObject as BarcodeObject) == null)
                return null;
            var barcodeObject = labelObject as BarcodeObject;

            Data = barcodeObject.BarcodeText;
            _errorInfo = new BarcodeValidationErrorInfo(barcodeObject);

            UpdateErrorInformation();

            AddLinkedListCollectionFromLabel(labelTemplate, barcodeObject);
            
            VariableCheckBox.IsChecked = barcodeObject.IsVariable;

       
            // With no other object to link to, the page offers only fixed text and focuses the
            // text box.
            if (_linkedListCollection.Count == 0)
            {
                UpdateFixedAndLinkedRadioButtonForEmptyLinkedList();
                return DataTextBox;
            }
            
            LinkedListItem selectedLinkedListItem = null;

            // A stored link name puts the page in linked mode and selects that name in the list;
            // for example LinkedObjectName "ADDRESS" selects the item named "ADDRESS".
            if (!String.IsNullOrEmpty(barcodeObject.LinkedObjectName))
            {
                selectedLinkedListItem = _linkedListCollection.GetItem(barcodeObject.LinkedObjectName);
                IsFixedData = false;
            }
            else
                IsFixedData = true;

            UpdateLinkedObjectsListCombo(selectedLinkedListItem);

            UpdateFixedAndLinkedRadioButton();

            if (IsFixedData)
                return DataTextBox;

            // In linked mode the variable checkbox is disabled, matching the radio button
            // handlers, which enable it only for fixed text.
            VariableCheckBox.IsEnabled = false;
            return LinkedObjectsListCombo;
        }

        /// <summary>
        /// In linked mode there is no typed text to check, so any earlier error is cleared.
        /// </summary>
        public void ValidateBarcodeData()
        {
            if (IsFixedData)
                _errorInfo.Validate(DataTextBox.Text, SelectedBarcodeType);
            else
                _errorInfo.ClearError();

            // _parent is null until InitializeBarcodePropertyPageData runs, in which case no
            // button is changed.
            var okBtn = (_parent != null) ? _parent.GetOKButton() : null;
            if (okBtn != null)
                okBtn.IsEnabled = (_errorInfo.Error == BarcodeError.None);
        }


        private void UpdateFixedAndLinkedRadioButtonForEmptyLinkedList()
        {
            FixedRadioButton.IsChecked = true;
            LinkedRadioButton.IsChecked = false;
            LinkedRadioButton.IsEnabled = false;
            LinkedObjectsListCombo.IsEnabled = false;
        }


        private void UpdateErrorInformation()
        {
            ErrorIcon.DataContext = _errorInfo;
            ErrorLabel.DataContext = _errorInfo;
            ErrorHelpLink.DataContext = _errorInfo;
        }


        /// <summary>
        /// Link candidates are the names of every other object on the label except shapes and
        /// images; the barcode itself is skipped.
        /// </summary>
        private void AddLinkedListCollectionFromLabel(DYMO.CALROREX.Runtime.Label labelTemplate, LabelObject targetObject)
        {
            if (labelTemplate == null)
                return;

            if (targetObject == null)
                return;

            foreach (var tmpObject in labelTemplate.LabelObjects)
            {
                if (tmpObject == targetObject)
                    continue;

                if (tmpObject as ShapeObject != null || tmpObject as ImageObject != null)
                    continue;

                _linkedListCollection.Add(new LinkedListItem(tmpObject.Name));
            }
        }

        private void UpdateLinkedObjectsListCombo(LinkedListItem selectedItem)
        {
            LinkedObjectsListCombo.DataContext = _linkedListCollection;
            LinkedObjectsListCombo.SelectedItem = selectedItem;
        }


        private void UpdateFixedAndLinkedRadioButton()
        {
            FixedRadioButton.IsChecked = IsFixedData;
            LinkedRadioButton.IsChecked = !IsFixedData;
        }


        // *************************************************************
        // UI Event Handlers
        // *************************************************************

        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            if (_errorInfo == null)
                return;

            // -1 means the error has no help topic.
            var helpId = BarcodeErrorConverter.BarcodeErrorToHelpID(_errorInfo.Error);
            if (helpId != -1)
                CalrorexHelp.Show(helpId);
        }


        private void LinkedRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null)
                return;

            // Checking the linked button turns fixed mode off; these handlers run on Checked, so
            // unchecking a button does not call them.
            if (rb.IsChecked != null) IsFixedData = !rb.IsChecked.Value;
            VariableCheckBox.IsEnabled = IsFixedData;
            ValidateBarcodeData();
        }

        private void FixedRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null)
                return;

            if (rb.IsChecked != null) IsFixedData = rb.IsChecked.Value;
            VariableCheckBox.IsEnabled = IsFixedData;
            ValidateBarcodeData();
        }

        private void DataTextBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Puts the caret after the last character when the box gains focus.
            DataTextBox.CaretIndex = DataTextBox.Text.Length;
        }

        private void DataTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            // make all letters uppercase
            if (!string.IsNullOrEmpty(tb.Text))
            {
                // Uppercases every character; for example "ab1c" becomes "AB1C".
                char[] chars = tb.Text.ToCharArray();
                var newChars = new char[chars.Length];
                int j = 0;
                foreach (char c in chars)
                    newChars[j++] = Char.ToUpper(c);
                var newText = new string(newChars);
                // Text is set only when it changed, so the TextChanged raised by this assignment
                // finds nothing to change and does not loop.
                if (newText != tb.Text)
                {
                    tb.Text = newText;
                    tb.CaretIndex = newText.Length;
                }
            }
            ValidateBarcodeData();
        }
    }
}
