/*
 * Property page for PDF417 barcode data, which only supports fixed text, with no linked object and
 * no variable flag. InitializeBarcodePropertyPageData copies BarcodeText into Data, creates the
 * error info and binds the error icon, label and help link to it. Every text change runs
 * ValidateBarcodeData, which enables the OK button only while there is no error, and
 * UpdateProperties validates once more before writing Data back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX;

namespace DYMO.CALROREX
{
    public partial class BarcodePropertyPagePdf417Data : UserControl, IBarcodePropertyPageData
    {
        private IObjectPropertyEditDlg _parent;
        private BarcodeValidationErrorInfo _errorInfo;


        #region IBarcodePropertyPageData Members

        public BarcodePropertyPagePdf417Data()
        {
            InitializeComponent();
        }

        public int HelpTopicId
        {
            get { return 1067; }
        }

        public string Data { get; set; }
        public BarcodeType SelectedBarcodeType { get; set; }

        /// <summary>
        /// Returns false, with nothing written, when the text fails validation or validation
        /// throws.
        /// </summary>
        public bool UpdateProperties(BarcodeObject barcodeObject)
        {
            try
            {
                if (_errorInfo.Validate(DataTextBox.Text, SelectedBarcodeType) != BarcodeError.None)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            // Clears the link and variable flag so the barcode always shows the fixed text.
            barcodeObject.LinkedObjectName = string.Empty;
            barcodeObject.IsVariable = false;
            barcodeObject.BarcodeText = Data;

            return true;
        }

        public UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, DYMO.CALROREX.Runtime.Label labelTemplate, LabelObject labelObject)
        {
            _parent = propDlg;

            // A non-barcode object returns null and leaves _errorInfo unset.
            if ((labelObject as BarcodeObject) == null)
                return null;
            var barcodeObject = labelObject as BarcodeObject;

            Data = barcodeObject.BarcodeText;
            _errorInfo = new BarcodeValidationErrorInfo(barcodeObject);

            ErrorIcon.DataContext = _errorInfo;
            ErrorLabel.DataContext = _errorInfo;
            ErrorHelpLink.DataContext = _errorInfo;

            return DataTextBox;
        }

        /// <summary>
        /// Uses the _errorInfo created in InitializeBarcodePropertyPageData.
        /// </summary>
        public void ValidateBarcodeData()
        {
            _errorInfo.Validate(DataTextBox.Text, SelectedBarcodeType);

            var okBtn = (_parent != null) ? _parent.GetOKButton() : null;
            if (okBtn != null)
                okBtn.IsEnabled = (_errorInfo.Error == BarcodeError.None);
        }

        #endregion


        private void DataTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            ValidateBarcodeData();
        }


        private void ErrorHelpLink_Click(object sender, RoutedEventArgs e)
        {
            if (_errorInfo == null)
                return;

            var helpId = BarcodeErrorConverter.BarcodeErrorToHelpID(_errorInfo.Error);
            // -1 means the error has no help topic.
            if (helpId != -1)
                CalrorexHelp.Show(helpId);
        }
    }
}
