using System;
using System.Windows;
using System.Text.RegularExpressions;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for BarcodePropertyPageQRCodeUrlData.xaml
    /// </summary>
    public partial class BarcodePropertyPageQRCodeUrlData : System.Windows.Controls.UserControl, IBarcodePropertyPageData
    {
        /// <summary>
        /// Parent object
        /// </summary>
        IObjectPropertyEditDlg _parent = null;

        /// <summary>
        /// Created only in InitializeBarcodePropertyPageData; earlier validation or OK button
        /// updates would hit a null reference.
        /// </summary>
        BarcodeValidationErrorInfo _errorInfo;

        /// <summary>
        /// Gets the help topic ID for this page of the object edit dlg.
        /// </summary>
        public int HelpTopicId { get { return 1052; } }

        /// <summary>
        /// Prefixed QR content built from UrlData; empty while no address is entered.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the selected barcode type.
        /// </summary>
        /// <value>The type of the selected barcode.</value>
        public DYMO.Common.BarcodeType SelectedBarcodeType { get; set; }

        /// <summary>
        /// Gets url data.
        /// </summary>
        public string UrlData { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarcodePropertyPageQRCodeUrlData()
        {
            InitializeComponent();
            // The empty default lets ValidateBarcodeData report no-text when the label holds no
            // address.
            SetDefaultValuesOfFeildsToEmptyString();
        }

        /// <summary>
        /// Updates the Properties with the UI data.
        /// </summary>
        /// <param name="barcodeObject">parameter is of type BarcodeObject</param>
        /// <returns>bool true if successful</returns>
        public bool UpdateProperties(CALROREX.Runtime.BarcodeObject barcodeObject)
        {
            try
            {
                // Validates again on commit so that failing content is never written; a throw from
                // validation also returns false.
                if (_errorInfo.Validate(Data, DYMO.Common.BarcodeType.QRCode) != DYMO.Common.BarcodeError.None)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            barcodeObject.BarcodeText = this.Data;

            return true;
        }

        /// <summary>
        /// Fills the UI fields with data from the template
        /// </summary>
        /// <param name="propDlg">parameter is of type IObjectPropertyEditDlg</param>
        /// <param name="labelTemplate">parameter is of type Label</param>
        /// <param name="labelObject">parameter is of type labelObject</param>
        /// <returns>System.Windows.UIElement</returns>
        public System.Windows.UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg,
                                                                          CALROREX.Runtime.Label labelTemplate,
                                                                          CALROREX.Runtime.LabelObject labelObject)
        {
            _parent = propDlg;

            CALROREX.Runtime.BarcodeObject barcodeObject = labelObject as CALROREX.Runtime.BarcodeObject;
            if (barcodeObject == null)
            {
                return null;
            }

            UpdateUIData(barcodeObject.BarcodeText);
            _errorInfo = new BarcodeValidationErrorInfo(barcodeObject);
            ErrorIcon.DataContext = _errorInfo;
            ErrorLabel.DataContext = _errorInfo;
            ErrorHelpLink.DataContext = _errorInfo;
            ValidateBarcodeData();

            return textBoxURL;
        }

        /// <summary>
        /// Validates barcode data.
        /// </summary>
        public void ValidateBarcodeData()
        {
            Data = string.Empty;
            // Checked before the prefix is added, since the prefix alone would make Data non-empty
            // and hide a missing address.
            if (string.IsNullOrEmpty(UrlData))
            {
                RaiseBarcodeNoTextError();
            }
            else
            {
                CreateData();
                // The returned error is ignored; the OK button reads _errorInfo.Error, which the
                // validation is relied on to update.
                _errorInfo.Validate(Data, DYMO.Common.BarcodeType.QRCode);

                ChangeEnableStateOfOkButton();
            }
        }

        /// <summary>
        /// Sets Url from the label object.
        /// </summary>
        /// <param name="data">barcode data string</param>
        private void UpdateUIData(string data)
        {
            if (!QrBarcodeDataType.IsUrlText(data))
            {
                return;
            }

            // Removes the URL prefix in any letter case so that only the address appears in the
            // text box.
            UrlData = Regex.Replace(data, QrBarcodeDataType.UrlPrefix, String.Empty, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Changes the enabled state of OK button based on the errors.
        /// </summary>
        private void ChangeEnableStateOfOkButton()
        {
            System.Windows.Controls.Button btnOK = null;
            if (_parent != null)
                btnOK = _parent.GetOKButton();

            if (btnOK != null)
                btnOK.IsEnabled = (_errorInfo.Error == DYMO.Common.BarcodeError.None);
        }

        /// <summary>
        /// Validates the barcode data every time the text changes.
        /// </summary>
        /// <param name="sender">parameter is of type object</param>
        /// <param name="e">parameter is of type TextChangedEventArgs</param>
        private void DataTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            if (textBox == null)
                return;

            ValidateBarcodeData();
        }

        /// <summary>
        /// Error help link click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            // Null until InitializeBarcodePropertyPageData has run.
            if (_errorInfo == null)  // no errors to report
                return;

            int nErrorHelpID = BarcodeErrorConverter.BarcodeErrorToHelpID(_errorInfo.Error);

            if (nErrorHelpID != -1)
                CalrorexHelp.Show(nErrorHelpID);  // show error help for the current error
        }

        /// <summary>
        /// Sets the default values of fields with empty string.
        /// </summary>
        private void SetDefaultValuesOfFeildsToEmptyString()
        {
            this.UrlData = string.Empty;
        }

        /// <summary>
        /// Changes and raises barcode error for no text.
        /// </summary>
        private void RaiseBarcodeNoTextError()
        {
            _errorInfo.Error = DYMO.Common.BarcodeError.NoText;
            _errorInfo.RaiseErrorPropertyChangedEvent();
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Creates the barcode Data with the text in textbox.
        /// </summary>
        private void CreateData()
        {
            // Example: "example.org" becomes the URL prefix followed by "example.org".
            Data = QrBarcodeDataType.UrlPrefix + UrlData;
        }
    }
}
