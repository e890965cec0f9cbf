/*
 * Edits QR code data that encodes an email address and subject line. UpdateUIData splits an
 * incoming BarcodeText into EmailTextData and EmailSubjectLineData, and CreateData rebuilds Data
 * from them as EmailPrefix, "TO:", address, ";", "SUB:", subject, ";". The address and the subject
 * each have their own error info and icon, while the shared error label and help link show
 * whichever error info was updated last. The OK button is enabled only while both are free of
 * errors, and UpdateProperties writes Data without checking it again.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX;

namespace DYMO.CALROREX
{
    public partial class BarcodePropertyPageQRCodeEmailData : UserControl, IBarcodePropertyPageData
    {
        private const string MailToPrefix = "TO:";
        private const string SubjectPrefix = "SUB:";
        /// <summary>
        /// Ends each field; it also rejoins subject parts that were split on ";".
        /// </summary>
        private const string EndOfFeildSuffix = ";";
        private IObjectPropertyEditDlg _parent;
        private BarcodeValidationErrorInfo _emailErrorInfo;
        private BarcodeValidationErrorInfo _subjectErrorInfo;

     
        #region IBarcodePropertyPageData Members
        
        public int HelpTopicId
        {
            get { return 1052; }
        }

        public string Data { get; set; }
        public BarcodeType SelectedBarcodeType { get; set; }

        public string EmailSubjectLineData { get; set; }

        public string EmailTextData { get; set; }

        public BarcodePropertyPageQRCodeEmailData()
        {
            InitializeComponent();
            // Starts both fields as empty strings, so later Trim and concatenation never meet
            // null.
            SetDefaultValuesOfFeildsToEmptyString();
        }

        /// <summary>
        /// No validation happens here; the page relies on the OK button staying disabled while an
        /// error is shown.
        /// </summary>
        public  bool UpdateProperties(BarcodeObject barcodeObject)
        {
            barcodeObject.BarcodeText = Data;
            return true;
        }

        public UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, DYMO.CALROREX.Runtime.Label labelTemplate, LabelObject labelObject)
        {
            _parent = propDlg;

            if ((labelObject as BarcodeObject) == null)
                return null;

            var barcodeObject = labelObject as BarcodeObject;
            UpdateUIData(barcodeObject.BarcodeText);
            InitializeErrorInfo(barcodeObject);
            UpdateDataContextForErrorIcon();

            // Validating right after loading makes an empty address show NoText and disables OK.
            ValidateBarcodeData();

            return textBoxEmail;
        }

        public void ValidateBarcodeData()
        {
            // Data is rebuilt from both fields on every validation.
            Data = String.Empty;
            CreateData();
            if (String.IsNullOrEmpty(EmailTextData))
                RaiseDataNoneError(_emailErrorInfo);
            else
                ChangeErrorInfoToNone(_emailErrorInfo);

            ChangeEnableStateOfOkButton();

        }
        
        #endregion

        private void UpdateUIData(string data)
        {
            // Data not in email form leaves both fields empty.
            if (!QrBarcodeDataType.IsEmailText(data))
                return;

            // Regex.Replace treats EmailPrefix as a pattern and removes every match, ignoring
            // case.
            data = Regex.Replace(data, QrBarcodeDataType.EmailPrefix, String.Empty, RegexOptions.IgnoreCase);
            string[] email = data.Split(';');
            string emailText = email[0];
            string emailSubjectText = String.Empty;
            for (int i = 1; i < email.Length - 1; i++)
            {
                emailSubjectText += email[i]; 
                if (i != email.Length - 2) 
                    emailSubjectText += EndOfFeildSuffix;
            }

            // The "TO:" and "SUB:" prefixes are removed wherever they occur, ignoring case.
            EmailTextData = Regex.Replace(emailText, MailToPrefix, String.Empty, RegexOptions.IgnoreCase);
            EmailSubjectLineData = Regex.Replace(emailSubjectText, SubjectPrefix, String.Empty,RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// True when either the address or the subject error info holds an error.
        /// </summary>
        private bool IsSmsDataHasErrors
        {
            get
            {
                return _emailErrorInfo.Error != BarcodeError.None || _subjectErrorInfo.Error != BarcodeError.None;
            }
        }

        private void ChangeEnableStateOfOkButton()
        {
            var okBtn = (_parent != null) ? _parent.GetOKButton() : null;
            if (okBtn != null)
                okBtn.IsEnabled = !IsSmsDataHasErrors;
        }

        /// <summary>
        /// Both text boxes share this handler, and the sender decides which field is validated;
        /// Data is rebuilt only when neither field has an error.
        /// </summary>
        private void DataTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            if (tb.Equals(textBoxEmail))
                RaiseErrorForInvalidEmailData();

            if (tb.Equals(textBoxEmailSubjectLine))
                RaiseErrorForInvalidTextData();

            if (!IsSmsDataHasErrors)
                CreateData();
        }

        private void RaiseErrorForInvalidEmailData()
        {
            // A non-blank address that fails the syntax check gets InvalidSyntax and skips the
            // barcode check; a blank address goes to ValidateText, which gives its own result.
            if (!String.IsNullOrEmpty(EmailTextData.Trim()) && !IsEmailSyntaxValid(EmailTextData))
            {
                RaiseInvalidSyntaxError(_emailErrorInfo);
                return;
            }

            ValidateText(EmailTextData, _emailErrorInfo);
            if (_emailErrorInfo.Error != BarcodeError.None)
                return;
            ChangeErrorInfoToNone(_emailErrorInfo);
        }


        private void RaiseInvalidSyntaxError(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.InvalidSyntax;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
            
        }

        private void RaiseErrorForInvalidTextData()
        {
            ValidateText(EmailSubjectLineData, _subjectErrorInfo);
            // A missing subject is allowed, so NoText is turned into no error like a valid
            // subject.
            if (_subjectErrorInfo.Error != BarcodeError.None && _subjectErrorInfo.Error != BarcodeError.NoText)
                return;

            ChangeErrorInfoToNone(_subjectErrorInfo);
        }


        /// <summary>
        /// Checks the text against the QRCode rules and points the shared error label and help link
        /// at this error info.
        /// </summary>
        private void ValidateText(string textToValidate, BarcodeValidationErrorInfo error)
        {
            error.Error = error.Validate(textToValidate, BarcodeType.QRCode);
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();

        }

        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens help for whichever error info the help link is currently bound to.
            var errorInfo = (BarcodeValidationErrorInfo)ErrorHelpLink.DataContext;

                if (errorInfo == null)
                    return;

                var helpId = BarcodeErrorConverter.BarcodeErrorToHelpID(errorInfo.Error);
                if (helpId != -1)
                    CalrorexHelp.Show(helpId);

        }

        private void SetDefaultValuesOfFeildsToEmptyString()
        {
            EmailSubjectLineData = String.Empty;
            EmailTextData = String.Empty;
        }


        private void CreateData()
        {
            Data = QrBarcodeDataType.EmailPrefix + MailToPrefix + EmailTextData + EndOfFeildSuffix +
                          SubjectPrefix + EmailSubjectLineData + EndOfFeildSuffix;
        }

    
        private void InitializeErrorInfo(BarcodeObject targetObject)
        {
            _emailErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _subjectErrorInfo = new BarcodeValidationErrorInfo(targetObject);
        }


        private void UpdateDataContextForErrorIcon()
        {
            ErrorIconEmail.DataContext = _emailErrorInfo;
            ErrorIconSubject.DataContext = _subjectErrorInfo;
        }


        private void ChangeErrorInfoToNone(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.None;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }
        

        private void RaiseDataNoneError(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.NoText;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        public static bool IsEmailSyntaxValid(string email)
        {
            var regex = new Regex(@"^[^;]+@[^;]+?\.[^;]{2,}$");
            return regex.IsMatch(email);
        }

    }


}
