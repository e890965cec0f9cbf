/*
 * Builds and runs the mail-merge print wizard. The constructor merges an optional incoming data
 * source with a fallback label into one working DataSource. It copies the printer list, picks a
 * printer that supports the label, and builds the page sequence: an optional getting-started page,
 * then data file, mapping and printing. The DataSource and FileTypeInfo setters keep the lazily
 * loaded DataTable cache in step with the chosen source. On load the wizard may jump straight to
 * the mapping or printing page. On close it puts the current source at the front of a
 * recent-sources list of at most 20 entries, writes that list to an XML file and stores the window
 * geometry in settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Data;
using System.Xml;
using System.Data.OleDb;
using System.Text;
using System.Linq;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.DataTracking;
using DYMO.WPFCommon.DataSourceClasses;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;

using Properties = DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.MergePrint
{
    /// <summary>
    /// Main class that implements MergePrint wizard
    /// </summary>
    public class MergePrintWizard : Wizard
    {
        /// <summary>
        /// The constructor does not set these; ShowForDataSource assigns them after construction,
        /// so they are still null while the constructor and the page constructors run.
        /// </summary>
        internal LabelTypes LabelTypes { get; set; }
        internal SavedLabels SavedLabels { get; set; }
        internal RecentTemplates RecentTemplates { get; set; }
        internal LabelTemplateManager LabelTemplateManager { get; set; }

        /// <summary>
        /// The recent-sources file lives directly in App.AppSettingsFolder, not in the MergePrint
        /// SettingsFolder below.
        /// </summary>
        private const string MruSourcesFileName = "MergePrintDataSources.xml";
        /// <summary>
        /// Starts true, so WizardFormClosed adds the current source to the recent list unless the
        /// flag is cleared first.
        /// </summary>
        private bool _saveDataSourceChecked = true;

        private readonly DYMO_OleDbSettings _oleDbSettings;
        private readonly MruList<DataSource> _mruDataSources;
        private DataSource _dataSource;
        private OleDbFileTypeInfo _fileTypeInfo;
        private readonly Printers _printers;
        /// <summary>
        /// Cache for DataTable; the DataSource and FileTypeInfo setters reset it to null to force a
        /// reload.
        /// </summary>
        private DataTable _dataTable;
        private readonly Runtime.Label _workspaceLabel;
        private readonly string _workspaceLabelLayoutName;
        private readonly DataTrackingSession _dataTrackingSession;

        public DataTable DataTable
        {
            // Returns null without a data source; otherwise loads the table once and reuses it. If
            // GetSourceDataTable returns null, the next read tries again.
            get
            {
                if (_dataSource == null)
                    return null;

                if (_dataTable == null)
                    _dataTable = _dataSource.GetSourceDataTable();

                return _dataTable;
            }
        }

        public bool SaveDataSourceChecked
        {
            get { return _saveDataSourceChecked; }
            set { _saveDataSourceChecked = value; }
        }

        public Printers Printers
        {
            get { return _printers; }
        }

        /// <summary>
        /// Null when there is no data source; otherwise the current source's label, which can
        /// itself be null.
        /// </summary>
        public Runtime.Label LabelToPrint
        {
            get
            {
                if (_dataSource == null)
                    return null;
                return _dataSource.Label;
            }
        }

        internal DataSource DataSource
        {
            get { return _dataSource; }

            // Always clears FileTypeInfo. The cached table is kept only when both the old and new
            // sources exist and share the same ConnectionString and TableName. For example, a
            // source that points at table B instead of table A on the same connection drops the
            // cache.
            set
            {
                var prevDataSource = _dataSource;
                var prevLabel = prevDataSource != null ? prevDataSource.Label : null; // hack to workaround inaccuracy in the Printers class

                _dataSource = value;
                _fileTypeInfo = null;

                if (prevDataSource == null || _dataSource == null)
                {
                    _dataTable = null;
                }
                else
                {
                    if (prevDataSource.ConnectionString != _dataSource.ConnectionString ||
                        prevDataSource.TableName != _dataSource.TableName)
                        _dataTable = null;
                }

                // Printer availability is recomputed only when the new source's label differs from
                // the previous one; setting the same label again leaves the availability status
                // alone.
                if (_dataSource != null && _dataSource.Label != prevLabel)
                    _printers.UpdateAvalibilityStatus(_dataSource.Label);
            }
        }

        internal OleDbFileTypeInfo FileTypeInfo
        {
            get { return _fileTypeInfo; }

            // Picking a file type discards both the data source and the cached table. Because the
            // DataSource setter clears the file type in turn, only the value set most recently
            // survives.
            set
            {
                _fileTypeInfo = value;
                _dataSource = null;
                _dataTable = null;
            }
        }

        public DYMO_OleDbSettings OleDbSettings
        {
            get { return _oleDbSettings; }
        }

        public MruList<DataSource> MruDataSources
        {
            get { return _mruDataSources; }
        }

        public Runtime.Label WorkspaceLabel
        {
            get { return _workspaceLabel; }
        }

        public string WorkspaceLabelLayoutName
        {
            get { return _workspaceLabelLayoutName; }
        }

        /// <summary>
        /// Tries the bare prefix first, then the prefix with 1, 2 and so on appended, and returns
        /// the first name that no recent source uses. For example, with prefix P and recent names P
        /// and P1, the loop tests P1 and then P2 and returns P2. The comparison is exact and
        /// case-sensitive.
        /// </summary>
        public string GenerateDataSourceName()
        {
            string name = MergePrintLoc.DefaultDataSourceNamePrefix;
            string result = name;
            int index = 1;
            while (_mruDataSources.Any(ds => ds.Name == result))
                result = name + index++;

            return result;
        }

        /// <summary>
        /// Keeps only barcode, address and text objects that have a non-empty name, in the label's
        /// object order.
        /// </summary>
        internal static List<string> GetAvailableObjects(Runtime.Label label)
        {
            IEnumerable<string> objNames = from o in label.LabelObjects
                                           where !string.IsNullOrEmpty(o.Name) && (o is BarcodeObject ||
                                                 o is AddressObject || o is TextObject)
                                           select o.Name;
            return new List<string>(objNames);
        }

        /// <summary>
        /// Depth-first search: a cell is checked before its subcells, and subcells are searched in
        /// order. Returns the first cell whose object name matches, or null when none does. The
        /// cell argument must not be null.
        /// </summary>
        internal static CellLayoutManager.Cell FindCellForObject(string objectName,
                                                                 CellLayoutManager.Cell cell)
        {
            if (cell.LabelObject != null && cell.LabelObject.Name == objectName)
                return cell;

            foreach (var childCell in cell.Subcells)
            {
                CellLayoutManager.Cell itemCell = FindCellForObject(objectName, childCell);
                if (itemCell != null)
                    return itemCell;
            }

            return null;
        }

        /// <summary>
        /// WizardFormLoaded uses this to decide whether it may skip ahead past the data file page.
        /// </summary>
        internal static bool HasAvailableObjects(Runtime.Label label)
        {
            return GetAvailableObjects(label).Count > 0;
        }

        /// <summary>
        /// Checks against the wizard's own Printers instance built in the constructor, not the list
        /// the caller passed in.
        /// </summary>
        internal bool IsLabelSupported(Runtime.Label label)
        {
            return _printers.IsLabelTypeSupported(label.Info);
        }

        public DataTrackingSession DataTrackingSession
        {
            get { return _dataTrackingSession; }
        }

        /// <summary>
        /// Creates the MergePrint subfolder on first use and checks the disk on every read. The
        /// constructor saves labels it generates for sources without a label file here.
        /// </summary>
        private static string SettingsFolder
        {
            get
            {
                var folder = Path.Combine(App.AppSettingsFolder, "MergePrint");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                return folder;
            }
        }

        #region Constructors & Initialization

        /// <summary>
        /// Throws CalrorexException when the label is supported by no installed printer. A label that
        /// fails to load is only traced. The other data source fields are still copied, and the
        /// default label is used instead. printers must not be null.
        /// </summary>
        public MergePrintWizard(IDataSource dataSource,
                                Runtime.Label defaultLabel,
                                string defaultLabelLayoutName,
                                Printers printers)
        {
            // The workspace label is stored as given; the data source below gets a clone instead.
            _workspaceLabel = defaultLabel;
            _workspaceLabelLayoutName = defaultLabelLayoutName;

            // load label from label file & get other settings
            Runtime.Label wizardLabel = null;
            // Empty strings rather than nulls, so a wizard started without a source builds its
            // DataSource from empty values.
            var wizardLabelFileName = "";
            var wizardLabelLayoutName = "";
            var wizardDataSourceName = "";
            var wizardProviderName = "";
            var wizardConnectionString = "";
            var wizardTableName = "";
            IEnumerable<IDataMapping> wizardDataMappings = null;

            if (dataSource != null)
            {
                try
                {
                    // A label already held by the incoming source wins; the file is read only when
                    // that label is null. If loading throws, wizardLabelFileName stays empty and
                    // the fallback below takes over.
                    wizardLabel = dataSource.Label ?? Runtime.Label.Load(dataSource.LabelFileName);
                    wizardLabelFileName = dataSource.LabelFileName;
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("MergePrintWizard: unable to load data source label from '{0}': '{1}'",
                        dataSource.LabelFileName, ExceptionUtils.GetExceptionTraceInfo(ex));
                }

                // These fields are copied even when the label failed to load.
                wizardLabelLayoutName = dataSource.LabelLayoutName;
                wizardDataSourceName = dataSource.Name;
                wizardProviderName = dataSource.ProviderName;
                wizardConnectionString = dataSource.ConnectionString;
                wizardTableName = dataSource.TableName;
                wizardDataMappings = dataSource.DataMappings;
            }

            // set label layout name
            if (string.IsNullOrEmpty(wizardLabelLayoutName))
                wizardLabelLayoutName = defaultLabelLayoutName;

            // if there is no label in the data source (.dlsm file)
            // take the label from the "Printed Label" panel
            if (wizardLabel == null)
            {
                // The default label is cloned, and the clone is saved to a new file in
                // SettingsFolder so the data source has a label file of its own.
                if (defaultLabel != null)
                    wizardLabel = defaultLabel.Clone();

                if (wizardLabel != null)
                {
                    // This is empty only when both the source and the caller gave no layout name,
                    // because the layout name was already defaulted above. In that case the file
                    // name is generated from the label itself. Otherwise it is the layout name
                    // plus .label, made unique within SettingsFolder.
                    if (string.IsNullOrEmpty(wizardLabelLayoutName))
                    {
                        wizardLabelFileName = LabelTemplateUtils.GenerateUniqueLabelFileName(SettingsFolder, wizardLabel);
                    }
                    else
                    {
                        // possibly clear path characters (e.g. MF_1\0 -> MF_10)
                        wizardLabelFileName = Tools.ReplaceChars(wizardLabelLayoutName + ".label", Path.GetInvalidFileNameChars(), "");
                        wizardLabelFileName = Tools.GenerateUniqueFileName(SettingsFolder, wizardLabelFileName);
                    }
                    // The clone is written before the DataSource is built, so the file name the
                    // source records refers to a file on disk.
                    wizardLabel.Save(wizardLabelFileName);
                }
            }

            // CurrentPrinter is assigned separately, so the wizard starts with the caller's
            // selected printer.
            _printers = new Printers(printers);
            _printers.CurrentPrinter = printers.CurrentPrinter;

            if (wizardLabel != null)
            {
                // Checked only when there is a label; with neither a source label nor a default
                // label the wizard opens without one. The throw happens before any DataSource is
                // created.
                if (!_printers.IsLabelTypeSupported(wizardLabel.Info))
                    throw new CalrorexException("MergePrint Label is not supported by any installed printer. Use a different data source.", null);
                UpdateSelectedPrinter(wizardLabel);
            }

            // create a data source
            _dataSource = new DataSource(wizardLabelFileName,
                                         wizardLabelLayoutName,
                                         wizardLabel,
                                         wizardDataSourceName,
                                         wizardProviderName,
                                         wizardConnectionString,
                                         wizardTableName,
                                         wizardDataMappings);

            _oleDbSettings = DYMO_OleDbSettings.Default;

            // Without data tracking the session stays null; WizardFormClosed checks for that
            // before disposing it.
            if (DataTrackingSettings.Default.IsDataTrackingEnabled)
                _dataTrackingSession = new DataTrackingSession("MergePrint");

            // Page positions matter: WizardFormLoaded computes page indexes from this order, and
            // hiding the getting-started page shifts every later page down by one.
            var pages = new List<IWizardPage>();
            if (Properties.Settings.Default.IsMergePrintWizardGettingStartedPageDisplayed)
                pages.Add(new MergePrintGettingStartedPage(this));
            pages.Add(new MergePrintDataFilePage(this));
            pages.Add(new MergePrintMappingPage(this));
            pages.Add(new MergePrintPrintingPage(this));

            Pages = pages;
            
            // Entries loaded beyond the first 20 are dropped. Only entries whose data file still
            // exists are loaded.
            _mruDataSources = new MruList<DataSource>(20, LoadMruDataSources());
        }

        /// <summary>
        /// Keeps the current printer when it supports the label. Otherwise it switches to the best
        /// match, which ends up null if that match is not a CalrorexPrinter. Availability is refreshed
        /// only when the printer is replaced.
        /// </summary>
        internal void UpdateSelectedPrinter(Runtime.Label label)
        {
            // A null label leaves the printer selection unchanged.
            if (label == null)
                return;

            if (_printers.CurrentPrinter == null ||
                !_printers.CurrentPrinter.IsLabelTypeSupported(label.Info))
            {
                var fb = new PrinterSelection(
                    _printers.Cast<ICalrorexPrinter>(),
                    _printers.CurrentPrinter,
                    label.Info);

                _printers.CurrentPrinter = fb.GetBestMatchPrinter() as CalrorexPrinter;
                _printers.UpdateAvalibilityStatus(label);
            }
        }

        /// <summary>
        /// Reads each /DataSources/DataSource element in file order, which SaveMruDataSources
        /// writes most-recent first. An entry is kept only if the file named by its connection
        /// string and table still exists. A missing settings file gives an empty list.
        /// </summary>
        internal static IEnumerable<DataSource> LoadMruDataSources()
        {
            var result = new List<DataSource>();

            var fileName = Path.Combine(App.AppSettingsFolder, MruSourcesFileName);
            if (File.Exists(fileName))
            {
                var xmlDoc = new XmlDocument { PreserveWhitespace = true };
                Tools.LoadXmlFromFile(xmlDoc, fileName);
                foreach (XmlElement element in xmlDoc.SelectNodes("/DataSources/DataSource"))
                {
                    // load the dataSource
                    var ds = new DataSource(new XmlRetriever(element, null, null));
                    // if the file which data source points to exists add to the list
                    var dbFileName = OleDbUtils.GetFileNameFromConnectionString(
                        ds.ConnectionString, ds.TableName);
                    if (File.Exists(dbFileName))
                        result.Add(ds);
                }
            }

            return result;
        }

        /// <summary>
        /// A saved left or top of 0 is treated as unset, so the window keeps its default position
        /// on that axis. Width and height are always applied, with a minimum of 300 by 300.
        /// </summary>
        public override void WizardFormInitialized()
        {
            if (Properties.Settings.Default.MergePrintWizardLeft != 0)
                WizardForm.Window.Left = Properties.Settings.Default.MergePrintWizardLeft;
            if (Properties.Settings.Default.MergePrintWizardTop != 0)
                WizardForm.Window.Top = Properties.Settings.Default.MergePrintWizardTop;

            WizardForm.Window.MinWidth = 300;
            WizardForm.Window.MinHeight = 300;
            WizardForm.Window.Width = Properties.Settings.Default.MergePrintWizardWidth;
            WizardForm.Window.Height = Properties.Settings.Default.MergePrintWizardHeight;

            WizardForm.CancelButton.Content = Strings.Close;
        }

        /// <summary>
        /// Skips ahead only when the source has a label, a connection string and at least one
        /// mappable object. With the getting-started page shown, the pages are 0 getting started, 1
        /// data file, 2 mapping and 3 printing. A source without mappings opens on page 2 and one
        /// with mappings on page 3; without the getting-started page these become 1 and 2.
        /// </summary>
        public override void WizardFormLoaded()
        {
            try
            {
                if (DataSource != null &&
                    DataSource.Label != null &&
                    !string.IsNullOrEmpty(DataSource.ConnectionString) &&
                    HasAvailableObjects(DataSource.Label))
                {
                    var pageIndex = 3;
                    if (DataSource.DataMappings == null ||
                        DataSource.DataMappings.Count() == 0)
                        pageIndex = 2;

                    if (!Properties.Settings.Default.IsMergePrintWizardGettingStartedPageDisplayed)
                        pageIndex--;

                    // start wizard from printing page
                    ActivatePage(pageIndex);
                    UpdateButtons();
                }
                else
                    base.WizardFormLoaded();
            }
            catch (Exception)
            {
                // Any failure resets the wizard to the first page before the exception is passed
                // on to the caller.
                ActivatePage(0);
                UpdateButtons();
                throw;
            }
        }

        public override void WizardFormClosed()
        {
            base.WizardFormClosed();

            // The recent list is saved even when the checkbox is off, so removals made during the
            // session are written too.
            if (SaveDataSourceChecked)
                AddCurrentDataSourceIntoMruList();

            SaveMruDataSources();

            // Position and actual size go into the settings object here; nothing in this method
            // persists those settings.
            Properties.Settings.Default.MergePrintWizardLeft = WizardForm.Window.Left;
            Properties.Settings.Default.MergePrintWizardTop = WizardForm.Window.Top;
            Properties.Settings.Default.MergePrintWizardWidth = WizardForm.Window.ActualWidth;
            Properties.Settings.Default.MergePrintWizardHeight = WizardForm.Window.ActualHeight;

            if (_dataTrackingSession != null)
                _dataTrackingSession.Dispose();
        }

        /// <summary>
        /// A source is added only when it has a name and a non-null first mapping. An existing
        /// entry with the same name is removed first, so a different DataSource object with that
        /// name replaces the old one instead of appearing twice; Add then puts the source at the
        /// front.
        /// </summary>
        void AddCurrentDataSourceIntoMruList()
        {
            if (_dataSource == null || string.IsNullOrEmpty(_dataSource.Name))
                return;

            if (_dataSource.DataMappings == null || 
                _dataSource.DataMappings.FirstOrDefault() == null)
                return;

            // now when we have saved "dataSource" we can update "Recent MergePrint Sources" list
            var dsInList = FP.Find(_mruDataSources, ds => ds.Name == _dataSource.Name);
            if (dsInList.First != null)
                _mruDataSources.Remove(dsInList.First); // and remove if with such name exists
            _mruDataSources.Add(_dataSource);
        }

        void SaveMruDataSources()
        {
            SaveMruDataSources(_mruDataSources);
        }

        /// <summary>
        /// Writes a DataSources root element with one DataSource child per entry in enumeration
        /// order, matching the path LoadMruDataSources selects. The settings folder is created if
        /// missing and the file is saved as UTF-8.
        /// </summary>
        internal static void SaveMruDataSources(IEnumerable<DataSource> dataSources)
        {
            var xmlDoc = new XmlDocument();

            var root = xmlDoc.CreateElement("DataSources");
            xmlDoc.AppendChild(root);
            var composer = new XmlComposer("", root, null);
            foreach (var dataSource in dataSources)
            {
                var dataSourceElement = composer.Add("DataSource");
                dataSource.Save(new XmlComposer(dataSourceElement, composer));
            }

            Directory.CreateDirectory(App.AppSettingsFolder);
            var path = Path.Combine(App.AppSettingsFolder, MruSourcesFileName);
            Tools.SaveXmlDocument(xmlDoc, path, Encoding.UTF8);
        }

        #endregion Constructors

        #region Toolbar buttons handlers

        /// <summary>
        /// Shows the help topic for the current page; any index not listed shows nothing.
        /// </summary>
        public override void Help()
        {
            switch (CurrentPageIndex)
            {
                case MergePrintWizardPageIndex.GettingStartedPageIndex:
                    CalrorexHelp.Show(CalrorexHelpTopicId.MergePrintGettingStarted);
                    break;

                case MergePrintWizardPageIndex.DataFilePageIndex:
                    CalrorexHelp.Show(CalrorexHelpTopicId.MergePrintConnectToData);
                    break;

                case MergePrintWizardPageIndex.MappingPageIndex:
                    CalrorexHelp.Show(CalrorexHelpTopicId.MergePrintMaping);
                    break;

                case MergePrintWizardPageIndex.PrintingPageIndex:
                    CalrorexHelp.Show(CalrorexHelpTopicId.MergePrintPrinting);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Private utility functions

        /// <summary>
        /// Passing a null data source makes the constructor build the working source from the given
        /// label alone.
        /// </summary>
        internal static void ShowForNewDataSource(
            Window owner,
            string title,
            Runtime.Label label,
            string labelLayoutName,
            Printers printers,
            LabelTypes labelTypes,
            SavedLabels savedLabels,
            RecentTemplates recentTemplates,
            LabelTemplateManager labelTemplates)
        {
            ShowForDataSource(owner, title, null, label, labelLayoutName,
                printers, labelTypes, savedLabels, recentTemplates, labelTemplates);
        }

        internal static void ShowForExistedDataSource(
            Window owner,
            string title,
            IDataSource dataSource,
            Runtime.Label label,
            string labelLayoutName,
            Printers printers,
            LabelTypes labelTypes,
            SavedLabels savedLabels,
            RecentTemplates recentTemplates,
            LabelTemplateManager labelTemplates)
        {
            ShowForDataSource(owner, title, dataSource, label, labelLayoutName,
                printers, labelTypes, savedLabels, recentTemplates, labelTemplates);
        }

        /// <summary>
        /// The constructor can throw CalrorexException before any window appears. The four
        /// template-related properties are set through the initializer, after construction and
        /// before the modal loop.
        /// </summary>
        static void ShowForDataSource(
            Window owner,
            string title,
            IDataSource dataSource,
            Runtime.Label label,
            string labelLayoutName,
            Printers printers,
            LabelTypes labelTypes,
            SavedLabels savedLabels,
            RecentTemplates recentTemplates,
            LabelTemplateManager labelTemplates)
        {
            var wizard = new MergePrintWizard(dataSource, label, labelLayoutName, printers)
                {
                    LabelTypes = labelTypes,
                    SavedLabels = savedLabels,
                    RecentTemplates = recentTemplates,
                    LabelTemplateManager = labelTemplates
                };
            wizard.ShowModal(owner, title);
        }

        #endregion
    }
}
