/*
 * Implements the older label SDK interfaces on top of the newer label runtime. One current
 * printer, one current label and a most-recently-used list of label files are shared by most
 * public calls. Construction must come first: it loads the printer list, the MRU list and the
 * settings from the newest user.config file and the SDK registry key, then chooses the current
 * printer and preloads a start-up label. Open, Save and SaveAs move file names through the MRU
 * list and mirror it to the registry, while the print, smart-paste and field-editing calls work on
 * whatever label is current. Printing either goes straight to the printer or, between
 * StartPrintJob and EndPrintJob, is queued in a print job; either way the inserted label per
 * printer roll is then written to the shared printer settings file. Most public methods trace
 * errors and return false, empty or null instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using DYMO.CALROREX.Runtime;
using DYMO.Common;
using DYMO.CALROREX.Legacy;
using Utils = DYMO.CALROREX.Runtime.Utils;
using PrinterSettings = DYMO.CALROREX.Runtime.PrinterSettings;
using FP = DYMO.Common.FP;
using DYMO.CALROREX.Firstrun;
using DYMO.SmartPaste;
using DYMO.CALROREX.Properties;

using PrintQuality = DYMO.Common.PrintQuality;
using RollSelection = DYMO.Common.RollSelection;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// The CALROREX 7 Add-in for DesignCenter basically supports one printer and reads/writes a bunch 
    /// of settings from the CALROREX 7.x DB. So we are going to "emulate" the original Add-in but 
    /// instead of persisting to the CALROREX 7.x database, settings are read from the new user.config 
    /// file and the SDK registry key.
    /// </summary>
    internal class HighLevelSDKImpl : ISDKDymoAddin, ISDKDymoLabels
    {
        /// <summary>
        /// Holds the values ReadSettings gathers. Each field starts from Settings.Default or from
        /// an empty string, so any setting missing from user.config or the registry keeps that
        /// start value. FlowDirection has no initializer, so it starts at its enum type's default
        /// value rather than at Settings.Default.FlowDirection.
        /// </summary>
        private class CALROREX8AppSettings
        {
            public string LabelFilesFolder = Settings.Default.LabelFilesFolder;
            public LabelWriterPrintQuality PrintQuality = Settings.Default.LabelWriterPrintQuality;
            public bool IsAlwaysStartWithFile = Settings.Default.LabelFileSettings.IsAlwaysStartWithFile;
            public string AlwaysStartWithFileName = Settings.Default.LabelFileSettings.AlwaysStartWithFileName;
            /// <summary>
            /// These two are filled only from the SDK registry key, at the end of ReadSettings,
            /// never from the XML file.
            /// </summary>
            public string LastSavedFileName = "";
            public string CurrentPrinterName = "";
            public FlowDirection FlowDirection;
        }

        /// <summary>
        /// Key under HKEY_CURRENT_USER holding the 'Current Printer' and 'Last Saved Label' values.
        /// The MRU list lives in its Recent Files subkey, stored as values named 0, 1, 2 and so on.
        /// </summary>
        private const string ctSDKRegKey = @"SOFTWARE\DYMO\CALROREX 8 SDK\Backward Compatibility Library";
        private const string ctMRURegKey = ctSDKRegKey + @"\Recent Files";
        /// <summary>
        /// Cap on _mruLabels: InitMRU stops reading at this many entries, AppendToMRU overwrites
        /// the last slot once the list is full, and MoveToTopOfMRU trims the tail back to this
        /// length.
        /// </summary>
        private const int ctMaxMRUCount = 10;

        /// <summary>
        /// Field initializers run before the constructor body, which then overwrites these values
        /// with what ReadSettings returns.
        /// </summary>
        internal string _labelFilesFolder = Settings.Default.LabelFilesFolder;
        internal LabelWriterPrintQuality _printQuality = Settings.Default.LabelWriterPrintQuality;
        internal bool _isAlwaysStartWithFile = Settings.Default.LabelFileSettings.IsAlwaysStartWithFile;
        internal string _alwaysStartWithFileName = Settings.Default.LabelFileSettings.AlwaysStartWithFileName;
        internal string _lastSavedFileName = "";
        /// <summary>
        /// Empty when the current label came from OpenURL or OpenStream or failed to load; Save
        /// returns false while it is empty.
        /// </summary>
        internal string _currentLabelFileName = "";
        /// <summary>
        /// Printer entries as rebuilt by UpdatePrinterSettings. One printer name can have more than
        /// one entry, one per roll, so lookups that care about rolls match on Name and Roll
        /// together.
        /// </summary>
        internal Printers _calrorexPrinters;
        internal string _globalPrinterName;
        internal CalrorexPrinter _currentPrinter;
        /// <summary>
        /// Wrapper around the current label. After a failed load it can hold a null Label, which is
        /// why most methods test _currentLabel.Label before using it.
        /// </summary>
        internal CALROREX7Label _currentLabel;
        internal FlowDirection _flowDirection = Settings.Default.FlowDirection;

        /// <summary>
        /// Created once in InitPrinterSettings with UpdatePrinterSettings as its callback on the
        /// shared printer settings file. WritePrintersSettings stops and restarts it around its own
        /// save.
        /// </summary>
        private FileWatcher _sharedPrinterSettingsWatcher = null;
        /// <summary>
        /// Created lazily by Open, from the label files folder, the first time a name can't be
        /// resolved to a file on disk.
        /// </summary>
        private CALROREX7FileMapping _calrorex7FileMapping;

        /// <summary>
        /// Full paths of recent label files. Every change is mirrored to the registry by
        /// WriteMRULabelsRegValue.
        /// </summary>
        private List<string> _mruLabels = new List<string>();
        /// <summary>
        /// Non-null only between StartPrintJob and EndPrintJob; while it is set, PrintLabel queues
        /// labels instead of printing them.
        /// </summary>
        private DYMO.CALROREX.Runtime.PrintJob _printJob;
        private DYMO.SmartPaste.SmartPaste _smartPaste;
        /// <summary>
        /// OpenURL gives _bypassProxy precedence over _webProxy, and with neither set the WebClient
        /// keeps its default proxy. SetImageURL passes both to ImageObject.LoadImageFromUri.
        /// </summary>
        private WebProxy _webProxy;
        private bool _bypassProxy = false;

        // The :Design: DLL's label writer "print quality" setting is really inaccurate now that it's no
        // longer linked with the driver and there's more printer specific configuration options to enable
        // or disable.  We are going to recreate, in a more sane way, what the old Design DLL was doing
        // with the Graphic & Barcode mode for integrating applications.
        private bool _useDriverPrintQualitySetting = false;

        /// <summary>
        /// Roll of the most recent label queued in a print job. EndPrintJob uses it to record the
        /// inserted label and then resets it to Auto.
        /// </summary>
        private RollSelection _lastRoll = RollSelection.Auto;

        #region CTor
        /// <summary>
        /// Builds the starting state in a fixed order. Any exception is traced and rethrown, so a
        /// failed construction yields no instance.
        /// </summary>
        internal HighLevelSDKImpl()
        {
            try
            {
                // CALROREXPrinterDLL clients have expectations
                // that we need to live with...
                InitPrinterSettings();
                // Order matters here. InitPrinterSettings fills _calrorexPrinters, which the printer
                // loop below walks. InitMRU fills _mruLabels, which the last-saved fallback reads
                // as _mruLabels[0].
                InitMRU();

                // An empty file name from GetCALROREXAppDataFileName skips the config file, leaving the
                // Settings.Default values and the registry values.
                CALROREX8AppSettings calrorex8AppSettings = ReadSettings(GetCALROREXAppDataFileName());
                // An empty folder from the settings falls back to a Labels subfolder path under
                // the user's Personal (documents) folder.
                _labelFilesFolder = calrorex8AppSettings.LabelFilesFolder;
                if (string.IsNullOrEmpty(_labelFilesFolder))
                    _labelFilesFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"DYMO Label\Labels");
                _printQuality = calrorex8AppSettings.PrintQuality;
                _isAlwaysStartWithFile = calrorex8AppSettings.IsAlwaysStartWithFile;
                _alwaysStartWithFileName = calrorex8AppSettings.AlwaysStartWithFileName;
                _lastSavedFileName = calrorex8AppSettings.LastSavedFileName;
                _currentLabelFileName = calrorex8AppSettings.CurrentPrinterName;
                _flowDirection = calrorex8AppSettings.FlowDirection;
                // When the registry has no last saved label, the first MRU entry stands in for it.
                // With an empty MRU list it stays empty.
                if (string.IsNullOrEmpty(_lastSavedFileName) && _mruLabels.Count > 0)
                    _lastSavedFileName = _mruLabels[0];

                // In the event that the CALROREX 7 SDKApp 'Current Printer' setting is either
                // blank or not recognized but there are local printers that are, by default
                // select the first label writer printer found (if no local printers then select
                // first printer found) and if the current label printer can't be found, 
                // the first printer found also used in the default case...
                CalrorexPrinter firstCalrorexPrinter = null;
                // Walks the entries in list order and remembers the first entry of any type. The
                // loop stops at the first LabelWriterPrinter whose name matches the saved name
                // case-insensitively, or at the very first LabelWriterPrinter when no name was
                // saved.
                foreach (CalrorexPrinter calrorexPrinter in _calrorexPrinters)
                {
                    if (firstCalrorexPrinter == null)
                        firstCalrorexPrinter = calrorexPrinter;

                    // The PrinterSettings type says we are a "local" "Label Writer" printer...
                    if (calrorexPrinter.Printer is LabelWriterPrinter)
                    {
                        if (string.IsNullOrEmpty(calrorex8AppSettings.CurrentPrinterName) ||
                            calrorexPrinter.Name.ToLower() == calrorex8AppSettings.CurrentPrinterName.ToLower())
                        {
                            _currentPrinter = calrorexPrinter;
                            break;
                        }
                    }
                }

                // Default case is to use the first found printer
                if (_currentPrinter == null)
                {
                    // Reached when no LabelWriterPrinter matched. The first entry is then used
                    // even if it is not a LabelWriterPrinter, and its name is saved as 'Current
                    // Printer' so the next construction finds it. With no printers at all,
                    // _currentPrinter stays null.
                    _currentPrinter = firstCalrorexPrinter;
                    if (_currentPrinter != null)
                        WriteCurrentPrinterRegValue(_currentPrinter.Printer.Name);
                }

                // Here we will prepare for the next load label action -
                // SDK clients should assume an application startup loaded 
                // label will appear.
                if (_isAlwaysStartWithFile)
                    _currentLabelFileName = _alwaysStartWithFileName;
                else
                    _currentLabelFileName = _lastSavedFileName;

                // CALROREXPrinterDLL clients have expectations that we need to live with...
                if (!string.IsNullOrEmpty(_currentLabelFileName))
                {
                    // Only die-cut labels are accepted. A file that fails to load, or loads as
                    // another label kind, clears the file name so the MRU fallback below can run.
                    DieCutLabel label = LoadLabel(_currentLabelFileName) as DieCutLabel;
                    if (label != null)
                        _currentLabel = new CALROREX7Label(label);
                    else
                        _currentLabelFileName = "";
                }

                if (_currentLabel == null && _mruLabels.Count > 0)
                {
                    // Seems like our app settings setup didn't quite work out for us,
                    // so let's go with the first item in the MRU...
                    string labelFileName = _mruLabels[0];
                    // The cast can yield null. In that case _currentLabel is set but its Label is
                    // null, and later methods treat that as having no label.
                    _currentLabel = new CALROREX7Label(LoadLabel(labelFileName) as DieCutLabel);
                    _currentLabelFileName = labelFileName;
                }

                // Need this here so that the 1st mru is always valid
                if (!string.IsNullOrEmpty(_currentLabelFileName) && _currentLabel != null)
                    AppendToMRU(_currentLabelFileName, _currentLabelFileName);
            }
            catch (Exception err)
            {
                // Unlike the public methods, construction does not swallow failures: the full
                // exception info is traced and the exception propagates.
                Trace.TraceError("HighLevelSDKImpl() failed: {0}", ExceptionUtils.GetExceptionTraceInfo(err));
                throw;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds _calrorexPrinters from a new Printers instance, then applies the saved
        /// per-printer data. For each PrinterPersistInfo, the entry with the same printer name and
        /// roll gets its InsertedLabelInfoId and has IsCurrent cleared; saved infos with no
        /// matching entry are skipped. This method is also the FileWatcher callback, so the list
        /// object is replaced whenever the watcher calls it.
        /// </summary>
        private void UpdatePrinterSettings()
        {
            _calrorexPrinters = new Printers();

            foreach (PrinterPersistInfo printerInfo in new PrinterSettings().Infos)
            {
                // Copied into a local so the lambda below captures this iteration's value.
                PrinterPersistInfo info = printerInfo;
                CalrorexPrinter calrorexPrinter = FP.Find(_calrorexPrinters,
                    p => p.Name == info.PrinterName && p.Roll == info.Roll
                    ).First;

                if (calrorexPrinter != null)
                {
                    calrorexPrinter.InsertedLabelInfoId = printerInfo.InsertedLabelInfoId;
                    calrorexPrinter.IsCurrent = false;
                }
            }
        }

        /// <summary>
        /// Loads the printer list now and keeps a watcher on the shared settings file. The first
        /// call creates the watcher; later calls restart the existing one.
        /// </summary>
        private void InitPrinterSettings()
        {
            UpdatePrinterSettings();

            if (_sharedPrinterSettingsWatcher == null)
                _sharedPrinterSettingsWatcher = new FileWatcher(PrinterSettings.SettingsFileName, UpdatePrinterSettings);
            else
                _sharedPrinterSettingsWatcher.Start();
        }

        /// <summary>
        /// The MRU reg key will contain values that, reading the CALROREX 7 Add-in 
        /// source says all of these values should be of the sdFile form (full path 
        /// to within quotes string)
        /// </summary>
        private void InitMRU()
        {
            // Clearing first means a second call rebuilds the list instead of appending to it.
            _mruLabels.Clear();

            // Create the SDK subkey, if not already present.
            // Creating the full path under HKEY_CURRENT_USER
            // also creates any intermediate keys that don't
            // exist and opens the right (sdk) key...
            try
            {
                using (RegistryKey recentFilesKey = Registry.CurrentUser.CreateSubKey(ctMRURegKey))
                {
                    // Each value is resolved by FindLabelFileName to an existing .label, .lwl or
                    // .lwt file. Values that resolve to nothing are dropped, and reading stops
                    // after ctMaxMRUCount hits. Entries keep the order in which GetValueNames
                    // returns them.
                    string[] entries = recentFilesKey.GetValueNames();

                    foreach (string entry in entries)
                    {
                        // A non-string registry value gives null here. FindLabelFileName then
                        // throws at Trim, the catch below traces the error, and the remaining
                        // values are not read.
                        string path = FindLabelFileName(recentFilesKey.GetValue(entry) as string);
                        if (!string.IsNullOrEmpty(path))
                        {
                            _mruLabels.Add(path);
                            if (_mruLabels.Count >= ctMaxMRUCount)
                                break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("InitMRU(): Error creating subkey - {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
            }

            // If nothing found from the custom MRU (SDK) key then init from the CALROREX key
            // and see if we can load from an old .template file or something...
            if (_mruLabels.Count == 0)
            {
                // Runs only when the SDK key yields no usable files. It calls the main
                // application's setup code, then seeds the list from the recent-templates file if
                // that file exists.
                Settings.Default.SelectLanguage();

                // Since you cannot instantiate the SDK directly, this code 
                // should be, really, never hit, but here for completeness...
                Calrorex8UpgradeManager.Upgrade();

                // Init the MRU list from the CALROREX main keys if no existing MRU 
                // files list. CALROREX client should be starting up to init the 
                // CALROREX registry hive otherwise, if something doesn't work right,
                // at least we tried...
                CALROREXFirstrun.InitMRUFiles(false);

                RecentTemplates mruTemplates = new RecentTemplates();
                string recentTemplatesXmlPath = App.RecentTemplatesXmlPath;

                if (File.Exists(recentTemplatesXmlPath))
                    mruTemplates.Load(recentTemplatesXmlPath);

                // Keeps only non-built-in die-cut templates whose file exists, up to
                // ctMaxMRUCount, in the order the recent-templates list gives them.
                foreach (TemplateInfo templateInfo in mruTemplates)
                {
                    if (!templateInfo.IsBuiltIn &&
                        templateInfo.LabelTemplate is DieCutLabel &&
                        File.Exists(templateInfo.FileName))
                    {
                        _mruLabels.Add(templateInfo.FileName);
                        if (_mruLabels.Count >= ctMaxMRUCount)
                            break;
                    }
                }

                // Persists the seeded list to the SDK key. As long as at least one file was found,
                // the next construction reads it there and skips this fallback.
                WriteMRULabelsRegValue();
            }
        }

        /// <summary>
        /// Looks for CALROREX8 "app data" file name
        /// </summary>
        /// <returns></returns>
        private string GetCALROREXAppDataFileName()
        {
            string fileName = "";

            // Look through the CALROREX application data folders under the local application
            // data path and pick the user.config of the highest version folder, or the
            // newest one if several folders share that version.
            
            string sanfordDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sanford,_L.P");

            // With no such vendor folder the result stays empty, and ReadSettings then skips the
            // XML and uses the defaults plus the registry values.
            if (Directory.Exists(sanfordDir))
            {
                string userName = "";
                DateTime maxDate = DateTime.MinValue;

                // Directory.GetDirectories returns full paths, so Path.Combine below returns
                // exeDirName itself.
                foreach (string exeDirName in Directory.GetDirectories(sanfordDir, "CALROREX.exe_Url*"))
                {
                    foreach (string versionDirName in Directory.GetDirectories(Path.Combine(sanfordDir, exeDirName)))
                    {
                        string localUserName = Path.GetFileName(versionDirName);

                        // Folder names are compared as ordinal strings, not as parsed versions.
                        // userName carries over across every CALROREX.exe_Url* folder, so the winner is
                        // the greatest name over all of them. An equal name falls through to the
                        // last-write-time test below.
                        if (string.CompareOrdinal(localUserName, userName) >= 0)
                        {
                            string userConfigFileName = Path.Combine(versionDirName, "user.config");
                            DateTime fileDate = File.GetLastWriteTime(userConfigFileName);

                            if (string.CompareOrdinal(localUserName, userName) > 0)
                            {
                                maxDate = fileDate;
                                fileName = userConfigFileName;
                            }
                            else if (fileDate > maxDate)
                            {
                                maxDate = fileDate;
                                fileName = userConfigFileName;
                            }

                            userName = localUserName;
                        }
                    }
                }
            }        
            
            return fileName;
        }

        /// <summary>
        /// Merges three sources into one CALROREX8AppSettings: Settings.Default values as the base,
        /// recognized entries from the user.config XML on top, then 'Current Printer' and 'Last
        /// Saved Label' from the SDK registry key. XML loading errors are not caught here and reach
        /// the constructor. Registry errors are traced and leave those two values empty.
        /// </summary>
        private CALROREX8AppSettings ReadSettings(string appDataPath)
        {
            // Iniitalize from CALROREX 8 properties in case app config settings are bogus...
            CALROREX8AppSettings calrorex8AppSettings = new CALROREX8AppSettings();

            // If no file name then skip reading the file...
            if (!string.IsNullOrEmpty(appDataPath))
            {
                XPathDocument doc = new XPathDocument(appDataPath);
                XPathNavigator nav = doc.CreateNavigator();

                // Use the Select, etc methods if we need more functionality 
                // than just what's here but for now this will do...
                if (nav != null)
                {
                    // Each setting element is matched on its name attribute. Unknown names are
                    // ignored, and empty values leave the base value in place.
                    XPathNodeIterator nodeIter = nav.Select("configuration/userSettings/DYMO.CALROREX.Properties.Settings/setting");

                    while (nodeIter.MoveNext())
                    {
                        if (nodeIter.Current.GetAttribute("name", "") == "LabelFilesFolder")
                        {
                            string labelFilesFolder = nodeIter.Current.Value;
                            if (!string.IsNullOrEmpty(labelFilesFolder))
                                calrorex8AppSettings.LabelFilesFolder = labelFilesFolder;
                        }
                        else if (nodeIter.Current.GetAttribute("name", "") == "LabelWriterPrintQuality")
                        {
                            string printQualityUI = nodeIter.Current.Value;

                            if (!string.IsNullOrEmpty(printQualityUI))
                            {
                                // Only the exact strings Auto, Text and BarcodeAndGraphics are
                                // recognized; any other value keeps the Settings.Default quality.
                                if (printQualityUI == "Auto")
                                    calrorex8AppSettings.PrintQuality = LabelWriterPrintQuality.Auto;
                                else if (printQualityUI == "Text")
                                    calrorex8AppSettings.PrintQuality = LabelWriterPrintQuality.Text;
                                else if (printQualityUI == "BarcodeAndGraphics")
                                    calrorex8AppSettings.PrintQuality = LabelWriterPrintQuality.BarcodeAndGraphics;
                            }
                        }
                        else if (nodeIter.Current.GetAttribute("name", "") == "LabelFileSettings")
                        {
                            // Using XML in the way that follows below allows us to use the readonly type
                            // instead of the more difficult to use and ugly mutable type which will only
                            // exist if the CALROREX 8 application is run at least once and we use it here instead
                            // of simply grabbing the string xml value from the node settings only to re-parse
                            // with XmlSerializer or something other XML reading tool...

                            XPathNodeIterator childIter = nodeIter.Current.SelectDescendants(XPathNodeType.Element, false);

                            // Searches every descendant element of the LabelFileSettings node, so
                            // the two fields are found at any depth. The true/false test ignores
                            // case, and any other text leaves the flag unchanged.
                            while (childIter.MoveNext())
                            {
                                if (childIter.Current.Name == "IsAlwaysStartWithFile")
                                {
                                    string isAlwaysStartWithFile = childIter.Current.Value;

                                    if (!string.IsNullOrEmpty(isAlwaysStartWithFile))
                                    {
                                        if (isAlwaysStartWithFile.ToLower() == "true")
                                            calrorex8AppSettings.IsAlwaysStartWithFile = true;
                                        else if (isAlwaysStartWithFile.ToLower() == "false")
                                            calrorex8AppSettings.IsAlwaysStartWithFile = false;
                                    }
                                }
                                else if (childIter.Current.Name == "AlwaysStartWithFileName")
                                {
                                    string alwaysStartWithFileName = childIter.Current.Value;

                                    if (!string.IsNullOrEmpty(alwaysStartWithFileName))
                                        calrorex8AppSettings.AlwaysStartWithFileName = alwaysStartWithFileName;
                                }
                            }
                        }
                        else if (nodeIter.Current.GetAttribute("name", "") == "FlowDirection")
                        {
                            string flowDirection = nodeIter.Current.Value;

                            if (!string.IsNullOrEmpty(flowDirection))
                            {
                                // Only the exact strings LeftToRight and RightToLeft are
                                // recognized; anything else keeps the starting value.
                                if (flowDirection == "LeftToRight")
                                    calrorex8AppSettings.FlowDirection = FlowDirection.LeftToRight;
                                else if (flowDirection == "RightToLeft")
                                    calrorex8AppSettings.FlowDirection = FlowDirection.RightToLeft;
                            }
                        }
                    }
                }
            }

            try
            {
                // Read current printer from CALROREX 7 Add-in code - that would be the 'LabelWriterPrint.DLL'
                // and it says we aren't going to worry about any errors that may occur, just to keep going
                // even if the app settings registry value was missing or bogus etc. So in OLD SDK land, if
                // the last printer value wasn't valid we would just default to getting the currently selected
                // printer (first enumerated whatever by Windows) and use that setting instead.
                using (RegistryKey recentFilesKey = Registry.CurrentUser.CreateSubKey(ctSDKRegKey))
                {
                    // GetValue with an empty-string default covers a missing value. The key itself
                    // is created if absent, because CreateSubKey is used for reading too.
                    try { calrorex8AppSettings.CurrentPrinterName = recentFilesKey.GetValue("Current Printer", "") as string; }
                    catch (Exception err)
                    {
                        calrorex8AppSettings.CurrentPrinterName = "";
                        Trace.TraceError(string.Format("ReadSettings(): Error getting Current Printer key {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
                    }

                    try { calrorex8AppSettings.LastSavedFileName = recentFilesKey.GetValue("Last Saved Label", "") as string; }
                    catch (Exception err)
                    {
                        calrorex8AppSettings.LastSavedFileName = "";
                        Trace.TraceError(string.Format("ReadSettings(): Error getting Last Saved Label key {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("ReadSettings(): Error creating SDK SubKey {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
            }

            return calrorex8AppSettings;
        }

        /// <summary>
        /// Records which label is inserted in the current printer. Every LabelWriterPrinter entry
        /// with the current printer's name gets the current label's info id when its roll equals
        /// roll, or all of them when roll is Auto. The whole printer list is then saved through
        /// PrinterSettings. Example: printing on the Right roll of a two-roll printer updates only
        /// the Right entry, and that is the entry GetRollSelection later finds for this label.
        /// </summary>
        private void WritePrintersSettings(RollSelection roll)
        {
            // this code was different than the DoLabelPrint method since we used the 
            // current printer and not the parmaeter printer
            if (_currentPrinter != null && _currentLabel.Label != null)
            {
                foreach (CalrorexPrinter p in _calrorexPrinters)
                {
                    if (p.Printer is LabelWriterPrinter && p.Name == _currentPrinter.Name)
                    {
                        // Roll == roll also takes into account rolls where we have single roll support only
                        // in the (possible) absence of a multi-roll insertion (ie. the rule is that we update
                        // the roll info as we input it
                        if (p.Roll == roll || roll == RollSelection.Auto)
                            p.InsertedLabelInfoId = _currentLabel.Label.Info.Id;
                    }
                }

                PrinterSettings printerSettings = new PrinterSettings(FP.Map<CalrorexPrinter, ICalrorexPrinter>(_calrorexPrinters, p => p));

                // Our own Save rewrites the shared printer settings file. The watcher is stopped
                // so that write does not fire UpdatePrinterSettings and rebuild _calrorexPrinters in
                // the middle of this update. The finally restarts it even when Save throws.
                if (_sharedPrinterSettingsWatcher != null)
                    _sharedPrinterSettingsWatcher.Stop();
                try { printerSettings.Save(); }
                finally
                {
                    if (_sharedPrinterSettingsWatcher != null)
                        _sharedPrinterSettingsWatcher.Start();
                }
            }
        }

        /// <summary>
        /// Stores printerName as 'Current Printer' under the SDK key, where ReadSettings reads it
        /// at the next construction. Failures are only traced.
        /// </summary>
        private void WriteCurrentPrinterRegValue(string printerName)
        {
            try
            {
                using (RegistryKey recentFilesKey = Registry.CurrentUser.CreateSubKey(ctSDKRegKey))
                {
                    try { recentFilesKey.SetValue("Current Printer", printerName); }
                    catch (Exception err)
                    {
                        Trace.TraceError(string.Format("WriteCurrentPrinterRegValue(): Error setting Current Printer value - {0}", err.ToString()));
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("WriteCurrentPrinterRegValue(): Error creating subkey - {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Stores 'Last Saved Label', which the constructor uses as the start-up label when
        /// IsAlwaysStartWithFile is off.
        /// </summary>
        private void WriteLastSavedLabelRegValue(string value)
        {
            try
            {
                using (RegistryKey recentFilesKey = Registry.CurrentUser.CreateSubKey(ctSDKRegKey))
                {
                    try { recentFilesKey.SetValue("Last Saved Label", value); }
                    catch (Exception err)
                    {
                        Trace.TraceError(string.Format("WriteLastSavedLabelRegValue(): Error setting Last saved label value - {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("WriteLastSavedLabelRegValue(): Error creating subkey - {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
            }
        }

        /// <summary>
        /// Writes _mruLabels as values named 0, 1, 2 and so on, in list order, overwriting any
        /// value with the same name.
        /// </summary>
        private void WriteMRULabelsRegValue()
        {
            try
            {
                using (RegistryKey recentFilesKey = Registry.CurrentUser.CreateSubKey(ctMRURegKey))
                {
                    try { int i = 0; foreach (string mru in _mruLabels) recentFilesKey.SetValue(Convert.ToString(i++), mru); }
                    catch (Exception err)
                    {
                        Trace.TraceError(string.Format("WriteMRULabelsRegValue(): Error setting MRU value - {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("WriteMRULabelsRegValue(): Error creating subkey - {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Adds or renames an entry without reordering the list. A case-insensitive match on
        /// fileName is replaced in place by newFileName. Otherwise newFileName is appended, or,
        /// when the list already holds 10 entries, it overwrites the last one; for example, with 10
        /// entries and an unknown file, entry 9 is replaced. The registry copy is rewritten every
        /// time.
        /// </summary>
        private void AppendToMRU(string fileName, string newFileName)
        {
            fileName = fileName.ToLower();
            int index = _mruLabels.FindIndex(p => p.ToLower() == fileName);

            if (index < 0)
            {
                if (_mruLabels.Count < ctMaxMRUCount)
                    _mruLabels.Add(newFileName);
                else
                    _mruLabels[_mruLabels.Count - 1] = newFileName;
            }
            else
            {
                _mruLabels[index] = newFileName;
            }

            WriteMRULabelsRegValue();
        }

        /// <summary>
        /// Puts newFileName first. An unknown fileName is inserted at index 0 and the list is
        /// trimmed back to 10, dropping the oldest entry. A match further down is removed and
        /// newFileName is inserted at 0; for example, [a, b, c] with fileName c and newFileName d
        /// becomes [d, a, b]. When the match is already at index 0, the list and the registry are
        /// left unchanged.
        /// </summary>
        private void MoveToTopOfMRU(string fileName, string newFileName)
        {
            fileName = fileName.ToLower();
            int index = _mruLabels.FindIndex(p => p.ToLower() == fileName);

            if (index < 0)
            {
                _mruLabels.Insert(0, newFileName);

                if (_mruLabels.Count > ctMaxMRUCount)
                    _mruLabels.RemoveRange(ctMaxMRUCount, _mruLabels.Count - ctMaxMRUCount);

                WriteMRULabelsRegValue();
            }
            else if (index > 0)
            {
                _mruLabels.RemoveAt(index);
                _mruLabels.Insert(0, newFileName);

                WriteMRULabelsRegValue();
            }
        }

        /// <summary>
        /// Asks LWLConverter which label info fits the legacy file. With CanOpen, the mapping
        /// parameter is passed to the conversion; with only CanConvert, null is passed instead. A
        /// result without LabelInfo, or one that allows neither, throws, and both LoadLabel
        /// overloads turn that into a null label.
        /// </summary>
        private DieCutLabel LoadLegacy(LWLReader reader)
        {
            LWLConverter conv = new LWLConverter();
            CALROREX7LabelMappingResult result = conv.FindLabelInfo(reader);

            if (result.CanOpen && result.LabelInfo != null)
                return LWLConverter.Convert(reader, result.LabelInfo, result.Param);
            else if (result.CanConvert && result.LabelInfo != null)
                return LWLConverter.Convert(reader, result.LabelInfo, null);
            throw new CalrorexException("Cannot convert LWL label file", null);
        }

        private Label LoadLabel(byte[] buffer)
        {
            Label label = null;

            try
            {
                if (LWLReader.GetLWLVersion(buffer) >= new VersionNumber(6, 0, 0, 0))
                {
                    LWLReader reader = new LWLReader(buffer);
                    label = LoadLegacy(reader);
                }
                else
                    label = Label.Load(new MemoryStream(buffer));
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Unable to open label data stream {0}", ExceptionUtils.GetExceptionTraceInfo(err)));
            }

            return label;
        }

        /// <summary>
        /// Chooses the loader from the upper-cased file extension, as
        /// Consts.IsCalrorex7LabelFileExtension decides. Legacy files go through LoadLegacy and all
        /// others through Label.Load. Failures, including a null filename, are traced and give
        /// null.
        /// </summary>
        private Label LoadLabel(string filename)
        {
            Label label = null;

            try
            {
                string ext = Path.GetExtension(filename).ToUpper();

                if (Consts.IsCalrorex7LabelFileExtension(ext))
                {
                    LWLReader reader = new LWLReader(filename);
                    label = LoadLegacy(reader);
                }
                else
                    label = Label.Load(filename);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Unable to open label file '{0}: {1}", filename, ExceptionUtils.GetExceptionTraceInfo(err)));
            }

            return label;
        }

        /// <summary>
        /// Resolves a name to an existing label file. It trims the name, makes it absolute against
        /// the current directory, lower-cases the folder and base name, and tries .label, .lwl and
        /// .lwt in that order, returning the first that exists or an empty string. Example:
        /// Ship.lwl, with both ship.label and ship.lwl present, resolves to the .label file. The
        /// returned path is lower-cased, and a null argument throws at Trim.
        /// </summary>
        private string FindLabelFileName(string fileName)
        {
            fileName = fileName.Trim();
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = Path.GetFullPath(fileName);

                string path = Path.GetDirectoryName(fileName).ToLower();
                string name = Path.GetFileNameWithoutExtension(fileName).ToLower();
                string[] labelFileExtensions = { ".label", ".lwl", ".lwt" };

                foreach (string labelFileExtension in labelFileExtensions)
                {
                    fileName = Path.Combine(path, name + labelFileExtension);
                    if (File.Exists(fileName))
                        return fileName;
                }
            }
            return "";
        }
        #endregion // Private methods

        #region ISDKDymoLabels Members

        /// <summary>
        /// Resolves FileName on disk first, then through the file mapping for names that aren't
        /// files. On success the label becomes current, its path becomes the current file name, and
        /// the path is added to the MRU list without moving it to the top. A path that does not
        /// load as a die-cut label still replaces _currentLabel with a wrapper holding null and
        /// clears the file name, so the previous label is no longer current.
        /// </summary>
        public bool Open(string FileName)
        {
            Trace.TraceInformation("method: Open()");

            bool retVal = false;
            try
            {
                string path = FindLabelFileName(FileName);
                if (string.IsNullOrEmpty(path))
                {
                    if (_calrorex7FileMapping == null)
                        _calrorex7FileMapping = new CALROREX7FileMapping(_labelFilesFolder);

                    path = _calrorex7FileMapping.GetMappedFileName(FileName);
                }
                if (!string.IsNullOrEmpty(path))
                {
                    _currentLabel = new CALROREX7Label(LoadLabel(path) as DieCutLabel);

                    if (_currentLabel.Label != null)
                    {
                        _currentLabelFileName = path;
                        AppendToMRU(path, path);
                        retVal = true;
                    }
                    else
                        _currentLabelFileName = "";
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// Writes the current label back to its file. A file whose extension Consts treats as
        /// legacy is saved as a .label file with the same folder and base name, and the current
        /// file name switches to it, so ship.lwl becomes ship.label. 'Last Saved Label' is then
        /// updated and the old MRU entry moves to the top under the new name. Returns false when
        /// there is no file name, as after OpenURL or OpenStream, or when there is no label.
        /// </summary>
        public bool Save()
        {
            Trace.TraceInformation("method: Save()");
            bool retVal = true;

            try
            {
                if (!string.IsNullOrEmpty(_currentLabelFileName) && _currentLabel.Label != null)
                {
                    string oldPath = _currentLabelFileName;

                    string ext = Path.GetExtension(oldPath).ToUpper();
                    if (Consts.IsCalrorex7LabelFileExtension(ext))
                    {
                        _currentLabelFileName = Path.Combine(
                          Path.GetDirectoryName(oldPath),
                          Path.GetFileNameWithoutExtension(oldPath) + ".label"
                        );
                    }

                    _currentLabel.Label.Save(_currentLabelFileName);

                    WriteLastSavedLabelRegValue(_currentLabelFileName);
                    MoveToTopOfMRU(oldPath, _currentLabelFileName);
                }
                else
                    retVal = false;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Saves to a new absolute path, which becomes the current file name. If the previous file
        /// name is in the MRU list, that entry moves to the top under the new path; otherwise the
        /// new path is inserted at the top. A blank name or a missing label returns false, and a
        /// null FileName throws at Trim and returns false through the catch.
        /// </summary>
        public bool SaveAs(string FileName)
        {
            Trace.TraceInformation("method: SaveAs()");
            bool retVal = true;

            try
            {
                FileName = FileName.Trim();
                if (!string.IsNullOrEmpty(FileName) && _currentLabel.Label != null)
                {
                    FileName = Path.GetFullPath(FileName);
                    if (!string.IsNullOrEmpty(FileName))
                    {
                        string oldPath = _currentLabelFileName;

                        _currentLabelFileName = FileName;

                        _currentLabel.Label.Save(_currentLabelFileName);

                        WriteLastSavedLabelRegValue(_currentLabelFileName);
                        MoveToTopOfMRU(oldPath, _currentLabelFileName);
                    }
                }
                else
                    retVal = false;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Finds the roll on which this label type was last recorded for the printer. The first
        /// entry with this printer name, compared case-sensitively, whose InsertedLabelInfoId
        /// equals labelInfoId supplies its Roll; otherwise the result is Auto. Example: after a
        /// label prints on the Left roll, the next Print of a label with the same info id targets
        /// Left again.
        /// </summary>
        private RollSelection GetRollSelection(string printerName, string labelInfoId)
        {
            foreach (CalrorexPrinter p in _calrorexPrinters)
                if (p.Name == printerName && p.InsertedLabelInfoId == labelInfoId)
                    return p.Roll;

            return RollSelection.Auto;
        }

        /// <summary>
        /// In driver mode, set by SetGraphicsAndBarcodePrintMode(false), the quality is read from
        /// the queue's LabelWriterPrintTicket and falls back to Text when no queue is found.
        /// Otherwise _printQuality is mapped, and Auto inspects the label's barcodes.
        /// </summary>
        private PrintQuality GetPrintQuality(Printer printer, Label label)
        {
            PrintQuality print_quality;

            if (_useDriverPrintQualitySetting)
            {
                print_quality = PrintQuality.Text;

                CalrorexPrintQueue queue = Printer.GetPrintQueue(printer.Name);
                if (queue != null)
                {
                    // The queue wrapper is disposed as soon as the ticket has been read.
                    using (queue)
                        print_quality = new LabelWriterPrintTicket(queue.PrintQueue).PrintQuality;
                }
            }
            else
            {
                switch (_printQuality)
                {
                    // Enum values not listed below print as Text.
                    default: // Backward compatible LW driver default mode 
                        print_quality = PrintQuality.Text;
                        break;

                    case LabelWriterPrintQuality.Auto :
                        print_quality = PrintQuality.Text;
                        // Auto chooses Barcode as soon as one barcode has text and is not
                        // Postnet (018's BarcodeSize has no truncated size). Otherwise it stays Text.
                        foreach (LabelObject obj in label.LabelObjects)
                            if (obj is BarcodeObject)
                            {
                                BarcodeObject barcode = obj as BarcodeObject;
                                if (!string.IsNullOrEmpty(barcode.BarcodeText) &&
                                    barcode.BarcodeType != BarcodeType.Postnet)
                                {
                                    // If we find at least 1 barcode that uses graphics to print 
                                    // then we use the graphics, also barcode test has to be valid...
                                    print_quality = PrintQuality.Barcode;
                                    break;
                                }
                            }
                        break;

                    case LabelWriterPrintQuality.BarcodeAndGraphics :
                        print_quality = PrintQuality.Barcode;
                        break;

                    case LabelWriterPrintQuality.Text :
                        print_quality = PrintQuality.Text;
                        break;
                }
            }

            return print_quality;
        }

        /// <summary>
        /// Prints the current label with the given copies and roll, using _flowDirection and the
        /// quality from GetPrintQuality. Inside a print job the label is only queued and the roll
        /// kept in _lastRoll, so the settings writes wait for EndPrintJob. Outside a job it prints
        /// at once and then records the inserted label and the current printer. A null
        /// _currentPrinter throws and is reported as false.
        /// </summary>
        internal bool PrintLabel(int copies, RollSelection roll)
        {
            Trace.TraceInformation("method: PrintLabel()");
            bool retVal = true;

            try
            {
                if (_currentLabel.Label != null)
                {
                    LabelWriterPrintParams printParams = new LabelWriterPrintParams("", copies, null, "DYMO Label SDK Application", _flowDirection,
                        roll,
                        GetPrintQuality(_currentPrinter.Printer, _currentLabel.Label),
                        MediaType.Default
                    );

                    if (_printJob != null)
                    {
                        _printJob.Add(_currentLabel.Label, printParams);
                        _lastRoll = roll;
                    }
                    else
                    {
                        _currentLabel.Label.Print(_currentPrinter.Printer, printParams, true);

                        WritePrintersSettings(roll);
                        WriteCurrentPrinterRegValue(_currentPrinter.Printer.Name);
                    }
                }
                else
                    retVal = false;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Uses the roll remembered for this printer and label type, or Auto if there is none;
        /// bShowDialog has no effect. With no current label the info id lookup throws and the call
        /// returns false.
        /// </summary>
        public bool Print(int Copies, bool bShowDialog)
        {
            Trace.TraceInformation("method: Print()");
            bool retVal = true;

            try
            {
                // Eliminate show dialog becuase SDK says 
                // calling app figures it out...
                retVal = PrintLabel(Copies, GetRollSelection(_currentPrinter.Name, _currentLabel.Label.Info.Id));
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        public string CurrentFileName
        {
            get
            {
                return _currentLabelFileName;
            }
        }

        /// <summary>
        /// Switches the current printer by case-insensitive name. The current printer's own name
        /// returns true with no change, and an unknown name returns false and keeps the old
        /// printer. If a print job is open, StartPrintJob ends it, which prints what was queued,
        /// and opens a new job on the new printer. The registry value is not written here;
        /// PrintLabel and EndPrintJob write it.
        /// </summary>
        public bool SelectPrinter(string Printer)
        {
            Trace.TraceInformation("method: SelectPrinter()");
            bool retVal = true;

            try
            {
                if (Printer.ToLower() != _currentPrinter.Name.ToLower())
                {
                    retVal = false;
                    foreach (CalrorexPrinter p in _calrorexPrinters)
                    {
                        if (p.Name.ToLower() == Printer.ToLower())
                        {
                            retVal = true;
                            _currentPrinter = p;
                            if (_printJob != null)
                                StartPrintJob();

                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the names of LabelWriterPrinter entries joined by '|', each name once even when
        /// it has several roll entries, or empty when there are none. Example: two roll entries for
        /// one printer plus one other printer give two names.
        /// </summary>
        public string GetDymoPrinters()
        {
            Trace.TraceInformation("method: GetDymoPrinters()");

            string printerList = "";

            try
            {
                List<string> list = new List<string>();
                foreach (CalrorexPrinter printer in _calrorexPrinters)
                {
                    if (printer.Printer is LabelWriterPrinter)
                    {
                        if (!list.Exists(delegate(string printerName) { return printerName == printer.Name; }))
                            list.Add(printer.Name);
                    }
                }

                for (int i = 0; i < list.Count; i++)
                    if (i == 0)
                        printerList += list[i];
                    else
                        printerList += "|" + list[i];
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                printerList = "";
            }

            return printerList;
        }

        /// <summary>
        /// Returns the full MRU paths joined by '|', in list order, or empty for an empty list.
        /// </summary>
        public string GetMRULabelFiles()
        {
            Trace.TraceInformation("method: GetMRULabelFiles()");

            string fileList = "";

            try
            {
                List<string> list = new List<string>();
                foreach (string item in _mruLabels)
                    list.Add(item);

                for (int i = 0; i < list.Count; i++)
                    if (i == 0)
                        fileList += list[i];
                    else
                        fileList += "|" + list[i];
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                fileList = "";
            }

            return fileList;
        }

        /// <summary>
        /// Tries Open first. Only if that fails does it show a WPF open-file dialog starting in the
        /// label files folder; a confirmed choice is then opened, and cancelling returns false.
        /// </summary>
        public bool Open2(string FileName)
        {
            Trace.TraceInformation("method: Open2()");

            bool retVal = false;

            try
            {
                retVal = Open(FileName);

                if (!retVal)
                {
                    Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
                    openFile.InitialDirectory = _labelFilesFolder;
                    openFile.Multiselect = false;
                    openFile.DefaultExt = "label";
                    openFile.Filter = "(*.label)|*.label|(*.lwl, *.lwt)|*.lwl;*.lwt|(*.*)|*.*";
                    // ShowDialog returns a nullable bool; only an explicit true counts as a
                    // choice.
                    bool? showOpenFileDialogResult = openFile.ShowDialog();
                    if (showOpenFileDialogResult.HasValue && showOpenFileDialogResult.Value == true)
                        retVal = Open(openFile.FileName);
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        public int GetMRULabelFileCount()
        {
            Trace.TraceInformation("method: GetMRULabelFileCount()");
            return _mruLabels.Count;
        }

        /// <summary>
        /// Returns only the base name, without folder or extension, such as ship for a path ending
        /// in ship.label. Out-of-range indexes give an empty string.
        /// </summary>
        public string GetMRULabelFileName(int Index)
        {
            Trace.TraceInformation("method: GetMRULabelFileName()");

            string fileName = "";

            try
            {
                if (Index >= 0 & Index < _mruLabels.Count)
                    fileName = Path.GetFileNameWithoutExtension(_mruLabels[Index]);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                fileName = "";
            }

            return fileName;
        }

        /// <summary>
        /// An out-of-range index leaves the result at true without opening anything.
        /// </summary>
        public bool OpenMRULabelFile(int Index)
        {
            Trace.TraceInformation("method: OpenMRULabelFile()");
            bool retVal = true;

            try
            {
                if (Index >= 0 && Index < _mruLabels.Count)
                    retVal = Open(_mruLabels[Index]);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Matches FileName, ignoring case, against the MRU base names as returned by
        /// GetMRULabelFileName, and opens the first hit.
        /// </summary>
        public bool OpenMRULabelFileByName(string FileName)
        {
            Trace.TraceInformation("method: OpenMRULabelFileByName()");
            bool retVal = false;

            try
            {
                string fname = FileName.ToLower();
                string path = _mruLabels.Find(p => Path.GetFileNameWithoutExtension(p).ToLower() == fname);
                if (!string.IsNullOrEmpty(path))
                    retVal = Open(path);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// Maps the legacy tray number to a roll and prints: 0 is Left, 1 is Right, and 2 or any
        /// other value is Auto. Unlike Print, this ignores the roll remembered for the label.
        /// </summary>
        public bool Print2(int Copies, bool bShowDlg, int Tray)
        {
            Trace.TraceInformation("method: SelectPrinter()");
            bool retVal = true;

            try
            {
                // Eliminate show dialog becuase SDK says 
                // calling app figures it out...
                RollSelection roll;
                switch (Tray)
                {
                    case 0: roll = RollSelection.Left; break;   // Continuous
                    case 1: roll = RollSelection.Right; break;       // Die Cut
                    case 2: roll = RollSelection.Auto; break;         // Auto Select
                    default: roll = RollSelection.Auto; break;
                }

                retVal = PrintLabel(Copies, roll);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Inverse of the Print2 mapping, applied to the remembered roll: Left gives 0, Right 1,
        /// Auto 2, and any other roll -1. If the lookup throws, for example with no current label,
        /// 0 is returned.
        /// </summary>
        public int GetCurrentPaperTray()
        {
            Trace.TraceInformation("method: GetCurrentPaperTray()");
            int paperTray = -1;

            try
            {
                RollSelection roll = GetRollSelection(_currentPrinter.Name, _currentLabel.Label.Info.Id);
                switch (roll)
                {
                    case RollSelection.Left: paperTray = 0; break;
                    case RollSelection.Right: paperTray = 1; break;
                    case RollSelection.Auto: paperTray = 2; break;
                    default: paperTray = -1; break;
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                paperTray = 0;
            }

            return paperTray;
        }

        /// <summary>
        /// Opens a print job on the current printer. An already open job is ended first, which
        /// prints its queued labels. Without a current printer nothing happens.
        /// </summary>
        public void StartPrintJob()
        {
            Trace.TraceInformation("method: StartPrintJob()");

            try
            {
                if (_currentPrinter != null)
                {
                    if (_printJob != null)
                        EndPrintJob();

                    _printJob = new Runtime.PrintJob(_currentPrinter.Printer);
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        /// <summary>
        /// Prints everything queued, then records the inserted label using the roll of the last
        /// queued label and saves the current printer name. If Print throws, the catch leaves
        /// _printJob and _lastRoll as they were.
        /// </summary>
        public void EndPrintJob()
        {
            Trace.TraceInformation("method: EndPrintJob()");

            try
            {
                if (_printJob != null)
                {
                    _printJob.Print();

                    WritePrintersSettings(_lastRoll);
                    WriteCurrentPrinterRegValue(_currentPrinter.Printer.Name);

                    _printJob = null;

                    _lastRoll = RollSelection.Auto;
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        /// <summary>
        /// Returns the IsTwinTurbo flag of the first entry with this name, ignoring case; unknown
        /// names give false.
        /// </summary>
        public bool IsTwinTurboPrinter(string PrinterName)
        {
            Trace.TraceInformation("method: IsTwinTurboPrinter()");
            bool retVal = false;

            try
            {
                foreach (CalrorexPrinter p in _calrorexPrinters)
                {
                    if (p.Name.ToLower() == PrinterName.ToLower())
                    {
                        retVal = p.IsTwinTurbo;
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Empty when construction found no printers.
        /// </summary>
        public string GetCurrentPrinterName()
        {
            Trace.TraceInformation("method: GetCurrentPrinterName()");
            string printerName = "";

            try
            {
                if (_currentPrinter != null)
                    printerName = _currentPrinter.Name;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                printerName = "";
            }

            return printerName;
        }

        /// <summary>
        /// Hands the current label, textSet and copies to LabelTemplateUtils.PrintLabel on the
        /// current printer, but only if an entry with the current printer's name has the requested
        /// roll or the roll is Auto. For Auto, UseAutoRoll is switched on for the call and switched
        /// off in the finally even when printing throws. Returns false when no entry qualifies or
        /// printing fails.
        /// </summary>
        internal bool PrintLabels(IEnumerable<ITextRecord> textSet, int copies, RollSelection roll)
        {
            Trace.TraceInformation("method: PrintLabels()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null && _currentPrinter != null)
                {
                    foreach (CalrorexPrinter p in _calrorexPrinters)
                    {
                        if (p.Name == _currentPrinter.Name)
                        {
                            // Roll == roll also takes into account rolls where we have single roll support only
                            // in the (possible) absence of a multi-roll insertion (ie. the rule is that we update
                            // the roll info as we input it
                            if (p.Roll == roll || roll == RollSelection.Auto)
                            {
                                if (roll == RollSelection.Auto)
                                    _currentPrinter.UseAutoRoll = true;
                                try
                                {
                                    LabelTemplateUtils.PrintLabel(_currentLabel.Label, _currentPrinter, textSet, copies, _flowDirection, false, null);
                                    WritePrintersSettings(roll);
                                    retVal = true;
                                }
                                finally
                                {
                                    if (roll == RollSelection.Auto)
                                        _currentPrinter.UseAutoRoll = false;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Selects which SmartPaste reader doSmartPaste calls.
        /// </summary>
        private enum SmartPasteSource { spString, spFile, spClipboard }

        /// <summary>
        /// Counts the paste targets on the current label, reads items from the chosen source,
        /// builds a text set from all items, and prints it with one copy on the roll remembered for
        /// this label. With no paste targets nothing is read and the result is false.
        /// </summary>
        private bool doSmartPaste(SmartPasteSource src, string param)
        {
            Trace.TraceInformation("method: doSmartPaste()");
            bool retVal = false;

            try
            {
                // Find label paste targets...
                int pasteCount = 0;

                if (_currentLabel.Label != null)
                {
                    foreach (DYMO.CALROREX.Runtime.LabelObject labelObject in LabelTemplateUtils.GetPasteTargets(_currentLabel.Label))
                        pasteCount++;
                }

                if (pasteCount > 0)
                {
                    // Make sure we have smart paste...
                    if (_smartPaste == null)
                        _smartPaste = new DYMO.SmartPaste.SmartPaste();

                    int itemsFound = 0;
                    switch (src)
                    {
                        case SmartPasteSource.spString: itemsFound = _smartPaste.ReadFromString(param); break;
                        case SmartPasteSource.spFile: itemsFound = _smartPaste.ReadFromFile(param); break;
                        case SmartPasteSource.spClipboard: itemsFound = _smartPaste.ReadFromClipboard(); break;
                    }

                    // Get number of labels to be printed sinc location of smart paste source for convenience.
                    // In CALROREX we never printed any remainder left over but old SDK says we should so here we are
                    // on the slightly difft end if indeed this is intentional for whatever purpose or just that
                    // we moved the wrong direction from what the original intent was...
                    int labelsToPrint = itemsFound / pasteCount + (itemsFound % pasteCount == 0 ? 0 : 1);
                    // labelsToPrint is the item count divided by the target count, rounded up: 7
                    // items over 3 targets give 2 + 1 = 3 labels, the last one partly filled. Here
                    // it only serves as the zero test; all items go to GetTextSetForPasting.
                    if (labelsToPrint > 0)
                    {
                        // Make a string list from the found items and calculate the labels to print...
                        List<string> recordTexts = new List<string>();
                        // Collects all itemsFound entries from _smartPaste.GetLabel in index
                        // order.
                        for (int i = 0; i < itemsFound; i++)
                            recordTexts.Add(_smartPaste.GetLabel(i));

                        IEnumerable<ITextRecord> pasteSet = LabelTemplateUtils.GetTextSetForPasting(_currentLabel.Label, recordTexts);
                        // A null text set leaves the result false without printing.
                        if (pasteSet != null)
                            retVal = PrintLabels(pasteSet, 1, GetRollSelection(_currentPrinter.Name, _currentLabel.Label.Info.Id));
                    }
                    else
                        Trace.TraceInformation("No records found from the smartpaste source, abort...");
                }
                else
                    Trace.TraceInformation("No paste target found for the smartpaste operation, abort...");
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// The three SmartPaste methods differ only in the source they pass to doSmartPaste.
        /// </summary>
        public bool SmartPasteFromClipboard()
        {
            Trace.TraceInformation("method: SmartPasteFromClipboard()");
            bool retVal = true;

            try
            {
                retVal = doSmartPaste(SmartPasteSource.spClipboard, "");
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        public bool SmartPasteFromFile(string FileName)
        {
            Trace.TraceInformation("method: SmartPasteFromFile()");
            bool retVal = true;

            try
            {
                retVal = doSmartPaste(SmartPasteSource.spFile, FileName);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        public bool SmartPasteFromString(string StrBuf)
        {
            Trace.TraceInformation("method: SmartPasteFromString()");
            bool retVal = true;

            try
            {
                retVal = doSmartPaste(SmartPasteSource.spString, StrBuf);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Downloads the label bytes with a WebClient and loads them as OpenStream does. A set
        /// ProxyBypass means no proxy at all; otherwise the proxy from SetupProxySettings is used,
        /// and failing that the WebClient default. The label has no file name afterwards, so Save
        /// returns false until SaveAs. A download that loads but is not a die-cut label still
        /// replaces the current label with a null Label and returns true.
        /// </summary>
        public bool OpenURL(string URLFileName)
        {
            Trace.TraceInformation("method: OpenURL()");
            bool retVal = true;

            try
            {
                WebClient myWebClient = new WebClient();
                if (_bypassProxy)
                    myWebClient.Proxy = null;
                else if (_webProxy != null)
                    myWebClient.Proxy = _webProxy;

                Label lbl = LoadLabel(myWebClient.DownloadData(URLFileName));
                if (lbl != null)
                {
                    _currentLabel = new CALROREX7Label(lbl as DieCutLabel);
                    _currentLabelFileName = "";
                }
                else
                    retVal = false;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Buffer must be a byte array; any other type fails the cast and returns false. A loaded
        /// label replaces the current one and clears the file name.
        /// </summary>
        public bool OpenStream(object Buffer)
        {
            Trace.TraceInformation("method: OpenStream()");
            bool retVal = true;

            try
            {
                byte[] buffer = (byte[])Buffer;

                Label lbl = LoadLabel(buffer);
                if (lbl != null)
                {
                    _currentLabel = new CALROREX7Label(lbl as DieCutLabel);
                    _currentLabelFileName = "";
                }
                else
                    retVal = false;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the current label serialized into a byte array, or null when there is no label
        /// or saving fails.
        /// </summary>
        public object SaveStream()
        {
            Trace.TraceInformation("method: SaveStream()");
            object retVal = null;

            try
            {
                MemoryStream ms = new MemoryStream();
                // test for null e.g. if no OpenStream was called first
                if (_currentLabel.Label != null)
                {
                    _currentLabel.Label.Save(ms);
                    retVal = ms.ToArray();
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = null;
            }

            return retVal;
        }

        public void SetupProxySettings(string protocol, string serverName, int Port, string proxyBypass, string userName, string password)
        {
            Trace.TraceInformation("method: SetupProxySettings()");

            try
            {
                string serverAddress = string.Format("{0}://{1}{2}", protocol.Trim(),
                    serverName.Trim(),
                    (Port >= 0) ? ":" + Port.ToString() : ""
                );

                _webProxy = new WebProxy(serverAddress);
                if (!string.IsNullOrEmpty(proxyBypass.Trim()))
                {
                    string[] addresses = proxyBypass.Trim().Split(' ');
                    _webProxy.BypassArrayList.AddRange(addresses);
                }

                if (!string.IsNullOrEmpty(userName) || !string.IsNullOrEmpty(password))
                    _webProxy.Credentials = new NetworkCredential(userName, password);
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        /// <summary>
        /// Drops only the custom proxy; ProxyBypass keeps its value.
        /// </summary>
        public void ClearProxySettings()
        {
            Trace.TraceInformation("method: ClearProxySettings()");
            try
            {
                _webProxy = null;
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        public bool ProxyBypass
        {
            get { return _bypassProxy; }
            set { _bypassProxy = value; }
        }

        /// <summary>
        /// Returns IsConnected of the first entry with this name, ignoring case. A name with no
        /// entry leaves the result at true.
        /// </summary>
        public bool IsPrinterOnline(string PrinterName)
        {
            Trace.TraceInformation("method: IsPrinterOnline()");
            bool retVal = true;

            try
            {
                foreach (CalrorexPrinter p in _calrorexPrinters)
                {
                    if (p.Name.ToLower() == PrinterName.ToLower())
                    {
                        retVal = p.IsConnected;
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// On selects the Auto barcode heuristic in GetPrintQuality, replacing the quality read
        /// from the settings. Off makes GetPrintQuality read the printer driver's ticket instead.
        /// Turning it back on does not restore the earlier _printQuality.
        /// </summary>
        public void SetGraphicsAndBarcodePrintMode(bool isModeOn)
        {
            Trace.TraceInformation("method: SetGraphicsAndBarcodePrintMode()");

            try
            {
                if (isModeOn)
                {
                    _useDriverPrintQualitySetting = false;
                    _printQuality = LabelWriterPrintQuality.Auto;
                }
                else
                {
                    _useDriverPrintQualitySetting = true;
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        /// <summary>
        /// Walks the address objects in label order, counting AddrIdx down, and sets the text of
        /// the one reached: 2 selects the second, 0 or 1 the first, and an index past the count the
        /// last. Returns false when the label has no address object.
        /// </summary>
        public bool SetAddress(int AddrIdx, string Address)
        {
            Trace.TraceInformation("method: SetAddress()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null)
                {
                    AddressObject ao = null;

                    // Two step here to get the right index, we simply focus first on 
                    // finding the rigthh address object and we will use that afterwards...
                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj is AddressObject)
                        {
                            ao = (AddressObject)obj;
                            AddrIdx--;
                            if (AddrIdx <= 0)
                                break;
                        }
                    }

                    if (ao != null)
                    {
                        ao.TextData = new TextData(Address);
                        retVal = true;
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// Sets the text of the first object whose name matches Field, ignoring case. Returns false
        /// when none matches or there is no label.
        /// </summary>
        public bool SetField(string Field, string Text)
        {
            Trace.TraceInformation("method: SetField()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null)
                {
                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj.Name.ToLower() == Field.ToLower())
                        {
                            obj.TextData = new TextData(Text);
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same index walk as SetAddress, then sets the barcode position from none, top or
        /// bottom, ignoring case. Any other Position changes nothing.
        /// </summary>
        public void PostNet(int Index, string Position)
        {
            Trace.TraceInformation("method: PostNet()");

            try
            {
                if (_currentLabel.Label != null)
                {
                    AddressObject ao = null;

                    // Two step here to get the right index, we simply focus first on 
                    // finding the rigthh address object and we will use that afterwards...
                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj is AddressObject)
                        {
                            ao = (AddressObject)obj;
                            Index--;
                            if (Index <= 0)
                                break;
                        }
                    }

                    if (ao != null)
                    {
                        if (Position.ToLower() == "none")
                            ao.BarcodePosition = AddressObject.PostnetBarcodePosition.Suppress;
                        else if (Position.ToLower() == "top")
                            ao.BarcodePosition = AddressObject.PostnetBarcodePosition.AboveAddress;
                        else if (Position.ToLower() == "bottom")
                            ao.BarcodePosition = AddressObject.PostnetBarcodePosition.BelowAddress;
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }
        }

        /// <summary>
        /// Reads the text of the first object with this name, ignoring case, or returns empty when
        /// none matches.
        /// </summary>
        public string GetText(string Field)
        {
            Trace.TraceInformation("method: GetText()");
            string retVal = "";

            try
            {
                if (_currentLabel.Label != null)
                {
                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj.Name.ToLower() == Field.ToLower())
                        {
                            retVal = obj.TextData.Text;
                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// Joins object names with '|' in label order: all of them, or only the IsVariable ones.
        /// With no current label this throws and returns empty.
        /// </summary>
        public string GetObjectNames(bool bVariableOnly)
        {
            Trace.TraceInformation("method: GetObjectNames()");

            string nameList = "";
            try
            {
                foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                {
                    if (!bVariableOnly || obj.IsVariable)
                    {
                        if (string.IsNullOrEmpty(nameList))
                            nameList = obj.Name;
                        else
                            nameList += "|" + obj.Name;
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                nameList = "";
            }

            return nameList;
        }

        /// <summary>
        /// Counts address objects; SetAddress and PostNet number them from 1 up to this count.
        /// </summary>
        public int AddressFieldCount
        {
            get
            {
                int count = 0;
                if (_currentLabel.Label != null)
                {
                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj is AddressObject)
                            count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Puts the clipboard text into the named object through SetField. The WPF Clipboard needs
        /// an STA thread; from another thread the call fails and returns false.
        /// </summary>
        public bool PasteFromClipboard(string ObjectName)
        {
            Trace.TraceInformation("method: PasteFromClipboard()");
            bool retVal = true;

            try
            {
                retVal = SetField(ObjectName, Clipboard.GetText());
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Searches image objects with this name, ignoring case. The first one whose file loads to
        /// a non-null image receives it. Returns false when no such object exists or no image
        /// loads.
        /// </summary>
        public bool SetImageFile(string ObjectName, string FileName)
        {
            Trace.TraceInformation("method: SetImageFile()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null)
                {
                    ImageObject imgObj = null;

                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                        if (obj is ImageObject && ObjectName.ToLower() == obj.Name.ToLower())
                        {
                            BitmapSource image = ImageObject.LoadImageFromFile(FileName);
                            if (image != null)
                            {
                                imgObj = (ImageObject)obj;
                                imgObj.Image = image;
                                retVal = true;
                                break;
                            }
                        }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
            }

            return retVal;
        }

        /// <summary>
        /// Same search as SetImageFile, with the image taken from
        /// CoGraphicObj.ImageFromClipboardDib.
        /// </summary>
        public bool PasteImageFromClipboard(string ObjectName)
        {
            Trace.TraceInformation("method: PasteImageFromClipboard()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null)
                {
                    ImageObject imgObj = null;

                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                        if (obj is ImageObject && ObjectName.ToLower() == obj.Name.ToLower())
                        {
                            BitmapSource image = CoGraphicObj.ImageFromClipboardDib();
                            if (image != null)
                            {
                                imgObj = (ImageObject)obj;
                                imgObj.Image = image;
                                retVal = true;
                                break;
                            }
                        }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Same search again, with the image loaded from imageURL by ImageObject.LoadImageFromUri,
        /// which receives the ProxyBypass flag and the custom proxy.
        /// </summary>
        public bool SetImageURL(string ObjectName, string imageURL, string imageTypeStr)
        {
            Trace.TraceInformation("method: SetImageURL()");
            bool retVal = false;

            try
            {
                if (_currentLabel.Label != null)
                {
                    ImageObject imgObj = null;

                    foreach (LabelObject obj in _currentLabel.Label.LabelObjects)
                    {
                        if (obj is ImageObject && ObjectName.ToLower() == obj.Name.ToLower())
                        {
                            // imageTypeStr (sbmWebURL, sbmWebURLStatic, sbmWebURLDynamic) is not used
                            BitmapSource image = ImageObject.LoadImageFromUri(imageURL, _bypassProxy, _webProxy);
                            if (image != null)
                            {
                                imgObj = (ImageObject)obj;
                                imgObj.Image = image;
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", err.Message, err.Source));
                retVal = false;
            }

            return retVal;
        }
        #endregion
    }
}
