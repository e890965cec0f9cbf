using System;
using System.Windows;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for BarcodePropertyPageQRCodeSmsData.xaml
    /// </summary>

#region Promoted Controls

#region BarcodePropertyPageQRCodeSmsData

    /// <summary>
    /// This is the panel in the barcode edit dialog that allows editing concerning QR sms text types.
    /// </summary>
    public partial class BarcodePropertyPageQRCodeSmsData : System.Windows.Controls.UserControl, IBarcodePropertyPageData
    {
        /// <summary>
        /// Separates the phone number from the message body in SMS data; only the first occurrence
        /// ends the number, later ones belong to the text.
        /// </summary>
        private const char QrCodeKeySeperator = ':';

        /// <summary>
        /// Data of the SMS that represents telephone number.
        /// </summary>
        public string TelephoneData { get; set; }

        /// <summary>
        /// Data of the SMS that representes body of the message.
        /// </summary>
        public string TextData { get; set; }

        /// <summary>
        /// Parent object
        /// </summary>
        IObjectPropertyEditDlg _parent = null;

        /// <summary>
        /// Verifies telephone number is empty or not, indicating no-text error
        /// Telephone number is considered as NoneError when empty because
        /// Text could be empty based in SMS specification
        /// </summary>
        BarcodeValidationErrorInfo _phoneNumberErrorInfo;

        /// <summary>
        /// Validates message body data input value
        /// </summary>
        BarcodeValidationErrorInfo _textErrorInfo;

        /// <summary>
        /// Gets the help topic ID for this page of the object edit dlg.
        /// </summary>
        public int HelpTopicId { get { return 1052; } }

        /// <summary>
        /// Full QR content for this page, prefix plus number, separator and text; it is what
        /// UpdateProperties writes to the barcode object.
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
        public BarcodePropertyPageQRCodeSmsData()
        {
            InitializeComponent();
            // Both fields start empty so that CreateData and the empty check in
            // ValidateBarcodeData never see null before any label data is loaded.
            SetDefaultValuesOfFeildsToEmptyString();
        }

        /// <summary>
        /// Updates the Properties of the given barcodeObject with the UI data.
        /// </summary>
        /// <param name="barcodeObject">parameter is of type BarcodeObject</param>
        /// <returns>bool true if successful</returns>
        public bool UpdateProperties(CALROREX.Runtime.BarcodeObject barcodeObject)
        {
            // No validation happens here, unlike the other QR pages; the OK button state set by
            // ValidateBarcodeData and the text handlers is the only guard.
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
                return null;

            // Fields must be filled before validation, and the error info objects must exist
            // before ValidateBarcodeData or any change handler touches them.
            UpdateUIData(barcodeObject.BarcodeText);
            InitializeErrorInfo(barcodeObject);
            // Each error icon binds to its own field's error info, while the shared error label
            // and help link follow whichever field was validated last.
            UpdateDataContextForErrorIcon();
            ValidateBarcodeData();

            return this.textBoxSMSTelephone;
        }

        /// <summary>
        /// Validate barcode data of SMS type
        /// </summary>
        public void ValidateBarcodeData()
        {
            // Cleared first, then rebuilt from the current fields, so Data always reflects
            // TelephoneData and TextData at this moment.
            Data = string.Empty;
            CreateData();

            // An empty message body is allowed, so only the phone number decides the no-text error
            // here.
            if (TelephoneData == string.Empty)
            {
                RaiseDataNoneError(_phoneNumberErrorInfo);
            }
            else
            {
                ChangeErrorInfoToNone(_phoneNumberErrorInfo);
            }

            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Sets Telephone number and Text data from barcode data
        /// </summary>
        /// <param name="data">barcode data String</param>
        private void UpdateUIData(string data)
        {
            if (!QrBarcodeDataType.IsSmsText(data))
                return;

            // Split on every separator, for example "prefix:555:a:b" gives four parts: index 1 is
            // the number and indexes 2 and 3 are rejoined as "a:b".
            string[] seperatedSms = data.Split(QrCodeKeySeperator);
            // No separator after the prefix means there is no number to load, so the fields keep
            // their empty defaults.
            if (seperatedSms.Length == 1)
                return;

            TelephoneData = seperatedSms[1];
            TextData = string.Empty;
            // Rebuilds the message by putting back the separators removed by Split, without adding
            // one after the last part.
            for (int i = 2; i < seperatedSms.Length; i++)
            {
                TextData += seperatedSms[i];
                
                if (i != seperatedSms.Length - 1)
                {
                    TextData += ":";
                }
            }
        }

        /// <summary>
        /// Gets value which determines any of error exist or not.
        /// </summary>
        private bool IsSmsDataHasErrors
        {
            get
            {
                // OK is allowed only when both fields are error-free; one bad field blocks the
                // whole page.
                if ((_textErrorInfo.Error == DYMO.Common.BarcodeError.None) && (_phoneNumberErrorInfo.Error == DYMO.Common.BarcodeError.None))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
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
                btnOK.IsEnabled = !IsSmsDataHasErrors;
        }

        /// <summary>
        /// Event method which handles the UI text change.
        /// </summary>
        private void DataTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            if (textBox == null)
                return;

            if (textBox.Equals(this.textBoxSMSTelephone))
            {
                // The changed field is validated on its own, so an error on the other field stays
                // in place until that field is edited.
                RaiseErrorForInvalidTelephoneData();
            }
            if (textBox.Equals(this.textBoxSmsText))
            {
                RaiseErrorForInvalidTextData();
            }

            // Data is rebuilt only while both fields are valid, so an invalid edit leaves the last
            // valid content in Data.
            if (!IsSmsDataHasErrors)
            {
                //  Prevents Data being filled for invalid data
                CreateData();
            }
        }

        /// <summary>
        /// Raises error of Text Validation for invalid telephone text.
        /// </summary>
        private void RaiseErrorForInvalidTelephoneData()
        {
            // The character check runs before the general QR validation, so an invalid character
            // is reported in place of any other error.
            if (!QrBarcodeDataType.IsTelephoneContentValid(TelephoneData))
            {
                RaiseInvalidCharacterError(_phoneNumberErrorInfo);
                return;
            }

            ValidateText(TelephoneData, _phoneNumberErrorInfo);
            if (_phoneNumberErrorInfo.Error != DYMO.Common.BarcodeError.None)
                return;

            ChangeErrorInfoToNone(_phoneNumberErrorInfo);
        }

        /// <summary>
        /// Raises error of Text Validation for invalid SMS text.
        /// </summary>
        private void RaiseErrorForInvalidTextData()
        {
            ValidateText(TextData, _textErrorInfo);
            // A no-text result from validation is turned into no error because the SMS message
            // body may be empty.
            if ((_textErrorInfo.Error != DYMO.Common.BarcodeError.None) && (_textErrorInfo.Error != DYMO.Common.BarcodeError.NoText))
                return;

            ChangeErrorInfoToNone(_textErrorInfo);
        }

        /// <summary>
        /// Validates text and updates error message accordingly.
        /// </summary>
        /// <param name="textToValidate">Text that needs validation</param>
        /// <param name="error">Error Info class</param>
        private void ValidateText(string textToValidate, BarcodeValidationErrorInfo error)
        {
            error.Error = error.Validate(textToValidate, DYMO.Common.BarcodeType.QRCode);
            error.RaiseErrorPropertyChangedEvent();
            // Points the shared label and help link at this field's error info, so they show the
            // error of the field validated last.
            this.ErrorLabel.DataContext = error;
            this.ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Raises the invalid character error.
        /// </summary>
        /// <param name="error">Error Info class</param>
        private void RaiseInvalidCharacterError(BarcodeValidationErrorInfo error)
        {
            error.Error = DYMO.Common.BarcodeError.InvalidChar;
            error.RaiseErrorPropertyChangedEvent();
            this.ErrorLabel.DataContext = error;
            this.ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Error help link click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            // The help link's DataContext is set only after InitializeBarcodePropertyPageData, so
            // it is null before the page is loaded.
            BarcodeValidationErrorInfo errorInfo = (BarcodeValidationErrorInfo)this.ErrorHelpLink.DataContext;

            if (errorInfo == null)  // no errors to report
                return;

            int nErrorHelpID = BarcodeErrorConverter.BarcodeErrorToHelpID(errorInfo.Error);

            if (nErrorHelpID != -1)
                CalrorexHelp.Show(nErrorHelpID);  // show error help for the current error
        }

        /// <summary>
        /// Creates the data.
        /// </summary>
        private void CreateData()
        {
            // Example: number "555" and text "hi" give the SMS prefix followed by "555:hi"; the
            // separator is written even when the text is empty.
            Data = string.Concat( QrBarcodeDataType.SmsDataPrefix,  TelephoneData, QrCodeKeySeperator, TextData);
        }

        /// <summary>
        /// Sets the default values of fields with empty string.
        /// </summary>
        private void SetDefaultValuesOfFeildsToEmptyString()
        {
            this.TelephoneData = string.Empty;
            this.TextData = string.Empty;
        }

        /// <summary>
        /// Initializes the error info objects with initial values
        /// </summary>
        private void InitializeErrorInfo(CALROREX.Runtime.BarcodeObject targetObject)
        {
            _phoneNumberErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _textErrorInfo = new BarcodeValidationErrorInfo(targetObject);
        }

        /// <summary>
        /// Updates the Data Context member of error icon which server type of error image to be set.
        /// </summary>
        private void UpdateDataContextForErrorIcon()
        {
            this.ErrorIconPhoneNumber.DataContext = _phoneNumberErrorInfo;
            this.ErrorIconText.DataContext = _textErrorInfo;
        }

        /// <summary>
        /// Changes Error Info to None.
        /// </summary>
        /// <param name="error">Error Info class</param>
        private void ChangeErrorInfoToNone(BarcodeValidationErrorInfo error)
        {
            error.Error =DYMO.Common.BarcodeError.None;

            error.RaiseErrorPropertyChangedEvent();
            this.ErrorLabel.DataContext = error;
            this.ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Changes Error Info to BarcodeNoText Error.
        /// </summary>
        /// <param name="error">Error Info class</param>
        private void RaiseDataNoneError(BarcodeValidationErrorInfo error)
        {
            error.Error = DYMO.Common.BarcodeError.NoText;
            error.RaiseErrorPropertyChangedEvent();
            this.ErrorLabel.DataContext = error;
            this.ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }
    }

#endregion
#endregion

}
