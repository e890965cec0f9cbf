/*
 * Hosts the QR-code data editor: a combo box picks the kind of content, and a matching child page
 * is created fresh and placed in stackPanelQRCodeData. On the first initialization the selection
 * is derived from the barcode's existing text. A selection change records the type and reruns
 * initialization with the stored dialog, label and object, which rebuilds the child and lets it
 * parse the barcode text again. Help topic, validation and property updates are all forwarded to
 * the current child, so a child must exist before they are used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public partial class BarcodePropertyPageQRData : UserControl, IBarcodePropertyPageData
    {
        #region Private fields
        /// <summary>
        /// The current child page. Every call to CreateAndAddQRCodeDataTypeData replaces it, which
        /// discards any edits made in the previous page.
        /// </summary>
        private IBarcodePropertyPageData _qrCodeData;
        private QrCodeDataType _dataType;
        private IObjectPropertyEditDlg _propDlg;
        private Runtime.Label _labelTemplate;
        private LabelObject _labelObject;

        /// <summary>
        /// Set after the first initialization, so later calls keep the user's combo-box choice
        /// instead of deriving it again from the barcode text.
        /// </summary>
        private bool _isInitializedFromDataTypeSelection;

        private readonly QrCodeDataItemCollection _qrCodeDataItemCollection = new QrCodeDataItemCollection();
        #endregion
        #region Public Properties
      
        public int HelpTopicId
        {
            get { return _qrCodeData.HelpTopicId; }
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
        #endregion
        public BarcodePropertyPageQRData()
        {
            InitializeComponent();
            QRCodeParameterComboBox.DataContext = _qrCodeDataItemCollection;
        }
        #region IBarcodePropertyPageData Members

        /// <summary>
        /// Clears the linked object name and the variable flag before the child writes its text, so
        /// the barcode is no longer linked or variable.
        /// </summary>
        public bool UpdateProperties(BarcodeObject barcodeObject)
        {
            barcodeObject.LinkedObjectName = string.Empty;
            barcodeObject.IsVariable = false;
            return _qrCodeData.UpdateProperties(barcodeObject);
        }

        /// <summary>
        /// The arguments are stored first because a selection change, including one caused by the
        /// combo-box update below, reinitializes the page with them.
        /// </summary>
        public UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject)
        {
            _propDlg = propDlg;
            _labelTemplate = labelTemplate;
            _labelObject = labelObject;

            if (_isInitializedFromDataTypeSelection == false)
            {
                UpdateSelectedItemForQRCodeParameterComboBox(labelObject as BarcodeObject);
                _isInitializedFromDataTypeSelection = true;
            }

            CreateAndAddQRCodeDataTypeData();

            return _qrCodeData.InitializeBarcodePropertyPageData(propDlg, labelTemplate, labelObject);
        }
        #endregion

        /// <summary>
        /// Known values map to themselves, and any unknown value falls back to Text.
        /// </summary>
        private void UpdateDataType(QrCodeDataType dataType)
        {
            switch (dataType)
            {
                case QrCodeDataType.Text:
                    _dataType = QrCodeDataType.Text;
                    break;
                case QrCodeDataType.EMail:
                    _dataType = QrCodeDataType.EMail;
                    break;
                case QrCodeDataType.PhoneNumber:
                    _dataType = QrCodeDataType.PhoneNumber;
                    break;
                case QrCodeDataType.SmsTextMessage:
                    _dataType = QrCodeDataType.SmsTextMessage;
                    break;
                case QrCodeDataType.WebPage:
                    _dataType = QrCodeDataType.WebPage;
                    break;
                case QrCodeDataType.VCard:
                    _dataType = QrCodeDataType.VCard;
                    break;
                default:
                    _dataType = QrCodeDataType.Text;
                    break;
            }
        }

        private void CreateAndAddQRCodeDataTypeData()
        {
            _qrCodeData = CreateDataType();
            stackPanelQRCodeData.Children.Clear();
            stackPanelQRCodeData.Children.Add(_qrCodeData as UserControl);
        }

        /// <summary>
        /// Text is also the fallback here. Each call returns a new page that has not yet been
        /// initialized.
        /// </summary>
        private IBarcodePropertyPageData CreateDataType()
        {
            if (_dataType == QrCodeDataType.Text)
                return new BarcodePropertyPageQRCodeTextData();

            if (_dataType == QrCodeDataType.EMail)
                return new BarcodePropertyPageQRCodeEmailData();

            if (_dataType == QrCodeDataType.PhoneNumber)
                return new BarcodePropertyPageQRCodeTelephoneData();

            if (_dataType == QrCodeDataType.WebPage)
                return new BarcodePropertyPageQRCodeUrlData();

            if (_dataType == QrCodeDataType.SmsTextMessage)
                return new BarcodePropertyPageQRCodeSmsData();

            if (_dataType == QrCodeDataType.VCard)
                return new BarcodePropertyPageQRCodeVCardData();

            return new BarcodePropertyPageQRCodeTextData();
        }

        public void ValidateBarcodeData()
        {
            _qrCodeData.ValidateBarcodeData();
        }

        private void QRCodeParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var qrCodeType = QRCodeParameterComboBox.SelectedItem as QrCodeDataItem;

            if (qrCodeType != null)
            {
                UpdateQRCodeDataUI(qrCodeType.BarcodeType);
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, so text accepted by several
        /// predicates is treated as a vCard before e-mail, telephone, URL or SMS. The indices
        /// assume the order of items in the combo box's collection. Text that matches none of them
        /// selects index 0.
        /// </summary>
        public void UpdateSelectedItemForQRCodeParameterComboBox(BarcodeObject barcode)
        {
            if (barcode == null)
                return;

            if (QrBarcodeDataType.IsVCardText(barcode.BarcodeText))
            {
                QRCodeParameterComboBox.SelectedIndex = 4;
                return;
            }

            if (QrBarcodeDataType.IsEmailText(barcode.BarcodeText))
            {
                QRCodeParameterComboBox.SelectedIndex = 2;
                return;
            }

            if (QrBarcodeDataType.IsTelephoneText(barcode.BarcodeText))
            {
                QRCodeParameterComboBox.SelectedIndex = 1;
                return;
            }

            if (QrBarcodeDataType.IsUrlText(barcode.BarcodeText))
            {
                QRCodeParameterComboBox.SelectedIndex = 5;
                return;
            }

            if (QrBarcodeDataType.IsSmsText(barcode.BarcodeText))
            {
                QRCodeParameterComboBox.SelectedIndex = 3;
                return;
            }

            // Default
            QRCodeParameterComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Switching type rebuilds the child from the stored label object. The new page therefore
        /// starts from the barcode's saved text, not from what was typed in the previous page.
        /// </summary>
        private void UpdateQRCodeDataUI(QrCodeDataType dataType)
        {
            UpdateDataType(dataType);
            InitializeBarcodePropertyPageData(_propDlg, _labelTemplate, _labelObject);
        }
    }
}
