/*
 * Base for each QR code kind: it holds the kind's DataMapping, decides whether text belongs to the
 * kind, and serves commands and drag targets for the kind's edit boxes. LoadedCommand finds the
 * MapEditBox children and passes them to HandleMappings, and TextChangedCommand forwards each box
 * edit to TextChanged, where subclasses rebuild DataMapping. Setting DataMapping raises
 * PropertyChanged, which QRCodeStrategy listens to. Focus commands open and close an undo bracket,
 * and drops raise BarcodeDataDropped.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.MVVM;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    public abstract class QRCodeTypeStrategy : BasePropertyNotify, IUseDragData<string>, IDragPositionable
    {
        /// <summary>
        /// The default pattern matches any string, so a kind keeping it accepts all text not
        /// rejected by the leading-field rule.
        /// </summary>
        private Regex _validationRegex = new Regex(@".*");
        public virtual Regex ValidationRegex
        {
            get { return _validationRegex; }
        }

        public QRCodeTypeStrategy(QRCodeType type)
        {
            this.QRCodeType = type;
        }

        /// <summary>
        /// Text is accepted when it is non-null, the pattern matches somewhere in it, and the
        /// mapping does not start with a data field item. A leading field leaves no literal prefix
        /// in the mapping, so such a mapping is not taken as this kind.
        /// </summary>
        public virtual bool IsValidData(string data, DataMapping mapping)
        {
            bool res = false;
            if (data != null && ValidationRegex != null)
            {
                res = this.ValidationRegex.IsMatch(data);
            }

            if (res)
            {
                if (mapping.Items.Count > 0 && mapping.Items[0] is DataMappingFieldItem)
                {
                    res = false;
                }
            }

            return res;
        }

        public abstract void InitializeData(DataMapping mapping);

        public abstract void HandleMappings(IEnumerable<MapEditBox> mebs);

        /// <summary>
        /// The base does nothing, so for a kind that does not override this, box edits leave
        /// DataMapping unchanged.
        /// </summary>
        public virtual void TextChanged(MapEditBox meb)
        {
            // This should be overriden by every strategy which requires special processing when text changes
        }

        /// <summary>
        /// Sets 12-point Arial in black. A field item keeps its composite style, while a text item
        /// keeps its text but is reset to no style; other item types are left alone.
        /// </summary>
        protected void AdjustFontSize(DataMappingItem item)
        {
            const double fontSize = 12;
            if (item is DataMappingFieldItem)
            {
                DataMappingFieldItem fieldItem = item as DataMappingFieldItem;
                FontInfo fi = new FontInfo("Arial", fontSize, fieldItem.FieldStyle.FontInfo.CompositStyle, true);
                fieldItem.FieldStyle = new TextStyle(fi, Colors.Black);
            }
            else if (item is DataMappingTextItem)
            {
                DataMappingTextItem textItem = item as DataMappingTextItem;
                FontInfo fi = new FontInfo("Arial", fontSize, FontInfo.Style.None, true);
                (item as DataMappingTextItem).Text.StyledText = new StyledText(textItem.Text.Text, new TextStyle(fi, Colors.Black));
            }
        }

        #region Event BarcodeDataDropped
        /// <summary>
        /// Raised after a dragged string is dropped into an edit box; QRCodeStrategy relays it.
        /// </summary>
        public event BarcodeDataDroppedHandler BarcodeDataDropped;

        protected void FireBarcodeDataDropped(StaticElement element)
        {
            if (BarcodeDataDropped != null)
            {
                BarcodeDataDropped(element);
            }
        }
        #endregion

        #region Event MappingsLoaded

        public event MappingsLoadedHandler MappingsLoaded;

        protected void FireMappingsLoaded(MapEditBox box)
        {
            if(MappingsLoaded != null)
            {
                MappingsLoaded(box);
            }
        }
        #endregion

        #region IUseDragData Implementation
        /// <summary>
        /// Only a MapEditBox target takes the drop. The dragged string becomes both field name and
        /// data of a new static element, which is inserted into the box; the box gets focus before
        /// the event is raised.
        /// </summary>
        public void UseDragData(UIElement target, IDragDropData<string> dragData)
        {
            MapEditBox meb = target as MapEditBox;

            if (meb == null)
            {
                return;
            }

            StaticElement element = new StaticElement();

            element.FieldName = dragData.Data;
            element.Data = dragData.Data;

            meb.InsertStaticElement(element);
            meb.Focus();

            FireBarcodeDataDropped(element);
        }
        #endregion

        #region IDragPositionable Implementation
        /// <summary>
        /// Moves the caret to the point under the drag so a drop inserts there; other targets are
        /// ignored.
        /// </summary>
        public void UpdateDragPosition(UIElement target, Point p)
        {
            MapEditBox meb = target as MapEditBox;
            if (meb == null)
            {
                return;
            }
            meb.Focus();
            meb.CaretPosition = meb.GetPositionFromPoint(p, true);
        }
        #endregion

        public QRCodeType QRCodeType { get; private set; }

        public string Header
        {
            get { return Tools.GetLocalizedDescription(QRCodeType); }
        }

        #region Initialization

        #region GotFocus

        private DelegateCommand _gotFocusCommand;
        public ICommand GotFocusCommand
        {
            get
            {
                // Created on first access and cached, so bindings get the same command each time.
                if (_gotFocusCommand == null)
                {
                    _gotFocusCommand = new DelegateCommand(GotFocus);
                }
                return _gotFocusCommand;
            }
        }

        #endregion
        #region LostFocus

        private DelegateCommand _lostFocusCommand;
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
        #region Loaded

        private bool _isLoading = false;
        private DelegateCommand<DependencyObject> _loadedCommand;
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand<DependencyObject>(Loaded);
                }
                return _loadedCommand;
            }
        }
        /// <summary>
        /// HandleMappings runs only when a mapping is set and at least one MapEditBox is found
        /// among obj's visual children.
        /// </summary>
        private void Loaded(DependencyObject obj)
        {
            _isLoading = true;

            List<MapEditBox> mebs = obj.GetVisualChildCollection<MapEditBox>();

            try
            {
                if (DataMapping != null && mebs.Count > 0)
                {
                    HandleMappings(mebs);
                }
            }
            finally
            {
                _isLoading = false;
                _isLoading.ToString();
            }
        }
        #endregion
        #region TextChanged

        private DelegateCommand<MapEditBox> _textChangedCommand;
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
        #endregion
        #endregion

        /// <summary>
        /// Pairs with LostFocus: focus entering a kind's box opens an undo bracket under the "LEF"
        /// key, and leaving closes it.
        /// </summary>
        private void GotFocus()
        {
            LabelEditFrameMediator.Instance.LabelEditFrame.UndoBeginInvoke("LEF");
        }

        private void LostFocus()
        {
            LabelEditFrameMediator.Instance.LabelEditFrame.UndoEndInvoke("LEF");
        }

        #region Property Data Mapping

        private DataMapping _dataMapping = null;
        public DataMapping DataMapping
        {
            get { return _dataMapping; }
            // Raises the change on every set, even when the value is the same.
            set
            {
                _dataMapping = value;
                OnPropertyChanged("DataMapping");
            }
        }

        #endregion

        /// <summary>
        /// Literal prefix and separator items use the mediator's font at 12 points in black, while
        /// AdjustFontSize uses Arial for loaded items.
        /// </summary>
        protected StyledText CreateStyledText(string text)
        {
            TextStyle ts = new TextStyle(new FontInfo(LabelEditFrameMediator.Instance._dymoFont, 12, FontInfo.Style.None), Colors.Black);
            StyledText res = new StyledText(text, ts);
            return res;
        }


    }
}
