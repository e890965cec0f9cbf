/*
 * Declares the window's routed commands, holds the printer, label-type, template and MRU
 * catalogues, and runs the window's life cycle. Initialized builds the catalogues and loads the
 * saved and printed MRU lists. SourceInitialized restores the bounds and hooks WndProc, and Loaded
 * runs first-run, the editor, the address book, the current label, registration and background
 * start-up in that order. Closing can be cancelled when the label save is declined; otherwise it
 * stores window state, zoom and the last label, and Closed writes the MRU lists and settings.
 * WndProc takes command lines from a second instance and opens the label or printer on the
 * dispatcher.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using DYMO.CALROREX.Firstrun;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Registration;
using DYMO.CALROREX.Runtime;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The main window's commands, catalogues and life cycle: start-up chain on Loaded, labels
    /// handed over by a second instance (WM_USER + 100), last used label and settings on close.
    /// </summary>
    public partial class MainWindow
    {
        #region Commands
        /// <summary>
        /// Each command's display text comes from the Strings resources, and MainWindow is its
        /// owner type.
        /// </summary>
        public static readonly RoutedUICommand NewLabelCommand = new RoutedUICommand(Strings.Command_NewLabel_Text, "NewLabel", typeof(MainWindow));
        public static readonly RoutedUICommand SaveAsTemplateCommand = new RoutedUICommand(Strings.Command_SaveAsLayout_Text, "SaveAsTemplate", typeof(MainWindow));
        public static readonly RoutedUICommand HelpIndexCommand = new RoutedUICommand(Strings.Command_Help_Text, "HelpIndex", typeof(MainWindow));
        public static readonly RoutedUICommand DymoOnlineCommand = new RoutedUICommand(Strings.Command_DymoOnline_Text, "DymoOnline", typeof(MainWindow));
        public static readonly RoutedUICommand SaveIntoAddressBookCommand = new RoutedUICommand(Strings.Command_SaveToAddressBook_Text, "SaveIntoAddressBook", typeof(MainWindow));
        public static readonly RoutedUICommand InsertDefaultReturnAddressCommand = new RoutedUICommand(Strings.Command_InsertDefaultReturnAddress_Text, "InsertDefaultReturnAddress", typeof(MainWindow));
        public static readonly RoutedUICommand AddressSearchClearCommand = new RoutedUICommand(Strings.Command_AddressBookClearSearch_Text, "AddressSearchClear", typeof(MainWindow));
        public static readonly RoutedUICommand FixAddressObjectCommand = new RoutedUICommand(Strings.Command_FixAddressObject_Text, "FixAddressObject", typeof(MainWindow));
        public static readonly RoutedUICommand SmartPasteFromClipboardCommand = new RoutedUICommand(Strings.Command_SmartPasteFromClipboard_Text, "SmartPasteFromClipboard", typeof(MainWindow));
        public static readonly RoutedUICommand SmartPasteFromFileCommand = new RoutedUICommand(Strings.Command_SmartPasteFromFile_Text, "SmartPasteFromFile", typeof(MainWindow));
        public static readonly RoutedUICommand PasteAndPrintCommand = new RoutedUICommand(Strings.Command_PasteAndPrint_Text, "PasteAndPrint", typeof(MainWindow));
        public static readonly RoutedUICommand ScreenGrabCommand = new RoutedUICommand(Strings.Command_ScreenGrab_Text, "ScreenGrab", typeof(MainWindow));
        public static readonly RoutedUICommand ObjectPropertiesCommand = new RoutedUICommand(Strings.Command_ObjectProperties_Text, "ObjectProperties", typeof(MainWindow));
        public static readonly RoutedUICommand InplaceEditCommand = new RoutedUICommand(Strings.Command_InplaceEdit_Text, "InplaceEdit", typeof(MainWindow));
        public static readonly RoutedUICommand AlignObjectsCommand = new RoutedUICommand(Strings.Command_AlignObjects_Text, "AlignObjects", typeof(MainWindow));
        public static readonly RoutedUICommand ResizeObjectsCommand = new RoutedUICommand(Strings.Command_ResizeObjects_Text, "ResizeObjects", typeof(MainWindow));
        public static readonly RoutedUICommand RotateObjectCommand = new RoutedUICommand(Strings.Command_RotateObject_Text, "RotateObject", typeof(MainWindow));
        #endregion

        #region Catalogues and label state
        private Printers _printers;
        private LabelTypes _labelTypes;
        private LabelTemplateManager _labelTemplateManager;
        private SavedLabels _savedLabels;
        private PrintedLabels _printedLabels;
        /// <summary>
        /// Starts with three null arguments.
        /// </summary>
        private LabelFileState _labelFileState = new LabelFileState(null, null, null);
        private string _lastUsedLabelFilesFolder;
        private string _lastUsedLabelLayoutFilesFolder;

        public event PropertyChangedEventHandler PropertyChanged;

        public Printers Printers { get { return _printers; } }
        public LabelTypes LabelTypes { get { return _labelTypes; } }
        #endregion

        #region Life cycle
        private void mainWindow_Initialized(object sender, EventArgs e)
        {
            // Logging is set up before any catalogue is built or loaded.
            App.SetupLogging();
            _printers = new Printers();
            // LabelTypes is built from the printers, so _printers must exist first; the current
            // label gets both.
            _labelTypes = new LabelTypes(_printers);
            CurrentLabel.Printers = _printers;
            CurrentLabel.LabelTypes = _labelTypes;
            _labelTemplateManager = new LabelTemplateManager();
            _labelTemplateManager.Load();
            _savedLabels = new SavedLabels();
            // A missing MRU file skips the load. The list is then filtered against the printers by
            // RemoveBrokenAndUnsupported either way.
            if (File.Exists(App.SavedLabelsMruFileName))
                _savedLabels.Load(App.SavedLabelsMruFileName);
            _savedLabels.RemoveBrokenAndUnsupported(_printers);
            SavedLabelsListBox.ItemsSource = _savedLabels;
            _printedLabels = new PrintedLabels(App.PrintedLabelsMruFolder);
            if (File.Exists(App.PrintedLabelsMruFileName))
                _printedLabels.Load(App.PrintedLabelsMruFileName);
            _printedLabels.RemoveBrokenAndUnsupported(_printers);
            PrintedLabelsListBox.ItemsSource = _printedLabels;
        }

        private void mainWindow_SourceInitialized(object sender, EventArgs e)
        {
            Settings s = Settings.Default;
            // Bounds are restored only for a positive stored size. Maximized is applied
            // afterwards, so the restored bounds stay as the normal size.
            if (s.MainWindowWidth > 0 && s.MainWindowHeight > 0)
            {
                Left = s.MainWindowLeft; Top = s.MainWindowTop;
                Width = s.MainWindowWidth; Height = s.MainWindowHeight;
            }
            if (s.MainWindowState == WindowState.Maximized)
                WindowState = WindowState.Maximized;

            // The window handle exists by SourceInitialized, so the message hook can be added
            // here.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        private void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // An initialize-only run ends once the catalogues and MRU lists are set up.
            if (App.CommandLineParams.IsInitializingOnly)
            {
                Close();
                return;
            }
            // Both rulers take the measurement unit from the settings before the zoom is restored.
            horizontalRuler.MeasureUnits = verticalRuler.MeasureUnits = Settings.Default.MeasurementUnits;
            if (!Settings.Default.ShowRulers)
                HideRulers();
            RestoreZoom();

            // First-run runs before the editor, the address book and the current label are set up,
            // and registration comes after them.
            new CALROREXFirstrun().Run(this);
            InitObjectEditor();
            InitAddressBook();
            InitCurrentLabel();
            new ProductRegistration().Run(this);
            App.BackgroundInitialization();
        }

        private void mainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // In fit mode the zoom follows the window size. The size is stored only in Normal
            // state, so a maximized size never becomes the restore size.
            if (ZoomToFitButton.IsChecked == true)
                ZoomToFit();
            if (WindowState == WindowState.Normal)
            {
                Settings.Default.MainWindowWidth = ActualWidth;
                Settings.Default.MainWindowHeight = ActualHeight;
            }
        }

        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            // An initialize-only run closes without prompting or storing window state.
            if (App.CommandLineParams.IsInitializingOnly)
                return;
            // A false result from SaveLabelIfNeeded cancels closing before anything is stored.
            if (!SaveLabelIfNeeded(true))
            {
                e.Cancel = true;
                return;
            }
            Settings s = Settings.Default;
            s.MainWindowState = WindowState;
            // In fit mode the stored 0 is kept.
            if (ZoomToFitButton.IsChecked != true)
                s.DesignZoom = DesignZoomSlider.Value;
            if (WindowState == WindowState.Normal)
            {
                // The position is stored only in Normal state, for the same reason as the size.
                s.MainWindowLeft = Left;
                s.MainWindowTop = Top;
            }
            SaveLastUsedLabel();
            FiniObjectEditor();
        }

        private void mainWindow_Closed(object sender, EventArgs e)
        {
            SaveSavedLabelsMruList();
            // Closed runs after a Closing that was not cancelled, and it also runs in an
            // initialize-only run, so the MRU lists and settings are written then too.
            _printedLabels.Save(App.PrintedLabelsMruFileName);
            Settings.Default.Save();
        }

        private void SaveSavedLabelsMruList()
        {
            _savedLabels.Save(App.SavedLabelsMruFileName);
        }

        /// <summary>Delete removes the selected saved label from the list, Enter opens it.</summary>
        private void SavedLabelsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the double-click handler with null event arguments.
            if (e.Key == Key.Delete)
                DeleteSelectedSavedLabel();
            else if (e.Key == Key.Enter)
                SavedLabelsListBox_MouseDoubleClick(sender, null);
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>Runs the action on a pool thread (start-up label search).</summary>
        private static void Async(Action action)
        {
            // QueueUserWorkItem returns at once, and the action runs later on a pool thread.
            System.Threading.ThreadPool.QueueUserWorkItem(_ => action());
        }

        private void InvokeDispatcher(Action action)
        {
            // Dispatcher.Invoke is synchronous: the caller waits until the action has run on the
            // UI thread.
            Dispatcher.Invoke(action);
        }

        private void OnException(Exception ex)
        {
            // The error is traced before the form is shown.
            Trace.TraceError("MainWindow: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            ExceptionErrorForm.Show(this, Title, ex);
        }

        #region Second instance
        /// <summary>
        /// A second start of the program sends its command line here (App.WriteSharedMemoryData):
        /// the text is read while the sender waits, then the label file is opened and the pnp
        /// printer selected as at start-up.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Other messages return zero with handled left false, so normal processing continues.
            if (msg != App.WM_USER + 100)
                return IntPtr.Zero;
            handled = true;
            // wParam is passed to ReadSharedMemoryData inside the hook. The rest runs later
            // through BeginInvoke, so the hook returns without opening files.
            CommandLineParams args = new CommandLineParams(App.ReadSharedMemoryData(wParam.ToInt32()));
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // FileToOpen wins over PnpLabelFile. A null result from LoadLabel skips opening.
                string fileName = !string.IsNullOrEmpty(args.FileToOpen) ? args.FileToOpen : args.PnpLabelFile;
                if (!string.IsNullOrEmpty(fileName))
                {
                    Label label = LoadLabel(fileName);
                    if (label != null)
                        OpenLabelFromFileUI(label, fileName);
                }
                if (!string.IsNullOrEmpty(args.PnpPrinter))
                {
                    // The first printer with exactly that name becomes current; no match only
                    // writes a trace error.
                    CalrorexPrinter printer = Printers.FirstOrDefault(p => p.Name == args.PnpPrinter);
                    if (printer != null)
                        Printers.CurrentPrinter = printer;
                    else
                        Trace.TraceError("WndProc: unable to select printer passed from pnp: {0}", args.PnpPrinter);
                }
            }));
            return IntPtr.Zero;
        }
        #endregion
    }
}
