using System;
using System.Windows;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.MVVM;
using System.ComponentModel;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System.Collections.Generic;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region BarcodeStrategy namespace

    #region BarcodeStrategy abstract class
    /// <summary>
    /// The abstract base class for barcode strategies.
    /// These strategies determine how the behaviors of the barcodes
    /// should be processed and managed.
    /// </summary>
    public abstract class BarcodeStrategy : BasePropertyNotify, IDataErrorInfo
    {
        #region BarcodeStrategy constructor

        /// <summary>
        /// The constructor for barcode strategies.
        /// </summary>
        /// <param name="type">The type of the barcode this strategy uses.</param>
        public BarcodeStrategy(BarcodeType type)
        {
            // The type is set before the validation object is built because the object is created
            // with this type.
            BarcodeType = type;
            // One scratch barcode is reused for every validation so that checking Data never
            // touches the barcode being edited. Its type and text are overwritten on each check.
            _validationObject = new BarcodeObject("validationObject", BarcodeType, "123");
        }

        #endregion

        #region BarcodeStrategy abstract methods

        /// <summary>
        /// Allows a BarcodeStrategy to read properties from the barcode being edited
        /// and store them internally.
        /// </summary>
        /// <param name="barcode">The barcode object to extract data from.</param>
        public abstract void InitializeProperties(BarcodeObject barcode);

        /// <summary>
        /// Allows a BarcodeStrategy to read mapping information and populate its view elements
        /// accordingly.
        /// </summary>
        /// <param name="mapping">The DataMapping object that holds the current mapping information.</param>
        public abstract void InitializeData(DataMapping mapping, DataRow row);

        /// <summary>
        /// When a user has finished editing in the UI, this method will be called to
        /// allow the Strategy to save its view data as properties of the barcode.
        /// </summary>
        public abstract void ApplyProperties(BarcodeObject barcode);

        /// <summary>
        /// When a user has finished editing in the UI, this method will be called to
        /// allow the strategy to save its data in preparation of committing to the barcode.
        /// </summary>
        public abstract void ApplyData(DataRow row, BarcodeObject barcode);

        /// <summary>
        /// When a user has finished editing in the UI, this method will be called to
        /// allow the strategy to save its data in preparation of committing to the barcode.
        /// </summary>
        public abstract void ApplyMappings(List<MapEditBox> mebs);

        #endregion

        #region BarcodeStrategy properties

        /// <summary>
        /// The barcode type a strategy is based on.
        /// </summary>
        public BarcodeType BarcodeType { get; private set; }

        /// <summary>
        /// The header that should show up above the barcode's edit field.
        /// </summary>
        public virtual string Header { get { return LocalizationResources.Barcode.BarcodeData; } }

        /// <summary>
        /// Another helpful header string that shows up beside the regular header to either describe
        /// or warn about what data to put in the strategy's edit field.
        /// </summary>
        public virtual string HeaderTag { get { return String.Empty; } }

        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Saves the datamapping object for the strategy.
        /// </summary>
        public DataMapping DataMapping
        {
            get
            {
                return _dataMapping;
            }
            set
            {
                _dataMapping = value;
                OnPropertyChanged("DataMapping");
            }
        }

        #endregion

        #region IDataErrorInfo members

        /// <summary>
        /// This is the IDataErrorInfo indexer that WPF binding queries. Only "Data" is validated,
        /// and any other property name is reported as valid.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                if (propertyName.Equals("Data"))
                {
                    // A null or empty value gets the required-field message and never reaches
                    // Validate.
                    if (String.IsNullOrEmpty(Data))
                    {
                        return string.Format(LocalizationResources.Barcode.Invalid_RequiredField, LocalizationResources.Barcode.BarcodeData);
                    }
                    // The type is copied again on every check so the scratch object always matches
                    // this strategy's type.
                    _validationObject.BarcodeType = BarcodeType;
                    _validationObject.BarcodeText = Data;
                    if (_validationObject.Validate() == BarcodeError.None)
                    {
                        return null;
                    }
                    // The generic invalid-barcode text comes first and the subclass detail follows
                    // on a new line. The default detail is empty.
                    return string.Format("{0}\r\n{1}", LocalizationResources.Barcode.InvalidBarcode, GetErrorMessage());
                }
                return null;
            }
        }

        /// <summary>
        /// Ensures object implements IDataErrorInfo. Always returns null.
        /// </summary>
        public string Error { get { return null; } }

        #endregion

        #region BarcodeStrategy functions

        /// <summary>
        /// This method returns an error message for any child strategies that needs to return an error
        /// message when the property "Data" is invalid.
        /// </summary>
        /// <returns>By default, returns a blank string (signaling the default message according to the barcode type).</returns>
        public virtual string GetErrorMessage()
        {
            return String.Empty;
        }

        /// <summary>
        /// helper function for firing the barcode data dropped event.
        /// </summary>
        protected void FireBarcodeDataDropped(StaticElement element)
        {
            if (BarcodeDataDropped != null)
            {
                BarcodeDataDropped(element);
            }
        }

        /// <summary>
        /// helper function for firing the mappings loaded event.
        /// </summary>
        protected void FireMappingsLoaded(MapEditBox box)
        {
            if (MappingsLoaded != null)
            {
                MappingsLoaded(box);
            }
        }

        #endregion

        #region BarcodeStrategy commands

        #region GotFocus

        public ICommand GotFocusCommand
        {
            get
            {
                if (_gotFocusCommand == null)
                {
                    _gotFocusCommand = new DelegateCommand(GotFocus);
                }
                return _gotFocusCommand;
            }
        }
        #endregion

        #region LostFocus

        public ICommand LostFocusCommand
        {
            get
            {
                if (_lostFocusCommand == null)
                {
                    _lostFocusCommand = new DelegateCommand(LostFocus);
                }
                return _lostFocusCommand;
            }
        }
        #endregion

        #endregion

        #region BarcodeStrategy events

        /// <summary>
        /// An event that is fired anytime barcode data is dropped on the barcode
        /// </summary>
        public event BarcodeDataDroppedHandler BarcodeDataDropped;

        /// <summary>
        /// An event that is fired when barcode mapping items are finished loading.
        /// </summary>
        public event MappingsLoadedHandler MappingsLoaded;

        #endregion

        #region BarcodeStrategy private helper functions

        private void GotFocus()
        {
            // Focus opens an undo group on the shared edit frame, and LostFocus closes it. The
            // "LEF" keys must match so that edits made while focused undo together.
            LabelEditFrameMediator labelEditFrameMediator = LabelEditFrameMediator.Instance;
            labelEditFrameMediator.LabelEditFrame.UndoBeginInvoke("LEF");
        }

        private void LostFocus()
        {
            LabelEditFrameMediator labelEditFrameMediator = LabelEditFrameMediator.Instance;
            labelEditFrameMediator.LabelEditFrame.UndoEndInvoke("LEF");
        }

        /// <summary>
        /// Mapped items shown in the edit box are forced to Arial 12 in black. Field items keep
        /// their composite style, while text items are reset to Normal.
        /// </summary>
        protected void AdjustFontSize(DataMappingItem item)
        {
            if (item is DataMappingFieldItem)
            {
                DataMappingFieldItem field = (item as DataMappingFieldItem);
                FontInfo adjustedFont = new FontInfo("Arial", 12, field.FieldStyle.FontInfo.CompositStyle, true);
                field.FieldStyle = new TextStyle(adjustedFont, Colors.Black);
            }
            else if(item is DataMappingTextItem)
            {
                DataMappingTextItem text = (item as DataMappingTextItem);
                //if item is a text item, the font size must be overridden, since the font size can't be changed
                FontInfo adjustedFont = new FontInfo("Arial", 12, FontInfo.Style.None, true);
                (item as DataMappingTextItem).Text.StyledText = new StyledText(text.Text.Text, new TextStyle(adjustedFont, Colors.Black));
            }
        }

        #endregion

        #region BarcodeStrategy data

        private BarcodeObject _validationObject;

        private string _data;

        private DataMapping _dataMapping;

        private DelegateCommand _gotFocusCommand;
        private DelegateCommand _lostFocusCommand;

        #endregion
    }
    #endregion

    #endregion
}
