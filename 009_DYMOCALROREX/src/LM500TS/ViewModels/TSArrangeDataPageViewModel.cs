/*
 * Lets the user map the columns of an imported data table onto a label's text and barcode, preview
 * the label for one record at a time and step through the records. Changes on the model arrive
 * through its PropertyChanged event and are relayed to the bindings: a new data table resets the
 * record count, and a new current label resets the font size, recounts the objects that need
 * mappings and rebuilds the preview. Setting CurrentRecord, whether from the grid command or from
 * next and previous, recomputes the one-based record index, the preview and the file name, in that
 * order. Column drags and header clicks insert static elements into a MapEditBox, and header
 * clicks go to the last focused box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;

using DYMO.Common;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.Controls;
using DYMO.CALROREX.MappingControls;
using DYMO.CALROREX.Runtime.TS;




using DYMO.CALROREX.LM500TS.Models;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Windows;


namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class TSArrangeDataPageViewModel : TSWizardPageBaseViewModel, IUseDragData<string>, IDragPositionable
    {
        /// <summary>
        /// Exposed as GridDragHandler so the grid can supply drag data, while this class consumes
        /// the drop itself as RichTextBoxDropHandler.
        /// </summary>
        private DataGridDragHandler _dragHandler = new DataGridDragHandler();
        private TSArrangeDataPageModel _model;

        private DataRowView _dataRow;
        private TsLabel _labelPreview;
        private int _recordIndex;
        private TSLabelTextStyle _textStyle;
        private string _fileName;
        private int _numberOfRecords;
        /// <summary>
        /// Maps each tape width to a default font size string, looked up by SetFontSizeBasedOnWidth
        /// when the current label changes.
        /// </summary>
        private Hashtable _hashFontSizes;
        /// <summary>
        /// Counts the barcode and text objects on the current label, so it is 0, 1 or 2, and
        /// NextCanExecute needs at least that many mappings.
        /// </summary>
        private int _objectsWithMapping;
        private MapEditBox _lastFocusedMEB;
        /// <summary>
        /// Zero-based and written only by the binding; SetRecordIndex turns it into the one-based
        /// CurrentRecordIndex.
        /// </summary>
        private int _selectedListBoxIndex;

        public TSArrangeDataPageViewModel()
        {
            _model = new TSArrangeDataPageModel();

            _textStyle = new TSLabelTextStyle();
            // This default applies only until a current label change replaces it with the size for
            // the tape width.
            _textStyle.FontSizeAsString = "20";

            _hashFontSizes = new Hashtable();
            // A tape width missing from this table makes the Hashtable indexer return null, so
            // FontSizeAsString would become null.
            _hashFontSizes.Add(TapeWidth.tw12, "12");
            _hashFontSizes.Add(TapeWidth.tw19, "18");
            _hashFontSizes.Add(TapeWidth.tw24, "24");

            // Model properties reach the view only through this handler, which raises the matching
            // view-model notifications.
            _model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TSArrangeDataPageModel.DATATABLE)
                {
                    this.OnPropertyChanged("SourceData");
                    try
                    {
                        // A null data table throws here, and the catch turns that into a record
                        // count of zero.
                        this.NumberOfRecords = _model.DataTable.Rows.Count;
                    }
                    catch (NullReferenceException) 
                    {
                        this.NumberOfRecords = 0;
                    }

                }
                if (e.PropertyName == TSArrangeDataPageModel.CANDATAHAVEHEADERLINE)
                {

                    this.OnPropertyChanged("IsHeaderLineSupported");
                }
                if (e.PropertyName == TSArrangeDataPageModel.ISFIRSTLINEHEADER)
                {

                    // The notification is raised again under the model's own property-name
                    // constant.
                    this.OnPropertyChanged(TSArrangeDataPageModel.ISFIRSTLINEHEADER);
                    
                }
                if (e.PropertyName == ModelMediator.CURRENTLABEL)
                {
                    this.OnPropertyChanged("PreviewLabel");
                    this.OnPropertyChanged("MappingLabel");
                    this.OnPropertyChanged("IsAutoFit");

                    // The font size and mapping count are set before the preview is rebuilt.
                    // CreatePreviewLabel reads CurrentRecord.Row and throws while no record is
                    // selected, so that case is swallowed and the preview stays as it was.
                    SetFontSizeBasedOnWidth();
                    SetObjectsWithMapping();
                    try
                    {
                        CreatePreviewLabel();
                    }
                    catch (NullReferenceException) { }
                }
            };
        }

        #region Font name and size
        public List<FontNameItem> FontNames
        {
            get
            {
                return _model.FontNames;
            }
        }

        public List<string> FontSizes
        {
            get
            {
                return _model.FontSizes;
            }
        }

        public TSLabelTextStyle LabelTextStyle
        {
            get
            {
                return _textStyle;
            }
            set
            {
                _textStyle = value;
                OnPropertyChanged("LabelTextStyle");
            }
        }

        private void SetFontSizeBasedOnWidth()
        {
            // For example, a label on tw19 tape sets the size string to "18".
            _textStyle.FontSizeAsString = (string)_hashFontSizes[_model.CurrentLabel.TapeWidth];
        }

        private void SetObjectsWithMapping()
        {
            _objectsWithMapping = 0;
            // Both lookups use the same render parameters, and each object found adds one to the
            // count.
            if (_model.CurrentLabel.GetBarcodeObject(new TsLabel.RenderParams(null, TapeWidth.tw24)) != null)
            {
                _objectsWithMapping++;

            }
            if (_model.CurrentLabel.GetTextObject(new TsLabel.RenderParams(null, TapeWidth.tw24)) != null)
            {
                _objectsWithMapping++;
            }
            
        }
        #endregion

        #region Preview and Mapping Label

        public TsLabel PreviewLabel
        {
            get
            {
                return _labelPreview;
            }
            set
            {
                _labelPreview = value;
                OnPropertyChanged("PreviewLabel");
                // PreviewTextExceedsBounds is derived from the preview, so its binding is
                // refreshed along with it.
                OnPropertyChanged("PreviewTextExceedsBounds");
            }
        }

        public bool PreviewTextExceedsBounds
        {
            get
            {
                // This is false when there is no preview yet.
                return (PreviewLabel != null && PreviewLabel.IsTextContentExceedBoundaries());
            }
        }

        public bool? IsAutoFit
        {
            get
            {
                return  _model.CurrentLabel.TextAutoFit;
            }
            set
            {
                // The flag is written to both the current label and the existing preview, so
                // PreviewLabel must be non-null here. The preview is then rebuilt from the
                // mappings.
                _model.CurrentLabel.TextAutoFit = (bool)value;
                PreviewLabel.TextAutoFit = (bool)value;
                OnPropertyChanged("IsAutoFit");
                CreatePreviewLabel();
            }
        }
        #endregion

        #region Data and Selection


        public DataRowView CurrentRecord
        {
            get
            {
                return _dataRow;
            }
            set
            {
                // The order matters: the index is set first, then the preview and file name are
                // built from the new row. SetRecordIndex reads SelectedListBoxIndex, so the
                // binding has to update that index before this setter runs, or the record number
                // lags behind.
                _dataRow = value;
                OnPropertyChanged("CurrentRecord");
                SetRecordIndex();
                CreatePreviewLabel();
                UpdateFileNameDisplay();

            }
        }

        public int SelectedListBoxIndex
        {
            get
            {
                return _selectedListBoxIndex;
            }
            set
            {
                _selectedListBoxIndex = value;
            }
        }
        private void SetRecordIndex()
        {
            // For example, list index 0 gives record 1, which NextRecordAvailable and
            // PreviousRecordAvailable compare against 1 and NumberOfRecords.
            this.CurrentRecordIndex = this.SelectedListBoxIndex + 1;
        }

        public MapEditBox LastFocusedMEB
        {
            get
            {
                return _lastFocusedMEB;
            }
            set
            {
                _lastFocusedMEB = value;
                OnPropertyChanged("LastFocusedMEB");
            }
        }

        public int CurrentRecordIndex
        {
            get
            {
                return _recordIndex;
            }
            set
            {
                _recordIndex = value;
                OnPropertyChanged("CurrentRecordIndex");
            }
        }
        public TsLabel MappingLabel
        {
            get
            {
                // DeepCopy is called on every read, so each notification hands the view a fresh
                // result.
                return _model.CurrentLabel.DeepCopy();
            }
        }

        public DataMappingListCollection DataMappings
        {
            get
            {
                return _model.DataMappings;
            }
            set
            {
                _model.DataMappings = value;
                // The preview is rebuilt from the new mappings before the change is announced.
                CreatePreviewLabel();
                OnPropertyChanged("DataMappings");
            }
        }

        public DataMapping FileNameDataMapping
        {
            get
            {
                return _model.FileNameDataMapping;
            }
            set
            {
                _model.FileNameDataMapping = value;
                UpdateFileNameDisplay();
                OnPropertyChanged("FileNameDataMapping");
            }
        }

        public ISetDragData<string> GridDragHandler
        {
            get
            {
                return _dragHandler;
            }
        }


        public IUseDragData<string> RichTextBoxDropHandler
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Handles a drop from the grid: the dragged string becomes both the field name and the
        /// data of a new static element. Targets that are not a MapEditBox are ignored. Focus is
        /// moved to the next element and back to the box after the insert.
        /// </summary>
        public void UseDragData(UIElement target, IDragDropData<string> dragData)
        {
            MapEditBox meb = target as MapEditBox;
            if (meb == null)
            {
                return;
            }
            StaticElement newElement = new StaticElement();
            newElement.FieldName = dragData.Data;
            newElement.Data = dragData.Data;

            meb.InsertStaticElement(newElement);
            meb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            meb.Focus();
        }

        /// <summary>
        /// Runs while a drag moves over a box: it focuses the box and moves the caret to the
        /// nearest position under the pointer, so the drop inserts there.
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
        public DataTable SourceData
        {
            get
            {
                return _model.DataTable;
            }
        }

        public int NumberOfRecords
        {
            get
            {
                return _numberOfRecords;
            }
            set
            {
                _numberOfRecords = value;
                OnPropertyChanged("NumberOfRecords");
            }
        }

        public bool IsHeaderLineSupported
        {
            get
            {
                // This is true only when the model allows a header line and the source table has
                // more than one row. For example, a one-row table gives false, since a header
                // would leave no data.
                bool bIsSupported = false;
                if (_model.CanDataHaveHeaderLine)
                {
                    if (this.SourceData.Rows.Count > 1)
                    {
                        bIsSupported = true;
                    }else
                    {
                        bIsSupported = false;
                    }
                } else
                {
                    bIsSupported = false;
                }
                return bIsSupported;
            }
        }
        #endregion

        public override bool NextCanExecute
        {
            get
            {
                bool bReturn = true;
                if (this.CurrentRecord == null)
                {
                    bReturn = false;
                    return bReturn;
                }
                // For example, a label with both a barcode and a text object needs two mappings,
                // so one mapping keeps Next disabled.
                if (_objectsWithMapping > this.DataMappings.Count)
                {
                    bReturn = false;
                    return bReturn;
                }
                // The loop does not stop early; any mapping without items makes the result false.
                foreach (DYMO.WPFCommon.DataSourceClasses.DataMapping dm in this.DataMappings.Mappings)
                {
                    if (dm.Items.Count == 0)
                    {
                        bReturn = false;

                    }
                }
                return bReturn;
            }
        }

        private void UpdateMappingsForHeaderChange()
        {


        }

        private void CreatePreviewLabel()
        {
            TsLabelCreator labelCreator = new TsLabelCreator();
            // CurrentRecord must be non-null; the constructor handler catches the exception when
            // it is not.
            this.PreviewLabel = labelCreator.CreateLabelFromMappings(_model.CurrentLabel, this.DataMappings, this.CurrentRecord.Row);
        }

        #region FileName

        private void UpdateFileNameDisplay()
        {
            // The base name comes from the file name mapping applied to the current row.
            string sFileName = _model.LabelCreator.FileNameFromMapping(this.CurrentRecord.Row);

            bool requiresExtendedFileName = this.CurrentFileNameRequiresExtension;

            if (requiresExtendedFileName)
            {
                // Names shared with other rows get an underscore and a three-digit sequence
                // number. For example, with two earlier rows producing "Tag", the count 2 plus one
                // gives "Tag_003".
                sFileName = string.Format("{0}_{1:d3}",
                    sFileName,
                    _model.LabelCreator.GetNumberOfPrecedingNonUniqueFileNames(_model.DataTable.Rows, this.CurrentRecord.Row) + 1);
            }
            this.CurrentFileName = sFileName;
        }

        public string CurrentFileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                OnPropertyChanged("CurrentFileName");
                // CurrentFileNameRequiresExtension is computed on each read, so its binding is
                // refreshed whenever the name changes.
                OnPropertyChanged("CurrentFileNameRequiresExtension");
            }
        }

        public bool CurrentFileNameRequiresExtension
        {
            get
            {
                // Both the model's data table and CurrentRecord must be non-null when this is
                // read.
                return (_model.LabelCreator.IsFilenameNonUnique(_model.DataTable.Rows, this.CurrentRecord.Row));
            }
        }

        #endregion

        #region Header handleing

        public bool IsFirstLineHeader
        {
            get
            {
                return _model.IsFirstLineHeader;
            }
            // The setter does nothing: changes go through FirstLineIsHeaderCommand, and the
            // binding is refreshed by the constructor handler when the model reports
            // ISFIRSTLINEHEADER.
            set { }
        }

        private DelegateCommand<bool?> _firstLineIsHeader;

        public ICommand FirstLineIsHeaderCommand
        {
            get
            {
                if (_firstLineIsHeader == null)
                {
                    _firstLineIsHeader = new DelegateCommand<bool?>(FirstLineIsHeader);
                }
                return _firstLineIsHeader;
            }
        }

        private void FirstLineIsHeader(bool? bValue)
        {
            // The nullable value is cast, so the command must be executed with a non-null
            // parameter.
            _model.IsFirstLineHeader = (bool)bValue;
            this.UpdateMappingsForHeaderChange();
        }
        #endregion

        #region Select next, previous record
        private DelegateCommand<object> _dataRowChangedCommand;
        public ICommand DataRowCommand
        {
            get
            {
                if (_dataRowChangedCommand == null)
                {
                    _dataRowChangedCommand = new DelegateCommand<object>(OnDataRowChanged);
                }
                return _dataRowChangedCommand;
            }
        }
        private void OnDataRowChanged(object row)
        {
            // A null row, for example from a cleared selection, leaves the current record
            // unchanged.
            if (row != null)
            {
                CurrentRecord = (DataRowView)row;
            }
        }

        private DelegateCommand _nextRecordCommand;
        public ICommand NextRecordCommand
        {
            get
            {
                if (_nextRecordCommand == null)
                {
                    _nextRecordCommand = new DelegateCommand(SetNextRecord, NextRecordAvailable);
                }
                return _nextRecordCommand;
            }
        }

        private bool NextRecordAvailable()
        {
            bool bReturn = true;
            // CurrentRecordIndex is one-based, so equal to the count means the last row is shown.
            if (this.CurrentRecordIndex == this.NumberOfRecords)
            {
                bReturn = false;
            }
            if (this.CurrentRecord == null)
            {
                bReturn = false;
            }
            return bReturn;
        }

        private void SetNextRecord()
        {
            // The one-based index used as a zero-based view index points at the next row. For
            // example, at record 3 DefaultView[3] is the fourth row. The new index then comes from
            // SelectedListBoxIndex, not from this row.
            this.CurrentRecord = this.CurrentRecord.Row.Table.DefaultView[this.CurrentRecordIndex];
        }

        private DelegateCommand _prevRecordCommand;
        public ICommand PreviousRecordCommand
        {
            get
            {
                if (_prevRecordCommand == null)
                {
                    _prevRecordCommand = new DelegateCommand(SetPreviousRecord, PreviousRecordAvailable);
                }
                return _prevRecordCommand;
            }
        }

        private bool PreviousRecordAvailable()
        {
            bool bReturn = true;
            // Record 1 is the first row, so there is nothing before it.
            if (this.CurrentRecordIndex == 1)
            {
                bReturn = false;
            }
            if (this.CurrentRecord == null)
            {
                bReturn = false;
            }
            return bReturn;
        }

        private void SetPreviousRecord()
        {
            // Subtracting 2 converts the one-based index to the previous zero-based row. For
            // example, record 3 gives DefaultView[1], the second row.
            this.CurrentRecord = this.CurrentRecord.Row.Table.DefaultView[this.CurrentRecordIndex-2];
        }
        #endregion

        #region Columns clicked and ME Box focused

        private DelegateCommand<string> _columnHeaderClickCommand;
        public ICommand ColumnHeaderClickCommand
        {
            get
            {
                if (_columnHeaderClickCommand == null)
                {
                    _columnHeaderClickCommand = new DelegateCommand<string>(columnHeaderClick);
                }
                return _columnHeaderClickCommand;
            }
        }

        private void columnHeaderClick(string columnHeader)
        {

            // Clicks are ignored when the header text is empty, when no box has been focused, or
            // when the last focused box is the file name control.
            if (string.IsNullOrEmpty(columnHeader) == false && this.LastFocusedMEB != null && this.LastFocusedMEB is FileNameMappingControl == false)
            {
                StaticElement columnHeaderText = new StaticElement();
                columnHeaderText.FieldName = columnHeader;
                columnHeaderText.Data = columnHeader;
                this.LastFocusedMEB.InsertStaticElement(columnHeaderText);

            }

        }

        private DelegateCommand<MapEditBox> _mapEditBoxFocusedCommand;
        public ICommand MapEditBoxFocusedCommand
        {
            get
            {
                if (_mapEditBoxFocusedCommand == null)
                {
                    _mapEditBoxFocusedCommand = new DelegateCommand<MapEditBox>(mapEditBoxFocused);
                }
                return _mapEditBoxFocusedCommand;
            }
        }

        /// <summary>
        /// The box that last got focus is recorded so that later column header clicks know where to
        /// insert.
        /// </summary>
        private void mapEditBoxFocused(MapEditBox meb)
        {
            this.LastFocusedMEB = meb;
        }

        private DelegateCommand<Page> _loadedCommand;
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand<Page>(loaded);
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// Picks the first MapEditBox in the page's visual tree as the default target, unless it is
        /// the file name control. In that case the mediator's current label is assigned again and
        /// the tree is searched once more. The record count is then taken from the model's table,
        /// which must be non-null at this point.
        /// </summary>
        private void loaded(Page page)
        {

            // default to the first meb on the page
            MapEditBox meb = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers.FindVisualChild<MapEditBox>(page);
            if (meb != null && meb is FileNameMappingControl == false)
            {
                this.LastFocusedMEB = meb;
            }else
            {
                // force this to happen so last focused meb is set
                ModelMediator.Instance.CurrentLabel = _model.CurrentLabel;
                meb = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers.FindVisualChild<MapEditBox>(page);
                if (meb != null && meb is FileNameMappingControl == false)
                {
                    this.LastFocusedMEB = meb;
                }
            }
            this.NumberOfRecords = _model.DataTable.Rows.Count;
        }
        #endregion
    }
}
