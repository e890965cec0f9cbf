using System;
using System.Windows;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Summary description for BarcodePropertyPageQRCodeTextData.
    /// </summary>

#region Promoted Controls

#region BarcodePropertyPageQRCodeTextData
    /// <summary>
    /// This is the panel in the barcode edit dialog that allows editing concerning barcodes.
    /// </summary>
    public partial class BarcodePropertyPageQRCodeTextData : System.Windows.Controls.UserControl, IBarcodePropertyPageData
    {

        // Parent object
        IObjectPropertyEditDlg _parent = null;

        /// <summary>
        /// Created only in InitializeBarcodePropertyPageData; ValidateBarcodeData and the text
        /// handler depend on it being set.
        /// </summary>
        BarcodeValidationErrorInfo _errorInfo;

        /// <summary>
        /// Gets the help topic ID for this page of the object edit dlg.
        /// </summary>
        public int HelpTopicId { get { return 1052; } }

        /// <summary>
        /// Bound two-way to the text box, so Data holds the QR content itself with no prefix added.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the selected barcode type.
        /// </summary>
        /// <value>The type of the selected barcode.</value>
        public DYMO.Common.BarcodeType SelectedBarcodeType { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarcodePropertyPageQRCodeTextData()
        {
            // No default value is set; Data stays null until UpdateUIData runs.
            this.InitializeComponent();
        }

        /// <summary>
        /// Method which validates the barcode data.
        /// </summary>
        public void ValidateBarcodeData()
        {
            // The result is not read here; the OK button uses _errorInfo.Error, which the
            // validation is relied on to update.
            _errorInfo.Validate(Data, DYMO.Common.BarcodeType.QRCode);

            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Updates the Properties with the UI data.
        /// </summary>
        /// <param name="barcodeObject">param is of type BarcodeObject</param>
        /// <returns>bool true if successful</returns>
        public bool UpdateProperties(CALROREX.Runtime.BarcodeObject barcodeObject)
        {
            try
            {
                // Validates again on commit so that text that fails is never written to the
                // barcode object; a thrown exception also rejects it.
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
        /// <param name="propDlg">param is of type IObjectPropertyEditDlg</param>
        /// <param name="labelTemplate">param is of type Label</param>
        /// <param name="labelObject">param is of type labelObject</param>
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
            // Created after Data is loaded; ValidateBarcodeData below needs it.
            _errorInfo = new BarcodeValidationErrorInfo(barcodeObject);
            ErrorIcon.DataContext = _errorInfo;
            ErrorLabel.DataContext = _errorInfo;
            ErrorHelpLink.DataContext = _errorInfo;
            ValidateBarcodeData();

            return this.DataTextBox;
        }

        /// <summary>
        /// Sets Data from the label object.
        /// </summary>
        /// <param name="data">barcode data string</param>
        private void UpdateUIData(string data)
        {
            // Barcode text of another QR kind is not shown as plain text; the page then starts
            // empty.
            if (!QrBarcodeDataType.IsQrCodeDataText(data))
            {
                this.Data = string.Empty;
                return;
            }
            this.Data = data;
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
        /// <param name="sender">param is of type object</param>
        /// <param name="e">param is of type TextChangedEventArgs</param>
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
            if (_errorInfo == null)  // no errors to report
                return;

            int nErrorHelpID = BarcodeErrorConverter.BarcodeErrorToHelpID(_errorInfo.Error);

            if (nErrorHelpID != -1)
                CalrorexHelp.Show(nErrorHelpID);  // show error help for the current error
        }
    }

#endregion
#endregion
}
