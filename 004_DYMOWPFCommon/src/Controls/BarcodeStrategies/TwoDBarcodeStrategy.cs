using System;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Windows;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region TwoDBarcodeStrategy namespace

    /// <summary>
    /// This is the base for 2D strategies. The constructor rejects any 1D type so that only 2D
    /// templates are bound.
    /// </summary>
    public abstract class TwoDBarcodeStrategy : BarcodeStrategy
    {
        public TwoDBarcodeStrategy(BarcodeType type)
            : base(type)
        {
            if (!type.Is2D())
            {
                throw new ArgumentException("TwoDBarcodeStrategy can only have a BarcodeType that is 2D");
            }
        }
    }

    /// <summary>
    /// The PDF417 editor uses the same single-MapEditBox mapping and drag-and-drop flow as the
    /// linear strategies, but has no text-position properties.
    /// </summary>
    public class PDF417Strategy : TwoDBarcodeStrategy, IUseDragData<String>, IDragPositionable
    {
        #region PDF417Strategy constructor

        public PDF417Strategy()
            : base(BarcodeType.Pdf417)
        {
        }

        #endregion

        #region PDF417Strategy methods

        /// <summary>
        /// Does nothing since barcode type is Pdf417.
        /// </summary>
        public override void InitializeProperties(BarcodeObject barcode)
        {
        }

        public override void InitializeData(DataMapping mapping, DataRow row)
        {
            DataMapping = mapping;
        }

        public override void ApplyProperties(BarcodeObject barcode)
        {
            // Only the type is written back, because PDF417 has no human-readable text setting
            // here.
            barcode.BarcodeType = BarcodeType;
        }

        public override void ApplyData(DataRow row, BarcodeObject barcode)
        {
            // With no mapping, the existing data and barcode text are left as they are.
            if (DataMapping != null)
            {
                Data = DataMapping.Map(row).Text;
                barcode.BarcodeText = Data;
            }
        }

        public override void ApplyMappings(List<MapEditBox> mebs)
        {
            // Mappings are only applied when exactly one edit box is given. Any other count is
            // ignored.
            if (mebs != null && mebs.Count == 1)
            {
                Loaded(mebs.First());
            }
        }

        /// <summary>
        /// Overrides the base function that defines error messages for this case.
        /// </summary>
        /// <returns></returns>
        public override string GetErrorMessage()
        {
            // Every validation failure is reported as too many characters.
            return Resources.LocalizationResources.Barcode.TooManyChars;
        }
        #endregion

        #region PDF417Strategy commands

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
            // The _isLoading flag stops the edit box's own change events raised during Loaded from
            // replacing DataMapping while it is being read.
            if (!_isLoading)
            {
                _isLoading = true;
                try
                {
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
            // The flag is held for the whole refill and released in finally even if adding an item
            // throws.
            _isLoading = true;
            try
            {
                if (DataMapping != null)
                {
                    // Clearing first keeps repeated loads from duplicating items.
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

        #endregion

        #region PDF417Strategy IDragPositionable implementation

        /// <summary>
        /// This method is called when data is dropped onto a drag and drop-enabled target (the MapEditBox).
        /// </summary>
        public void UseDragData(UIElement target, IDragDropData<String> dragData)
        {
            MapEditBox meb = target as MapEditBox;
            if (meb == null)
            {
                return;
            }
            // The dragged string is used as both the field name and the data of the element.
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
            // The box is focused before the caret is moved so the insertion point follows the
            // pointer while dragging.
            meb.Focus();
            meb.CaretPosition = meb.GetPositionFromPoint(p, true);
        }

        #endregion

        #region PDF417Strategy data

        private DelegateCommand<MapEditBox> _loadedCommand;
        private DelegateCommand<MapEditBox> _textChangedCommand;
        private bool _isLoading;

        #endregion
    }
    #endregion
}
