/*
 * Edits the eight vCard fields of a QR barcode and keeps Data, the encoded vCard text, in step
 * with them. InitializeBarcodePropertyPageData parses the barcode's existing text into the field
 * properties, creates one BarcodeValidationErrorInfo per field, binds them to the error icons and
 * then validates. After that, each edit in a text box validates only that field, updates the
 * shared error label and help link, and enables or disables the host dialog's OK button. Data is
 * rebuilt only while no field has an error, and UpdateProperties copies Data into the barcode's
 * text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Linq;

namespace DYMO.CALROREX
{
    public partial class BarcodePropertyPageQRCodeVCardData : UserControl, IBarcodePropertyPageData
    {
        #region Private Readonly Fields

        /// <summary>
        /// Used by CreateData: the first name follows N: and the last name follows the ; separator
        /// on the same line, as in N:Ann;Lee.
        /// </summary>
        private const string FirstNamePrefix = "N:";
        private const string LastNamePrefix = ";";
        private const string JobTitlePrefix = "TITLE:";
        private const string PhoneNumberPrefix = "TEL:";
        private const string CompanyNamePrefix = "ORG:";
        private const string AddressPrefix = "ADR:";
        private const string EmailPrefix = "EMAIL:";

        /// <summary>
        /// UpdateUIData compares these keys with the text before the first colon of each line. The
        /// switch is case-sensitive, although the prefix removal that follows ignores case.
        /// </summary>
        private const string FirstNameKey = "N";
        private const string JobTitleKey = "TITLE";
        private const string OrganizationNameKey = "ORG";
        private const string AddressKey = "ADR";
        private const string TelephoneNumberKey = "TEL";
        private const string EmailKey = "EMAIL";
        private const string UrlKey = "URL";

        private const char QrCodeKeySeperator = ':';
        private const char NameSeperator = ';';

        /// <summary>
        /// Both equal Environment.NewLine: EndOfLineCharacter ends each line CreateData writes, and
        /// FieldSeperator splits lines when parsing.
        /// </summary>
        private string EndOfLineCharacter = Environment.NewLine;
        private string FieldSeperator = Environment.NewLine;

        /// <summary>
        /// UpdateNameData re-reads N:first;last by splitting on semicolons, so a semicolon inside
        /// either name would land in the wrong field; the name validators therefore reject it.
        /// </summary>
        private readonly string[] _invalidNameCharacter = new string[] { NameSeperator.ToString() };
        private IObjectPropertyEditDlg _parent;
        #endregion
        #region Private fields

        /// <summary>
        /// One error record per field, created in InitializeErrorInfo. They are null until
        /// InitializeBarcodePropertyPageData has run, so that method must run before any text
        /// change is validated.
        /// </summary>
        private BarcodeValidationErrorInfo _firstnameErrorInfo;
        private BarcodeValidationErrorInfo _lastnameErrorInfo;
        private BarcodeValidationErrorInfo _companyErrorInfo;
        private BarcodeValidationErrorInfo _titleErrorInfo;
        private BarcodeValidationErrorInfo _phoneNumberErrorInfo;
        private BarcodeValidationErrorInfo _addressErrorInfo;
        private BarcodeValidationErrorInfo _emailErrorInfo;
        private BarcodeValidationErrorInfo _webPageErrorInfo;

        #endregion
        #region Public Properties
        public int HelpTopicId
        {
            get { return 1052; }
        }

        public string Data
        {
            get;
            set;
        }

        public BarcodeType SelectedBarcodeType
        {
            get;
            set;
        }

        public string FirstNameData
        {
            get;
            set;
        }

        public string LastNameData
        {
            get;
            set;
        }

        public string CompanyData
        {
            get;
            set;
        }

        public string JobTitleData
        {
            get;
            set;
        }

        public string TelephoneNumberData
        {
            get;
            set;
        }

        public string AddressData
        {
            get;
            set;
        }

        public string EmailData
        {
            get;
            set;
        }

        public string WebsiteData
        {
            get;
            set;
        }

        /// <summary>
        /// True only when all eight fields are null or empty. In that case CreateData clears Data
        /// instead of emitting a vCard made of empty lines.
        /// </summary>
        private bool IsFieldsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(FirstNameData) && string.IsNullOrEmpty(LastNameData) && string.IsNullOrEmpty(CompanyData) && string.IsNullOrEmpty(JobTitleData) && string.IsNullOrEmpty(TelephoneNumberData) && string.IsNullOrEmpty(AddressData) && string.IsNullOrEmpty(EmailData) && string.IsNullOrEmpty(WebsiteData);
            }
        }

        /// <summary>
        /// Does nothing while no host dialog is set or the dialog supplies no OK button. Otherwise
        /// OK is enabled exactly when no field holds an error.
        /// </summary>
        private void ChangeEnableStateOfOkButton()
        {
            Button OKButton = null;

            if (_parent != null)
                OKButton = _parent.GetOKButton();

            if (OKButton != null)
                OKButton.IsEnabled = !IsVCardDataHasErrors;
        }

        /// <summary>
        /// True when any of the eight error records holds something other than BarcodeError.None,
        /// and that includes NoText.
        /// </summary>
        private bool IsVCardDataHasErrors
        {
            get
            {
                if (_firstnameErrorInfo.Error == BarcodeError.None && _lastnameErrorInfo.Error == BarcodeError.None && _companyErrorInfo.Error == BarcodeError.None && _titleErrorInfo.Error == BarcodeError.None && _phoneNumberErrorInfo.Error == BarcodeError.None && _addressErrorInfo.Error == BarcodeError.None && _emailErrorInfo.Error == BarcodeError.None && _webPageErrorInfo.Error == BarcodeError.None)
                    return false;

                return true;
            }
        }
        #endregion

        #region IBarcodePropertyPageData Members

        /// <summary>
        /// Copies the vCard text CreateData built last. While a field has an error, Data may lag
        /// behind the text boxes. The method returns true in every case.
        /// </summary>
        public bool UpdateProperties(BarcodeObject barcodeObject)
        {
            barcodeObject.BarcodeText = this.Data;
            return true;
        }

        /// <summary>
        /// Rejects a semicolon first, then runs the QR-code text validation. Unlike the other
        /// fields, a NoText result is kept here, so an empty first name blocks OK.
        /// </summary>
        private void RaiseErrorForInvalidFirstNameData()
        {
            if (!IsFirstNameDatavalid())
            {
                RaiseInvalidCharacterError(_firstnameErrorInfo);
                return;
            }

            ValidateText(FirstNameData, _firstnameErrorInfo);

            if (_firstnameErrorInfo.Error != BarcodeError.None)
                return;

            ChangeErrorInfoToNone(_firstnameErrorInfo);
        }

        /// <summary>
        /// Runs the same checks as the first name, but a NoText result is cleared to None, so the
        /// last name may be left empty.
        /// </summary>
        private void RaiseErrorForInvalidLastNameData()
        {
            if (!IsLastNameDatavalid())
            {
                RaiseInvalidCharacterError(_lastnameErrorInfo);
                return;
            }

            ValidateText(LastNameData, _lastnameErrorInfo);

            if (_lastnameErrorInfo.Error != BarcodeError.None && _lastnameErrorInfo.Error != BarcodeError.NoText)
                return;

            ChangeErrorInfoToNone(_lastnameErrorInfo);
        }

        /// <summary>
        /// A non-blank address that fails IsEmailSyntaxValid gets InvalidSyntax and skips the text
        /// validation. A blank one is still validated, and NoText is accepted for it.
        /// </summary>
        private void RaiseErrorForInvalidEmailData()
        {
            if (!String.IsNullOrEmpty(EmailData.Trim()) && !IsEmailSyntaxValid(EmailData))
            {
                RaiseInvalidSyntaxError(_emailErrorInfo);
                return;
            }

            ValidateText(EmailData, _emailErrorInfo);

            if (_emailErrorInfo.Error != BarcodeError.None && _emailErrorInfo.Error != BarcodeError.NoText)
                return;

            ChangeErrorInfoToNone(_emailErrorInfo);
        }

        /// <summary>
        /// Shared check for company, job title, telephone, address and website. Any error from the
        /// QR-code text validation except NoText is kept, so these fields are optional.
        /// </summary>
        private void RaiseErrorForInvalidData(string data, BarcodeValidationErrorInfo errorInfo)
        {
            ValidateText(data, errorInfo);

            if (errorInfo.Error != BarcodeError.None && errorInfo.Error != BarcodeError.NoText)
                return;

            ChangeErrorInfoToNone(errorInfo);
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Shared change handler for the eight text boxes; it matches the sender by reference to
        /// pick that field's check. Only the changed field is revalidated, but CreateData runs only
        /// when all eight records are None. So while any field is in error, Data keeps its last
        /// valid vCard.
        /// </summary>
        private void DataTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox == null)
                return;

            if (textBox.Equals(textBoxFirstName))
                RaiseErrorForInvalidFirstNameData();

            if (textBox.Equals(textBoxLastName))
                RaiseErrorForInvalidLastNameData();

            if (textBox.Equals(textBoxCompany))
                RaiseErrorForInvalidData(CompanyData, _companyErrorInfo);

            if (textBox.Equals(textBoxJobTitle))
                RaiseErrorForInvalidData(JobTitleData, _titleErrorInfo);

            if (textBox.Equals(textBoxVCardTelephone))
                RaiseErrorForInvalidData(TelephoneNumberData, _phoneNumberErrorInfo);

            if (textBox.Equals(textBoxAddress))
                RaiseErrorForInvalidData(AddressData, _addressErrorInfo);

            if (textBox.Equals(textBoxEmail))
                RaiseErrorForInvalidEmailData();

            if (textBox.Equals(textBoxWebsite))
                RaiseErrorForInvalidData(WebsiteData, _webPageErrorInfo);

            if (IsVCardDataHasErrors == false)
                CreateData();
        }

        /// <summary>
        /// Stores the validator's result for a QR-code barcode and raises the record's change event
        /// so its icon refreshes. It then points the shared error label and help link at this
        /// record and recomputes the OK button, so the label shows whichever field was checked
        /// last.
        /// </summary>
        private void ValidateText(string textToValidate, BarcodeValidationErrorInfo error)
        {
            error.Error = error.Validate(textToValidate, BarcodeType.QRCode);
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// This method and the three after it take the same steps as ValidateText, but set a fixed
        /// error instead of asking the validator.
        /// </summary>
        private void RaiseDataNoneError(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.NoText;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        private void RaiseInvalidSyntaxError(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.InvalidSyntax;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        private void RaiseInvalidCharacterError(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.InvalidChar;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        private void ChangeErrorInfoToNone(BarcodeValidationErrorInfo error)
        {
            error.Error = BarcodeError.None;
            error.RaiseErrorPropertyChangedEvent();
            ErrorLabel.DataContext = error;
            ErrorHelpLink.DataContext = error;
            ChangeEnableStateOfOkButton();
        }

        /// <summary>
        /// Reads the text box directly rather than FirstNameData. Returns true when the text
        /// contains none of the strings in _invalidNameCharacter.
        /// </summary>
        private bool IsFirstNameDatavalid()
        {
            return _invalidNameCharacter.All(invalidChar => !textBoxFirstName.Text.Contains(invalidChar));
        }

        private bool IsLastNameDatavalid()
        {
            return _invalidNameCharacter.All(invalidChar => !textBoxLastName.Text.Contains(invalidChar));
        }

        /// <summary>
        /// Maps the error the link currently shows to a help topic. A result of -1 means the error
        /// has no topic, and nothing opens.
        /// </summary>
        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            var linkInfo = (BarcodeValidationErrorInfo)ErrorHelpLink.DataContext;
            if (linkInfo == null)
                return;

            int helpTopicId = BarcodeErrorConverter.BarcodeErrorToHelpID(linkInfo.Error);
            if (helpTopicId != -1)
                CalrorexHelp.Show(helpTopicId);
        }

        private void SetDefaultValuesOfFeildsToEmptyString()
        {
            FirstNameData = string.Empty;
            LastNameData = string.Empty;
            CompanyData = string.Empty;
            JobTitleData = string.Empty;
            TelephoneNumberData = string.Empty;
            AddressData = string.Empty;
            EmailData = string.Empty;
            WebsiteData = string.Empty;
        }

        /// <summary>
        /// The field properties start as empty strings, so the emptiness checks and the Trim in
        /// RaiseErrorForInvalidEmailData begin from non-null values.
        /// </summary>
        public BarcodePropertyPageQRCodeVCardData()
        {
            InitializeComponent();
            SetDefaultValuesOfFeildsToEmptyString();
        }

        /// <summary>
        /// Writes every line, even empty ones. Example: first name Ann, last name Lee and nothing
        /// else gives VCardPrefix followed directly by N:Ann;Lee, then TITLE:, TEL:, ORG:, ADR:,
        /// EMAIL: and UrlPrefix, each ending in Environment.NewLine, then VCardSuffix.
        /// </summary>
        private void CreateData()
        {
            if (IsFieldsEmpty)
            {
                Data = string.Empty;
                return;
            }

            Data = string.Empty;
            Data = QrBarcodeDataType.VCardPrefix;
            Data += FirstNamePrefix + FirstNameData;
            Data += LastNamePrefix + LastNameData + EndOfLineCharacter;
            Data += JobTitlePrefix + JobTitleData + EndOfLineCharacter;
            Data += PhoneNumberPrefix + TelephoneNumberData + EndOfLineCharacter;
            Data += CompanyNamePrefix + CompanyData + EndOfLineCharacter;
            Data += AddressPrefix + AddressData + EndOfLineCharacter;
            Data += EmailPrefix + EmailData + EndOfLineCharacter;
            Data += QrBarcodeDataType.UrlPrefix + WebsiteData + EndOfLineCharacter;
            Data += QrBarcodeDataType.VCardSuffix;
        }

        /// <summary>
        /// Text that is not a vCard is ignored, and the fields keep their values. The prefix is
        /// removed as a case-insensitive regular-expression match. The text is then split on each
        /// character of the line break, so a two-character break also yields empty items, which
        /// match no key and are skipped.
        /// </summary>
        private void UpdateUIData(string data)
        {
            if (!QrBarcodeDataType.IsVCardText(data))
                return;

            data = Regex.Replace(data, QrBarcodeDataType.VCardPrefix, string.Empty, RegexOptions.IgnoreCase);

            var dataArray = data.Split(FieldSeperator.ToCharArray());

            foreach (string dataItem in dataArray)
            {
                // Only the part before the first colon chooses the field. The whole line is passed
                // on, so any other colons inside a value survive.
                string[] itemArray = dataItem.Split(QrCodeKeySeperator);

                switch (itemArray[0])
                {
                    case FirstNameKey:
                        UpdateNameData(dataItem);
                        break;
                    case JobTitleKey:
                        UpdateJobTitleData(dataItem);
                        break;
                    case TelephoneNumberKey:
                        UpdateTelephoneNumberData(dataItem);
                        break;
                    case OrganizationNameKey:
                        UpdateOrganizationData(dataItem);
                        break;
                    case AddressKey:
                        UpdateAddressData(dataItem);
                        break;
                    case EmailKey:
                        UpdateEmailData(dataItem);
                        break;
                    case UrlKey:
                        UpdateWebsiteData(dataItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Removes every case-insensitive N: match, then splits on semicolons: N:Ann;Lee yields Ann
        /// and Lee. An empty part leaves the current value untouched, and anything after a second
        /// semicolon is dropped.
        /// </summary>
        private void UpdateNameData(string data)
        {
            data = Regex.Replace(data, FirstNamePrefix, string.Empty, RegexOptions.IgnoreCase);
            var dataArray = data.Split(NameSeperator);

            if (string.IsNullOrEmpty(dataArray[0]) == false)
                FirstNameData = dataArray[0];

            if (dataArray.Length > 1 && string.IsNullOrEmpty(dataArray[1]) == false)
                LastNameData = dataArray[1];
        }

        /// <summary>
        /// This setter and the ones below it strip every case-insensitive match of their own prefix
        /// and store what remains as the field value.
        /// </summary>
        private void UpdateJobTitleData(string data)
        {
            data = Regex.Replace(data, JobTitlePrefix, string.Empty, RegexOptions.IgnoreCase);
            JobTitleData = data;
        }

        private void UpdateTelephoneNumberData(string data)
        {
            data = Regex.Replace(data, PhoneNumberPrefix, string.Empty, RegexOptions.IgnoreCase);
            TelephoneNumberData = data;
        }

        private void UpdateOrganizationData(string data)
        {
            data = Regex.Replace(data, CompanyNamePrefix, string.Empty, RegexOptions.IgnoreCase);
            CompanyData = data;
        }

        private void UpdateAddressData(string data)
        {
            data = Regex.Replace(data, AddressPrefix, string.Empty, RegexOptions.IgnoreCase);
            AddressData = data;
        }

        private void UpdateEmailData(string data)
        {
            data = Regex.Replace(data, EmailPrefix, string.Empty, RegexOptions.IgnoreCase);
            EmailData = data;
        }

        private void UpdateWebsiteData(string data)
        {
            data = Regex.Replace(data, QrBarcodeDataType.UrlPrefix, string.Empty, RegexOptions.IgnoreCase);
            WebsiteData = data;
        }

        /// <summary>
        /// The order of steps matters. The fields are parsed from the barcode's text first, the
        /// error records are created next, and the icons are bound to those new records.
        /// ValidateBarcodeData runs last because it needs the records. A label object that is not a
        /// BarcodeObject returns null after only storing the dialog.
        /// </summary>
        public UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject)
        {
            _parent = propDlg;
            var targetObject = labelObject as BarcodeObject;

            if (targetObject == null)
                return null;

            UpdateUIData(targetObject.BarcodeText);
            InitializeErrorInfo(targetObject);
            UpdateDataContextForErrorIcon();
            ValidateBarcodeData();

            return textBoxFirstName;
        }

        /// <summary>
        /// Rebuilds Data and checks only that a first name is present. The other fields' records
        /// are not touched here.
        /// </summary>
        public void ValidateBarcodeData()
        {
            CreateData();

            if (FirstNameData == string.Empty)
                RaiseDataNoneError(_firstnameErrorInfo);
            else
                ChangeErrorInfoToNone(_firstnameErrorInfo);

            ChangeEnableStateOfOkButton();
        }
        /// <summary>
        /// Binds each icon to its own field's record. This must follow InitializeErrorInfo, because
        /// every initialization creates new record instances.
        /// </summary>
        private void UpdateDataContextForErrorIcon()
        {
            ErrorIconFirstName.DataContext = _firstnameErrorInfo;
            ErrorIconLastName.DataContext = _lastnameErrorInfo;
            ErrorIconCompany.DataContext = _companyErrorInfo;
            ErrorIconTitle.DataContext = _titleErrorInfo;
            ErrorIconPhoneNumber.DataContext = _phoneNumberErrorInfo;
            ErrorIconAddress.DataContext = _addressErrorInfo;
            ErrorIconEmail.DataContext = _emailErrorInfo;
            ErrorIconWebPage.DataContext = _webPageErrorInfo;
        }
        /// <summary>
        /// Fresh records are created on every initialization and replace any earlier ones.
        /// </summary>
        private void InitializeErrorInfo(BarcodeObject targetObject)
        {
            _firstnameErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _lastnameErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _companyErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _titleErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _phoneNumberErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _addressErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _emailErrorInfo = new BarcodeValidationErrorInfo(targetObject);
            _webPageErrorInfo = new BarcodeValidationErrorInfo(targetObject);
        }

        public static bool IsEmailSyntaxValid(string email)
        {
            var regEx = new Regex(@"^[^ ]+@[^ ]+?\.[^ ]{2,}$");
            return regEx.IsMatch(email);
        }
        #endregion
    }
}
