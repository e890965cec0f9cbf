using System;
using System.Collections.Generic;
using System.ComponentModel;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Windows;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Linq;
using System.Data;
using System.Windows.Input;
namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region LinearBarcodeStrategy namespace

    /// <summary>
    /// This is the shared editing logic for 1D barcodes, covering the human-readable text position,
    /// data mapping and drag and drop into a single MapEditBox.
    /// </summary>
    public abstract class LinearBarcodeStrategy : BarcodeStrategy, IUseDragData<String>, IDragPositionable
    {
        #region LinearBarcodeStrategy constructor

        public LinearBarcodeStrategy(BarcodeType type)
            : base(type)
        {
            // A 2D type is rejected here so that the linear editing template is never bound to a
            // 2D code.
            if (type.Is2D())
            {
                throw new ArgumentException("LinearBarcodeStrategy can only have a BarcodeType that is 1D");
            }
        }

        #endregion

        #region LinearBarcodeStrategy properties

        /// <summary>
        /// Holds an additional data tag to be placed after the main header.
        /// If left blank, no additional data tag will show up by default.
        /// Overriden in child classes when necessary.
        /// </summary>
        public virtual string DataTag { get { return String.Empty; } }

        /// <summary>
        /// The label that will appear next to the input field of the barcode when edit mode is on, provided the
        /// barcode type is 1d.
        /// </summary>
        public sealed override string Header
        {
            get
            {
                return base.Header;
            }
        }
        /// <summary>
        /// Whether or not this particular barcode shows the text at the bottom of the barcode or not.
        /// </summary>
        public bool ShowText
        {
            get
            {
                return _showText;
            }
            set
            {
                _showText = value;
                OnPropertyChanged("ShowText");
            }
        }
        /// <summary>
        /// Whether or not this particular barcode shows the text above the barcode or not.
        /// </summary>
        public bool ShowTextAbove
        {
            get
            {
                return _showTextAbove;
            }
            set
            {
                _showTextAbove = value;
                OnPropertyChanged("ShowTextAbove");
            }
        }

        #endregion
        #region LinearBarcodeStrategy methods

        /// <summary>
        /// This method initializes the properties of the linear barcode strategy.
        /// </summary>
        public sealed override void InitializeProperties(BarcodeObject barcode)
        {
            // The barcode's position maps to two flags: None gives both false, Above gives
            // true/true, and Below gives true/false.
            if (barcode.BarcodeHRTPosition != HumanReadablePosition.None)
            {
                ShowText = true;
                ShowTextAbove = (barcode.BarcodeHRTPosition == HumanReadablePosition.Top);
            }
            else
            {
                ShowText = false;
                ShowTextAbove = false;
            }
        }

        /// <summary>
        /// This method initializes the Data that is related to the barcode strategy
        /// </summary>
        public sealed override void InitializeData(DataMapping mapping, DataRow row)
        {
            DataMapping = mapping;
        }

        /// <summary>
        /// This method reads the properties set by the strategy and applies it to a barcode.
        /// </summary>
        public sealed override void ApplyProperties(BarcodeObject barcode)
        {
            // The type is written back as well, so applying properties forces the barcode to this
            // strategy's type.
            barcode.BarcodeType = BarcodeType;
            if (ShowText)
            {
                // ShowTextAbove only counts while ShowText is true, and is otherwise ignored.
                barcode.BarcodeHRTPosition = (ShowTextAbove) ? HumanReadablePosition.Top : HumanReadablePosition.Bottom;
            }
            else
            {
                barcode.BarcodeHRTPosition = HumanReadablePosition.None;
            }
        }

        /// <summary>
        /// This method reads the data set by the strategy and applies it to a barcode.
        /// </summary>
        public sealed override void ApplyData(DataRow row, BarcodeObject barcode)
        {
            // With no mapping, neither Data nor the barcode text is changed.
            if (DataMapping != null)
            {
                Data = DataMapping.Map(row).Text;
                barcode.BarcodeText = Data;
            }
        }

        public override sealed void ApplyMappings(List<MapEditBox> mebs)
        {
            // Mappings are only applied when exactly one edit box is given. A null list, an empty
            // list or more than one box does nothing.
            if (mebs != null && mebs.Count == 1)
            {
                ApplyMappingsInternal(mebs.First());
            }
        }

        #endregion

        #region LinearBarcodeStrategy commands

        #region TextChanged

        /// <summary>
        /// Command for handling UI text changes in a barcode.
        /// Barcodes all use the MapEditBox, and pass the MapEditBox to the command
        /// whenever the text has changed (i.e. the ContentEditable box contents change).
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                if (_textChangedCommand == null)
                {
                    _textChangedCommand = new DelegateCommand<MapEditBox>(TextChanged);
                }
                return _textChangedCommand;
            }
        }

        private void TextChanged(MapEditBox meb)
        {
            // The _isLoading flag stops text-change events raised while ApplyMappingsInternal
            // refills the box from rebuilding DataMapping out of a half-filled box.
            if (!_isLoading)
            {
                _isLoading = true;
                try
                {
                    // An edit replaces the whole mapping with the box's current items under an
                    // empty name.
                    DataMapping = new DataMapping(String.Empty, meb.MappedItems);
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }
        #endregion

        #region Loaded

        /// <summary>
        /// Command for when a Dymo MapEditBox has finished loading its content.
        /// Calls the ApplyMapping function of the strategy for the custom control.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand<MapEditBox>(Loaded);
                }
                return _loadedCommand;
            }
        }

        private void Loaded(MapEditBox meb)
        {
            ApplyMappingsInternal(meb);
        }
        #endregion

        #endregion

        #region LinearBarcodeStrategy IDragPositionable implementation

        /// <summary>
        /// This method is called when data is dropped onto a drag and drop-enabled target (the MapEditBox).
        /// </summary>
        public void UseDragData(UIElement target, IDragDropData<String> dragData)
        {
            // A drop target that is not a MapEditBox is ignored.
            MapEditBox meb = target as MapEditBox;
            if (meb == null)
            {
                return;
            }
            // The dragged string is used as both the field name and the data of the inserted
            // element.
            StaticElement element = new StaticElement();
            element.FieldName = dragData.Data;
            element.Data = dragData.Data;
            
            meb.InsertStaticElement(element);
            meb.Focus();

            this.FireBarcodeDataDropped(element);
        }

        /// <summary>
        /// This method is called regularly when a draggable object is over a drag and drop-enabled target (the MapEditBox).
        /// </summary>
        public void UpdateDragPosition(UIElement target, Point p)
        {
            MapEditBox meb = target as MapEditBox;
            if (meb == null)
            {
                return;
            }
            // The box is focused first, and then the caret follows the pointer so the drop lands
            // where the user points.
            meb.Focus();
            meb.CaretPosition = meb.GetPositionFromPoint(p, true);
        }

        #endregion

        #region LinearBarcodeStrategy private methods
        private void ApplyMappingsInternal(MapEditBox meb)
        {
            // The flag is set for the whole refill and cleared in finally, so an exception cannot
            // leave text changes ignored for good.
            _isLoading = true;
            try
            {
                if (DataMapping != null)
                {
                    // The box is cleared before refilling, so loading twice does not duplicate
                    // items. The loaded event fires only when a mapping exists.
                    meb.ClearContent();
                    foreach (DataMappingItem item in DataMapping.Items)
                    {
                        AdjustFontSize(item);
                        meb.AddMappingItem(item);
                    }
                    FireMappingsLoaded(meb);
                }
            }
            finally
            {
                _isLoading = false;
            }
        }
        #endregion
        #region LinearBarcodeStrategy data

        private bool _showText;
        private bool _showTextAbove;

        private DelegateCommand<MapEditBox> _textChangedCommand;
        private bool _isLoading;
        private DelegateCommand<MapEditBox> _loadedCommand;

        #endregion
    }

    /// <summary>
    /// Extension of Linear strategy, supporting the properties of a 1D barcode with a limited character set
    /// AND a MaxCharCount like Codabar
    /// </summary>
    public abstract class LinearBarcodeWithMaxCountStrategy : LinearBarcodeStrategy
    {
        /// <summary>
        /// Header tag is overridden with a custom character count message depending on the MaxCharCount overridden by the sub classes.
        /// </summary>
        public sealed override string HeaderTag
        {
            get
            {
                // The header shows the subclass's maximum length, which subclasses must supply.
                return string.Format(Resources.LocalizationResources.Barcode.MaxCountMessage, MaxCharCount);
            }
        }

        public LinearBarcodeWithMaxCountStrategy(BarcodeType type)
            : base(type)
        {
        }

        /// <summary>
        /// abstract property that gets the maximum number of allowable characters.
        /// sub classes must override this for the class to function.
        /// </summary>
        public abstract int MaxCharCount { get; }
    }

    /// <summary>
    /// Extension of Linear strategy, supporting the properties of a 1D barcode with a limited character set
    /// AND a hard CharCount like EAN8 and EAN13
    /// </summary>
    public abstract class LinearBarcodeWithCountStrategy : LinearBarcodeStrategy
    {
        /// <summary>
        /// Header tag is overridden with a custom character count message depending on the CharCount overridden by the sub classes
        /// </summary>
        public sealed override string HeaderTag
        {
            get
            {
                // The header shows the exact digit count the subclass requires.
                return String.Format(Resources.LocalizationResources.Barcode.HardCountMessage, CharCount);
            }
        }

        public LinearBarcodeWithCountStrategy(BarcodeType type)
            : base(type)
        {

        }

        /// <summary>
        /// abstract property that gets the hard number of allowable characters
        /// sub classes must override this for the class to function.
        /// </summary>
        public abstract int CharCount { get; }
    }

    /// <summary>
    /// These barcodes have a fixed digit count plus a computed check digit that is shown as
    /// DataTag.
    /// </summary>
    public abstract class LinearBarcodeWithCheckDigitStrategy : LinearBarcodeWithCountStrategy
    {
        /// <summary>
        /// A constructor that adds a special property changed handler callback to itself.
        /// </summary>
        /// <param name="type"></param>
        public LinearBarcodeWithCheckDigitStrategy(BarcodeType type)
            : base(type)
        {
            // DataTag is derived from Data, so every change to Data also raises a DataTag change
            // to refresh the bound check digit.
            base.PropertyChanged += delegate(object sender, PropertyChangedEventArgs args)
                {
                    if (args.PropertyName == "Data")
                    {
                        OnPropertyChanged("DataTag");
                    }
                };
        }
        /// <summary>
        /// The checkdigit is used as a datatag for the strategy.
        /// </summary>
        public sealed override string DataTag
        {
            get
            {
                return CalculateCheckDigit().ToString();
            }
        }

        /// <summary>
        /// This method calculates the checkdigit that is needed in a 1D bcarode with a checkdigit.
        /// </summary>
        /// <returns></returns>
        public int CalculateCheckDigit()
        {
            // A check digit is only computed for non-empty, all-numeric data no longer than
            // CharCount.
            if (!String.IsNullOrEmpty(Data) && Data.Length <= CharCount && Data.IsNumeric())
            {
                string paddedData = Data;
                if (Data.Length < CharCount)
                {
                    for (int i = 0; i < CharCount - Data.Length; i++)
                    {
                        paddedData.Insert(0, "0");
                    }
                }
                int oddSum = 0;
                int evenSum = 0;
                // This sums the digits at every second position, starting from the rightmost
                // digit.
                for (int i = paddedData.Length - 1; i >= 0; i -= 2)
                {
                    oddSum += Int32.Parse(paddedData[i].ToString());
                }
                for (int i = Data.Length - 2; i >= 0; i -= 2)
                {
                    evenSum += Int32.Parse(paddedData[i].ToString());
                }
                // Odd-position digits are weighted by 3. For "1234567", odd = 7+5+3+1 = 16 and
                // even = 6+4+2 = 12. 3*16+12 = 60, so the check digit is (10-0)%10 = 0.
                return (10 - ((3 * oddSum + evenSum) % 10)) % 10;
            }
            // Int32.MaxValue marks data that cannot yield a check digit, and DataTag shows it as
            // text.
            return Int32.MaxValue;
        }


    }
    #endregion
}
