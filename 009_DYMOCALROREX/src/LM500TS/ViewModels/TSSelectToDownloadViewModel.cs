/*
 * Drives a wizard page where the user reviews rows of an imported data table, previews each row as
 * a label, picks which rows to download and can save them as label files. The DataTable property
 * lazily copies the model's table, adds a boolean check column and ticks rows that have no error
 * at that moment. The loaded command then moves the preview to row 0, hooks the wizard window's
 * closing event on first load and validates every row, marking invalid barcodes and oversized text
 * as row errors and refreshing the warning text. The unloaded command and the save command both
 * work from the checked rows that have no barcode error. A model notification about a new table
 * drops the cached copy and resets first-load handling, so the next load starts over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using DYMO.CALROREX.Neptune;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.Forms;
using DYMO.WPFCommon.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    /// <summary>
    /// Inherits wizard page behaviour and overrides NextCanExecute and CancelGoForward, so moving
    /// forward depends on the current selection and the device state.
    /// </summary>
    public class TSSelectToDownloadViewModel : TSWizardPageBaseViewModel
    {
        /// <summary>
        /// Row error marker for oversized text; a checked row carrying it still counts as selected
        /// for download.
        /// </summary>
        private const string ERROR_SHOWCHECK = "showCheck";
        /// <summary>
        /// Row error marker for invalid barcode data; getSelectedNonErrorRows leaves such rows out
        /// even when they are checked.
        /// </summary>
        private const string ERROR_HIDECHECK = "hideCheck";

        /// <summary>
        /// Counts from the last validateRows pass; HasError, IsBarcodeError and the warning texts
        /// are derived from them.
        /// </summary>
        private int _numTextErrorLabels;
        private int _numBarcodeErrorLabels;

        /// <summary>
        /// Header setting the cached table was built with; loaded compares it with the model's
        /// setting to decide whether to rebuild.
        /// </summary>
        private bool _currentFirstLineHeaderState = false;

        private System.Windows.Controls.ListView _listView = null;
        /// <summary>
        /// Cached copy of the model table with the extra check column; setting it to null makes the
        /// DataTable getter rebuild it on the next read.
        /// </summary>
        private DataTable _dataTable = null;

        private int _currentCount = 0;
        private int _selectedIndex = 0;
        private string _labelName;
        private TsLabel _currentLabel;

        private string _saveFileName;

        private string _warningBoldText;
        private string _warningNormalText;

        #region Protected properties
        protected TSSelectToDownloadPageModel _model = new TSSelectToDownloadPageModel();
        /// <summary>
        /// Defaults to true, so closing the wizard saves to SaveFileName unless the user turns it
        /// off.
        /// </summary>
        protected bool _saveDataAndLayout = true;
        #endregion

        /// <summary>
        /// Stays true until loaded has run its first-time setup; while it is true the selection is
        /// empty, and a new model table sets it back to true.
        /// </summary>
        private bool _firstLoad = true;

        #region Properties
        public DataTable DataTable
        {
            get
            {
                // The copy is built only when none is cached and the model has a table; otherwise
                // the getter returns the cached copy, or null.
                if (_dataTable == null && _model.DataTable != null)
                {
                    // Working on a copy keeps the check column and the row errors out of the
                    // model's own table.
                    _dataTable = _model.DataTable.Copy();
                    _dataTable.Columns.Add("check", typeof(bool));

                    // keep a copy of the verification, in case the header settings change.
                    _currentFirstLineHeaderState = _model.IsFirstLineHeader;
                    // Rows that have an error at this point get no value in the new check column.
                    selectInitialRows();
                }

                return _dataTable;
            }
        }

        public int CurrentCount
        {
            get
            {
                return _currentCount;
            }
            set
            {
                _currentCount = value;

                OnPropertyChanged("CurrentCount");
                // The count text is built from CurrentCount, so it has to be raised together with
                // it.
                OnPropertyChanged("LabelsToDownloadText");
            }
        }

        public string LabelsToDownloadText
        {
            get
            {
                return string.Format(TSSelectToDownloadPageLoc.LabelsToDownloadText, CurrentCount);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                // Each change rebuilds the preview label and name for the new row; the setter does
                // not check the range, which is left to the can-execute checks of the navigation
                // commands.
                updateCurrentLabel();
            }
        }

        public string LabelName
        {
            get
            {
                // The raw name is stored, and the getter wraps it in the localized format on every
                // read.
                return string.Format(TSSelectToDownloadPageLoc.LabelName, _labelName);
            }
            set
            {
                _labelName = value;
                OnPropertyChanged("LabelName");
            }
        }

        public TsLabel CurrentLabel
        {
            get
            {
                return _currentLabel;
            }
            set
            {
                _currentLabel = value;
                OnPropertyChanged("CurrentLabel");
            }
        }

        public bool SaveDataAndLayout
        {
            get
            {
                return _saveDataAndLayout;
            }
            set
            {
                _saveDataAndLayout = value;
                OnPropertyChanged("SaveDataAndLayout");
            }
        }

        public string SaveFileName
        {
            get
            {
                return _saveFileName;
            }
            set
            {
                _saveFileName = value;
                OnPropertyChanged("SaveFileName");
            }
        }

        public bool HasError
        {
            get
            {
                return _numBarcodeErrorLabels + _numTextErrorLabels > 0;
            }
        }

        public bool IsBarcodeError
        {
            get
            {
                return _numBarcodeErrorLabels > 0;
            }
        }

        public string WarningBoldText
        {
            get
            {
                return _warningBoldText;
            }
            set
            {
                _warningBoldText = value;
                OnPropertyChanged("WarningBoldText");
            }
        }

        public string WarningNormalText
        {
            get
            {
                return _warningNormalText;
            }
            set
            {
                _warningNormalText = value;
                OnPropertyChanged("WarningNormalText");
            }
        }
        #endregion

        #region Public
        public TSSelectToDownloadViewModel()
        {
            // On a new model table the cached copy is dropped and first-load handling is reset, so
            // the next load rebuilds the table, returns to row 0 and revalidates.
            _model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TSSelectToDownloadPageModel.DATATABLE)
                {
                    _dataTable = null;
                    _firstLoad = true;
                    OnPropertyChanged("DataTable");
                }
            };
            // The preview starts as the model's template label until a row is selected.
            CurrentLabel = _model.CurrentLabel;
        }
        #endregion

        #region Private methods
        private void updateErrorText()
        {
            // Barcode errors get the message even when text errors also exist; with no errors the
            // texts are left as they were and only HasError is raised, so bindings read it again.
            if (HasError)
            {
                if (IsBarcodeError)
                {
                    // Example: 3 barcode errors use the multiple form with 3 filled in, while
                    // exactly 1 uses the single form.
                    WarningBoldText = _numBarcodeErrorLabels > 1 ? 
                        string.Format(TSSelectToDownloadPageLoc.InvalidBarcodeBold_Multiple, _numBarcodeErrorLabels) : 
                        TSSelectToDownloadPageLoc.InvalidBarcodeBold_Single;
                    WarningNormalText = TSSelectToDownloadPageLoc.InvalidBarcodeNormal;
                }
                else
                {
                    WarningBoldText = _numTextErrorLabels > 1 ? 
                        string.Format(TSSelectToDownloadPageLoc.OversizedText_Multiple, _numTextErrorLabels) : 
                        TSSelectToDownloadPageLoc.OversizedText_Single;
                    WarningNormalText = string.Empty;
                }
            }
            OnPropertyChanged("HasError");
        }

        private void updateCurrentLabel()
        {
            // Before the model has a table, or while it has no rows, there is no row to preview.
            if (DataTable == null || DataTable.Rows.Count == 0) { return; }

            // update currentLabel template mappings
            CurrentLabel = _model.LabelCreator.CreateLabelFromMappings(_model.CurrentLabel, _model.DataMappings, DataTable.Rows[SelectedIndex]);

            // update label name
            string name = _model.LabelCreator.FileNameFromMapping(DataTable.Rows[SelectedIndex]);
            // When other rows map to the same file name, a three-digit suffix is added: if the
            // call reports two earlier rows named Box, the preview name becomes Box_003.
            if (_model.LabelCreator.IsFilenameNonUnique(DataTable.Rows, DataTable.Rows[SelectedIndex]))
            {
                name = string.Format("{0}_{1:d3}", name, (_model.LabelCreator.GetNumberOfPrecedingNonUniqueFileNames(DataTable.Rows, DataTable.Rows[SelectedIndex]) + 1));
            }

            LabelName = name;
        }

        /// <summary>
        /// Checks every row, resets and fills both error counts, sets the row error markers, then
        /// sets CurrentCount to the number of error-free rows and refreshes the warning text.
        /// </summary>
        private void validateRows()
        {
            if (DataTable == null) { return; }

            _numBarcodeErrorLabels = 0;
            _numTextErrorLabels = 0;
            int currentCount = 0;
            int count = 0;
            foreach (DataRow row in DataTable.Rows)
            {
                // first clear previous errors
                row.ClearErrors();

                // check that barcode is valid
                if (_model.CurrentLabel.Barcode != null)
                {
                    // Barcode data is worked out from the mappings for this row and checked
                    // against the barcode type of the preview label.
                    string barcodeValue = _model.LabelCreator.GetBarcodeDataForMapping(_model.CurrentLabel, _model.DataMappings, row);
                    if (TsBarcodeObject.IsValidBarcodeData(CurrentLabel.Barcode.Type, barcodeValue) == false)
                    {
                        row.RowError = ERROR_HIDECHECK;
                        _numBarcodeErrorLabels++;
                    }
                }

                // only check text content if this row has no barcode error
                if (row.HasErrors == false)
                {
                    // check that text content doesn't exceed boundaries
                    TsLabel label = _model.LabelCreator.CreateLabelFromMappings(_model.CurrentLabel, _model.DataMappings, row);
                    if (label.IsTextContentExceedBoundaries())
                    {
                        _numTextErrorLabels++;
                        // Unlike a barcode error, this marker does not take the row out of the
                        // download selection.
                        row.RowError = ERROR_SHOWCHECK;
                    }
                }

                // update final count
                if (row.HasErrors == false)
                {
                    currentCount++;
                }

                count++;
                // Forces a full garbage collection every 1000 rows and once more after the loop,
                // waiting for finalizers each time, because a label is built for each row here.
                if (count % 1000 == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // This count covers every error-free row, checked or not; NextCanExecute later
            // replaces it with the count of checked, selectable rows.
            CurrentCount = currentCount;
            updateErrorText();
        }

        /// <summary>
        /// Uses only the row errors present when the table is built; validateRows runs later and
        /// does not change the check values.
        /// </summary>
        private void selectInitialRows()
        {
            foreach (DataRow row in DataTable.Rows)
            {
                if (row.HasErrors == false)
                {
                    row["check"] = true;
                }
            }
        }

        private IEnumerable<DataRow> getSelectedNonErrorRows()
        {
            // Before first-time setup in loaded has finished, the selection is treated as empty.
            if (_firstLoad == false)
            {
                // The query is deferred, so it is evaluated each time it is enumerated and always
                // reflects the current check values and row errors.
                IEnumerable<DataRow> query = from row in DataTable.Rows.Cast<DataRow>()
                                             where (bool)row["check"] == true && row.RowError.Equals(ERROR_HIDECHECK) == false
                                             select row;

                return query;
            }

            return new List<DataRow>();
        }
        #endregion

        public override bool NextCanExecute
        {
            get
            {
                // Reading this property also updates CurrentCount and its text, so the shown count
                // follows the selection whenever the wizard queries it again.
                CurrentCount = getSelectedNonErrorRows().Count();
                return CurrentCount > 0;
            }
        }

        public override bool CancelGoForward()
        {
            // Returning true cancels the move forward; that happens only when the model reports
            // the device cannot download, after a warning box has been shown.
            if (_model.DeviceCanDownload == false)
            {
                MessageBox.Show(TSFileManagerLoc.PrinterDisconnectedError, TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return true;
            }

            return false;
        }

        #region Navigation Commands

        private DelegateCommand _nextCommand = null;
        public ICommand NextCommand
        {
            get
            {
                if (_nextCommand == null)
                {
                    _nextCommand = new DelegateCommand(new Action(nextLabel), new Func<bool>(canNext));
                }

                return _nextCommand;
            }
        }

        private void nextLabel()
        {
            SelectedIndex++;
        }
        private bool canNext()
        {
            // With no table the command stays enabled; otherwise, with 5 rows, index 3 allows Next
            // and index 4 does not.
            return DataTable == null || SelectedIndex < DataTable.Rows.Count - 1;
        }

        private DelegateCommand _previousCommand = null;
        public ICommand PreviousCommand
        {
            get
            {
                if (_previousCommand == null)
                {
                    _previousCommand = new DelegateCommand(new Action(previousLabel), new Func<bool>(canPrevious));
                }

                return _previousCommand;
            }
        }

        private void previousLabel()
        {
            SelectedIndex--;
        }

        private bool canPrevious()
        {
            return SelectedIndex > 0;
        }

        private DelegateCommand<object> _loadedCommand = null;
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand<object>(new Action<object>(loaded));
                }

                return _loadedCommand;
            }
        }

        private void loaded(object p)
        {
            // The parameter is kept only if it is a ListView; any other value stores null.
            _listView = p as System.Windows.Controls.ListView;

            if (_firstLoad)
            {
                // Setting index 0 builds the cached table through the DataTable getter and fills
                // the first preview.
                SelectedIndex = 0;
                SaveFileName = _model.DataSourceName;
                // The closing handler is attached only on first load, and first load comes again
                // after the model supplies a new table.
                hookClosingEvent();

                _firstLoad = false;
            }
            else
            {
                updateCurrentLabel();
            }

            // if the header has changed, perform table refresh and new verification
            if (_currentFirstLineHeaderState != _model.IsFirstLineHeader)
            {
                _dataTable = null;
                OnPropertyChanged("DataTable");
            }

            validateRows();
        }

        private void hookClosingEvent()
        {
            // Takes the first active window and treats it as the wizard; First throws when no
            // window is active, and the cast yields null for any other window type.
            DYMO.WPFCommon.Forms.WizardForm wf = Application.Current.Windows.Cast<Window>().Where(w => w.IsActive).First() as DYMO.WPFCommon.Forms.WizardForm;
            wf.Closing += new CancelEventHandler(wf_Closing);
        }

        private void wf_Closing(object sender, CancelEventArgs e)
        {
            if (SaveDataAndLayout)
            {
                // The model saves under whatever name is in SaveFileName when the window closes,
                // which defaults to the data source name.
                _model.SaveFile(SaveFileName);
            }
        }

        private DelegateCommand _unloadedCommand = null;
        public ICommand UnloadedCommand
        {
            get
            {
                if (_unloadedCommand == null)
                {
                    _unloadedCommand = new DelegateCommand(new Action(unloaded));
                }

                return _unloadedCommand;
            }
        }

        // Store the selected indices that will feed into the wizard next: SelectRowsToDownloadPage
        private void unloaded()
        {
            IEnumerable<DataRow> query = getSelectedNonErrorRows();

            // Cleared first so that indices from an earlier visit to this page do not stay in the
            // list.
            _model.RowIndicesToDownload.Clear();
            foreach (DataRow currentRow in query)
            {
                // Indices are positions in this page's copy, which keeps the row order of the
                // model table it was copied from.
                _model.RowIndicesToDownload.Add(DataTable.Rows.IndexOf(currentRow));
            }
        }
        #endregion

        private DelegateCommand _saveLabelsCommand = null;
        public DelegateCommand SaveLabelsCommand
        {
            get
            {
                if (_saveLabelsCommand == null)
                {
                    _saveLabelsCommand = new DelegateCommand(new Action(saveLabels));
                }

                return _saveLabelsCommand;
            }
        }

        private void saveLabels()
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string folderName = folderDialog.SelectedPath;
                // Numbering counts the saved files only and starts at 1.
                int count = 1;

                IEnumerable<DataRow> query = getSelectedNonErrorRows();
                foreach (DataRow currentRow in query)
                {
                    TsLabel newLabel = _model.LabelCreator.CreateLabelFromMappings(_model.CurrentLabel, _model.DataMappings, currentRow);

                    string filename = _model.LabelCreator.FileNameFromMapping(currentRow);
                    // Example: a mapping name of Box on the second saved row gives Box_002, which
                    // then gets the folder path and the .label extension.
                    filename = string.Format("{0}_{1:d3}", filename, count); // always add the count for use case #2
                    filename = Path.Combine(folderName, filename);
                    filename = string.Format("{0}.label", filename);

                    // Creating the writer on a path replaces any existing file with that name.
                    using (XmlWriter writer = XmlWriter.Create(filename))
                    {
                        // The label's XML text is written raw, so the writer adds no escaping to
                        // it.
                        writer.WriteRaw(newLabel.GetLabelXmlDocument(true).OuterXml);
                        writer.Flush();
                        writer.Close();
                    }

                    count++;
                }
            }
        }
    }
}
