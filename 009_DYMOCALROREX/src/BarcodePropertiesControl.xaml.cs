/*
 * Runs the barcode page of the label object properties dialog. InitializeEditor receives the
 * dialog, label and object, fills the symbology combo once, and puts a type-specific data sub-page
 * into stackPanelData. It then copies size, alignment, human-readable text position and font from
 * the object into fields and radio buttons. The handlers here only change those fields, and
 * UpdateProperties writes the type, data, layout and human-readable settings back to a barcode
 * object. A symbology change re-runs InitializeEditor so the sub-page fits the new type, and
 * IsHRTFontEnabled reaches bindings through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using BarcodeRenderer = DYMO.CALROREX.Runtime.BarcodeRenderer;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Object property page passed to the label editor properties dialog 
    /// </summary>
    public partial class BarcodePropertiesControl : UserControl, IObjectPropertyEditor, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only for IsHRTFontEnabled, by the three text-position handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Kept so ObjectBounds can report it and so the selection handler can pass it back into
        /// InitializeEditor.
        /// </summary>
        private Rect _bounds;

        /// <summary>
        /// Null after InitializeEditor is given an object that is not a BarcodeObject.
        /// </summary>
        private BarcodeObject _targetObject;
        private Alignment _alignment;
        private FontInfo _hrFontInfo;
        /// <summary>
        /// These defaults hold only until UpdateDefaultBarcodeProperties overwrites them from the
        /// object.
        /// </summary>
        private BarcodeSize _size = BarcodeSize.Medium;
        private HumanReadablePosition _textPosition = HumanReadablePosition.Bottom;
        /// <summary>
        /// Null until the first InitializeEditor with a barcode object, and replaced by a new
        /// instance on each call; HelpTopicId and Data dereference it, so they need that call
        /// first.
        /// </summary>
        private IBarcodePropertyPageData _barcodeData;
        private IObjectPropertyEditDlg _propertyEditDialog;
        private Label _labelTemplate;
        /// <summary>
        /// Set once the combo has been filled and pointed at the object's type, so later
        /// InitializeEditor calls, including the one from the selection handler, keep the current
        /// selection.
        /// </summary>
        private bool _isSymbologyComboboxUpdated;
        private readonly SymbologyCollection _symbologyCollection = new SymbologyCollection();

        public string EditDialogTitle
        {
            get { return Properties.Resources.BarcodePropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            // Provide ID of help page for this page.
            get { return _barcodeData.HelpTopicId; }
        }

        public LabelObject LabelObject { get { return _targetObject; } }

        public Rect ObjectBounds { get { return _bounds; } }

        public UIElement EditorUI { get { return this; } }

        /// <summary>
        /// Reads and writes the current sub-page only; a later InitializeEditor puts a newly
        /// created page in its place.
        /// </summary>
        public string Data
        {
            get { return _barcodeData.Data; }
            set { _barcodeData.Data = value; }
        }

        public BarcodePropertiesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the combo selection must exist before CreateAndAddBarcode takes the page
        /// type from it, and the fields must be loaded before the radio buttons are checked from
        /// them. For a non-barcode object it stores the dialog and template and returns null,
        /// leaving bounds and the page as they were.
        /// </summary>
        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            _propertyEditDialog = propDlg;
            _labelTemplate = labelTemplate;
            _targetObject = labelObject as BarcodeObject;

            if (_targetObject == null)
            {
                return null;
            }
            _bounds = bounds;

            if (!_isSymbologyComboboxUpdated)
            {
                UpdateSymbologyCombobox(_targetObject);
            }

            CreateAndAddBarcode(_targetObject);
            UpdateDefaultBarcodeProperties(_targetObject);
            UpdateBarcodePropertiesControlUI();

            // The result comes from the new sub-page, initialized with the same dialog, label and
            // object.
            return _barcodeData.InitializeBarcodePropertyPageData(propDlg, labelTemplate, labelObject);
        }

        /// <summary>
        /// Top and Bottom both give true; only None gives false.
        /// </summary>
        public bool IsHRTFontEnabled { get { return _textPosition != HumanReadablePosition.None; } }

        public void RefreshUI(LabelObject labelObj) { }

        /// <summary>
        /// Returns true when obj is not a barcode (nothing is written) or when every write
        /// succeeds. Any exception returns false, and writes made before it stay on the object.
        /// </summary>
        public bool UpdateProperties(LabelObject labelObj)
        {
            BarcodeObject obj = labelObj as BarcodeObject;
            if (obj != null)
            {
                try
                {
                    // forst set type to OLD.barcode beacause labelObj is not uptodate all time
                    BarcodeType type = obj.BarcodeType;
                    if (SymbologyComboBox.SelectedItem != null)
                    {
                        SymbologyItem item = SymbologyComboBox.SelectedItem as SymbologyItem;
                        if (item != null)
                        {
                            type = item.BarcodeType;
                        }
                    }
                    obj.BarcodeType = type;

                    _barcodeData.UpdateProperties(obj);
                    // POSTNET and PLANET always get no human-readable text, whatever position the
                    // radio buttons hold.
                    if (IsPostnetBarcode(type))
                    {
                        obj.BarcodeHRTPosition = HumanReadablePosition.None;
                    }
                    else
                    {
                        obj.BarcodeHRTPosition = _textPosition;
                    }
                    obj.BarcodeSize = _size;
                    obj.BarcodeAlignment = _alignment;
                    obj.BarcodeHRTFont = _hrFontInfo;
                    // Uses obj.BarcodeType as it stands after the sub-page update. EAN-13, EAN-8,
                    // UPC-A and UPC-E get full embedding and a checksum font taken from the
                    // human-readable font; every other type gets no embedding.
                    if (IsUpsEanBarcode(obj.BarcodeType))
                    {
                        obj.HRTEmbedding = BarcodeRenderer.HRTEmbedding.Full;
                        obj.BarcodeHRTFontCheckSum = GetFontForCheckSum(_hrFontInfo);
                    }
                    else
                    {
                        obj.HRTEmbedding = BarcodeRenderer.HRTEmbedding.None;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        // initialize and add current barcode into the page
        private void CreateAndAddBarcode(BarcodeObject barcodeObject)
        {
            // Takes the combo's type when an item is selected, otherwise the object's own type.
            // For example, a POSTNET object has no combo entry, so it gets the generic page.
            var item = SymbologyComboBox.SelectedItem as SymbologyItem;
            CreateBarCodeDataPage(item != null ? item.BarcodeType : barcodeObject.BarcodeType);
            // Clearing first leaves only the new page in the panel; the previous page and anything
            // typed into it are dropped.
            stackPanelData.Children.Clear();
            stackPanelData.Children.Add((_barcodeData as UserControl));
        }

        private bool IsUpsEanBarcode(BarcodeType type)
        {
            if ((type == BarcodeType.Ean13) ||
                (type == BarcodeType.Ean8) ||
                (type == BarcodeType.UpcA) || (type == BarcodeType.UpcE))
            {
                return true;
            }
            return false;
        }

        private bool IsPostnetBarcode(BarcodeType type)
        {
            if ((type == BarcodeType.Postnet) ||
                (type == BarcodeType.Planet))
                return true;
            return false;
        }
        
        /// <summary>
        /// PDF417 and QR Code get their own data pages and no human-readable text panel.
        /// </summary>
        private static bool Is2DBarcode(BarcodeType barcodeType)
        {
            return barcodeType == BarcodeType.Pdf417 ||
                barcodeType == BarcodeType.QRCode;
        }

        /// <summary>
        /// Returns a font for the checksum with the height of the hr font ('number' might be too small)
        /// </summary>
        private FontInfo GetFontForCheckSum(FontInfo hrFont)
        {
            // Returns the human-readable font itself, so the checksum is drawn in the same font
            // and size.
            return hrFont;
        }

        // Notify attached object that a property has changed
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SymbologyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SymbologyComboBox.SelectedItem == null)
                return;

            var item = SymbologyComboBox.SelectedItem as SymbologyItem;
            if (item == null)
                return;

            // _barcodeData stays null until the first InitializeEditor has run, so selection
            // changes before that are ignored.
            if (_barcodeData == null)
                return;

            // Builds the sub-page for the new type. Because the combo flag is already set, this
            // does not touch the selection again. It does reload size, alignment, text position
            // and font from the object, dropping radio choices not yet written back.
            InitializeEditor(_propertyEditDialog, _labelTemplate, _targetObject, _bounds);
            // The new page gets the type before validation, so the check runs against the new
            // symbology.
            _barcodeData.SelectedBarcodeType = item.BarcodeType;
            _barcodeData.ValidateBarcodeData();

            //// human readable text can't be enabled for Postnet barcode
            HRTPanel.IsEnabled = IsHrtPanelEnableFor(item);
            // Only disabling forces a choice; re-enabling the panel leaves None checked until
            // another position is picked.
            if (!HRTPanel.IsEnabled)
            {
                HRTNoneRadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// PDF417 and QR Code get their own pages; every other type, POSTNET and PLANET included,
        /// shares BarcodePropertyPageData.
        /// </summary>
        private void CreateBarCodeDataPage(BarcodeType barcodeType)
        {
            switch (barcodeType)
            {
                case BarcodeType.Pdf417:
                    _barcodeData = new BarcodePropertyPagePdf417Data();
                    break;
                case BarcodeType.QRCode:
                    _barcodeData = new BarcodePropertyPageQRData();
                    break;
                default:
                    _barcodeData = _barcodeData = new BarcodePropertyPageData();
                    break;
            }
            
        }

        /// <summary>
        /// For example, Code 39 gives true, while QR Code and POSTNET give false.
        /// </summary>
        private bool IsHrtPanelEnableFor(SymbologyItem symbologyItem)
        {
            return !IsPostnetBarcode(symbologyItem.BarcodeType) &&
                !Is2DBarcode(symbologyItem.BarcodeType);
        }

        private void HRFontButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog's result replaces _hrFontInfo, which UpdateProperties later writes as the
            // human-readable font; the current font is passed in as the starting value.
            _hrFontInfo = FontDialog.ShowModal(UiUtils.GetLogicalParent<Window>(this), null, _hrFontInfo, true, true, 
                () => CalrorexHelp.Show(1033));
        }

        /// <summary>
        /// The alignment and size handlers only record the choice; the object changes in
        /// UpdateProperties.
        /// </summary>
        private void AlignmentLeftRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _alignment = Alignment.Left;
        }

        private void AlignmentCenterRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _alignment = Alignment.Center;
        }

        private void AlignmentRightRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _alignment = Alignment.Right;
        }

        private void BarcodeSizeSmallRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _size = BarcodeSize.Small;
        }

        private void BarcodeSizeMediumRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _size = BarcodeSize.Medium;
        }

        private void BarcodeSizeLargeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _size = BarcodeSize.Large;
        }

        private void HRTNoneRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _textPosition = HumanReadablePosition.None;
            // notify bindings that IsHRTFontEnabled is changed
            OnPropertyChanged("IsHRTFontEnabled");
        }

        private void HRTAboveRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _textPosition = HumanReadablePosition.Top;
            // notify bindings that IsHRTFontEnabled is changed
            OnPropertyChanged("IsHRTFontEnabled");
        }

        private void HRTBelowRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _textPosition = HumanReadablePosition.Bottom;
            // notify bindings that IsHRTFontEnabled is changed
            OnPropertyChanged("IsHRTFontEnabled");
        }

        /// <summary>
        /// Only the fields change here; the radio buttons follow in
        /// UpdateBarcodePropertiesControlUI.
        /// </summary>
        private void UpdateDefaultBarcodeProperties(BarcodeObject barcodeObject)
        {
            _size = barcodeObject.BarcodeSize;
            _textPosition = barcodeObject.BarcodeHRTPosition;
            _alignment = barcodeObject.BarcodeAlignment;
            _hrFontInfo = barcodeObject.BarcodeHRTFont;
        }

        private void UpdateAllignmentUI()
        {
            if (_alignment == Alignment.Left)
            {
                AlignmentLeftRadioButton.IsChecked = true;
            }
            if (_alignment == Alignment.Center)
            {
                AlignmentCenterRadioButton.IsChecked = true;
            }
            if (_alignment == Alignment.Right)
            {
                AlignmentRightRadioButton.IsChecked = true;
            }
        }

        private void UpdateSizeUI()
        {
            if (_size == BarcodeSize.Small)
            {
                BarcodeSizeSmallRadioButton.IsChecked = true;
            }
            if (_size == BarcodeSize.Medium)
            {
                BarcodeSizeMediumRadioButton.IsChecked = true;
            }
            if (_size == BarcodeSize.Large)
            {
                BarcodeSizeLargeRadioButton.IsChecked = true;
            }
        }

        private void UpdateTextPositionUI()
        {
            if (_textPosition == HumanReadablePosition.None)
            {
                HRTNoneRadioButton.IsChecked = true;
            }
            if (_textPosition == HumanReadablePosition.Top)
            {
                HRTAboveRadioButton.IsChecked = true;
            }
            if (_textPosition == HumanReadablePosition.Bottom)
            {
                HRTBelowRadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Each helper checks at most one button per group; a value outside the handled cases
        /// leaves that group as it was.
        /// </summary>
        private void UpdateBarcodePropertiesControlUI()
        {
            UpdateAllignmentUI();
            UpdateSizeUI();
            UpdateTextPositionUI();
        }

        private void UpdateSymbologyCombobox(BarcodeObject currentBarcode)
        {
            SymbologyComboBox.DataContext = _symbologyCollection;
            // GetItemByType returns null for a type with no entry, such as POSTNET, PLANET or
            // IMail, leaving nothing selected. CreateAndAddBarcode and UpdateProperties then use
            // the object's own type.
            SymbologyComboBox.SelectedItem = _symbologyCollection.GetItemByType(currentBarcode.BarcodeType);
            _isSymbologyComboboxUpdated = true;
        }
    }
}
