/*
 * Runs the first-run wizard once per user and performs the setup that goes with it. Run is the
 * entry point: it checks a settings flag and the per-user registry to decide whether this is a
 * first run. It also checks whether CALROREX7 had been set up, and uses that to decide whether
 * InitializeWizardFrm adds the import page. After the modal wizard closes, Run applies region
 * units and seeds the recent-templates list through InitMRUFiles. It then saves settings and
 * copies add-in registrations through SetupAddins. The "Initialized" marker is written last, and
 * only when the dialog returns true, so a cancelled wizard runs again at the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using DYMO.CALROREX.Runtime;
using System.Windows;
using DYMO.Common;
using Label = DYMO.CALROREX.Runtime.Label;
using DYMO.CALROREX.DataTracking;
using DYMO.CALROREX.AddressBook;

using Microsoft.Win32;

namespace DYMO.CALROREX.Firstrun
{
    #region CALROREXFirstrun
    /// <summary>
    /// Defines properties and methods of the CALROREXFirstrun
    /// </summary>
    public class CALROREXFirstrun
    {
        /// <summary>
        /// The single wizard window owned by this instance; InitializeWizardFrm creates it once and
        /// on later calls clears its pages instead of making a new window.
        /// </summary>
        private WPFFirstrunWizardFrm _wizardFrm;

        #region First Run Methods

        /// <summary>
        /// Returns true unless the CALROREX8 key holds a DWord "Initialized" that is nonzero. A missing
        /// value or one of another kind counts as a first run, but any registry error counts as not
        /// first run, so a broken key never shows the wizard.
        /// </summary>
        static private bool IsFirstRun()
        {
            bool firstRun = true;

            try
            {
                // CreateSubKey opens the key or creates it empty, so for a new user GetValue
                // returns null and the default of true stands.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\DYMO\\CALROREX8");
                object objFirstRun = rk.GetValue("Initialized");
                if (objFirstRun != null)
                {
                    RegistryValueKind fieldType = rk.GetValueKind("Initialized");
                    if (fieldType == RegistryValueKind.DWord)
                    {
                        // A DWord comes back boxed as an int, so the cast is safe after the kind
                        // check; e.g. 1 gives false, 0 gives true.
                        firstRun = ((int)objFirstRun) == 0;
                    }
                }
            }
            catch
            {
                firstRun = false;
            }

            return firstRun;
        }

        /// <summary>
        /// Treats the user as registered only when the CALROREX registration key holds a DWord
        /// "UseCount" above 1000. A missing key, a value of another kind, or any error yields
        /// false.
        /// </summary>
        static private bool IsUserRegistered()
        {
            bool userRegistered = false;

            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\DYMO\\Registration Information\\CALROREX");
                if (rk != null)
                {
                    object objUseCount = rk.GetValue("UseCount");
                    if (objUseCount != null)
                    {
                        RegistryValueKind fieldType = rk.GetValueKind("UseCount");
                        if (fieldType == RegistryValueKind.DWord)
                        {
                            // Example: a UseCount of 1001 gives true, while 1000 or 0 gives false.
                            userRegistered = ((int)objUseCount) > 1000;
                        }
                    }
                }
            }
            catch
            {
                userRegistered = false;
            }

            return userRegistered;
        }

        /// <summary>
        /// Writes the same DWord "Initialized" = 1 that IsFirstRun reads, so the next call returns
        /// false. Errors are swallowed, and then the wizard simply appears again at the next start.
        /// </summary>
        private void SetFirstRunAlready()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\DYMO\\CALROREX8");
                rk.SetValue("Initialized", 1, RegistryValueKind.DWord);
            }
            catch { }
        }

        #endregion //First Run Methods

        #region FirstRun Helper methods

        /// <summary>
        /// Adds pages in this order: welcome, import (only when promptImport is true), location,
        /// registration (only for unregistered users), and improve-program. A reused window is
        /// emptied first, so pages are never duplicated across calls.
        /// </summary>
        private WPFFirstrunWizardFrm InitializeWizardFrm(bool promptImport)
        {
            if (null == _wizardFrm)
                _wizardFrm = new WPFFirstrunWizardFrm();
            else
                _wizardFrm.RemoveAllWizardPages();

            _wizardFrm.AddWizardPage(new FirstrunWelcomePage());

            FirstrunImportPage importPage = null;
            if (promptImport)
            {
                importPage = new FirstrunImportPage();
                _wizardFrm.AddWizardPage(importPage);
            }

            FirstrunLocationPage locationPage = new FirstrunLocationPage();
            // The locations are sorted for the culture saved in settings and copied into a list,
            // so FindIndex can be used below; the combo shows each item's Name property.
            List<LocationInfo> locations = new List<LocationInfo>(Locations.Default.GetSortedLocations(Properties.Settings.Default.Culture));
            locationPage.LocationComboBox.ItemsSource = locations;
            locationPage.LocationComboBox.DisplayMemberPath = "Name";
            
            // FindIndex returns -1 when no location matches the saved ISO 3166 code, and a
            // SelectedIndex of -1 leaves the combo with no selection.
            locationPage.LocationComboBox.SelectedIndex = locations.FindIndex(l => { return l.Iso3166Code == Properties.Settings.Default.CurrentLocation; });

            _wizardFrm.AddWizardPage(locationPage);
            // The registry check can only turn the setting on; a setting already true stays true
            // even if UseCount is 1000 or less, and then the registration page is left out.
            if (IsUserRegistered())
            {
                Properties.Settings.Default.IsUserRegistered = true;
            }
            if (!Properties.Settings.Default.IsUserRegistered)
            {
                _wizardFrm.AddWizardPage(new FirstrunRegistrationPage());
            }
            // The improve-program page is always added last and is handed the wizard window
            // itself.
            _wizardFrm.AddWizardPage(new FirstrunImproveProgramPage(_wizardFrm));

            return _wizardFrm;
        }

        /// <summary>
        /// For each of three add-in entries found under the machine hive, every value is copied
        /// into a same-named subkey of the matching per-user Addins key, which is created if
        /// needed. A missing machine entry skips only that entry. Then helper executables found
        /// beside the running assembly are registered and started. Any exception stops all later
        /// steps and yields false, but writes already made are kept.
        /// </summary>
        private bool SetupAddins()
        {
            bool result = true;
            try
            {
                RegistryKey localMachineKey = null;
                RegistryKey currentUserKey = null;
                localMachineKey = Registry.LocalMachine.OpenSubKey("Software\\DYMO\\CALROREX8\\Addins\\DymoWordAddin.LabelWriterAddin");
                if (localMachineKey != null)
                {
                    currentUserKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Office\\Word\\Addins");
                    if (currentUserKey != null)
                    {
                        RegistryKey localMachineAddinKey = currentUserKey.CreateSubKey("DymoWordAddin.LabelWriterAddin");
                        if (localMachineAddinKey != null)
                        {
                            // SetValue without a kind infers it from the object's type, so an int
                            // is written as DWord and a string as String.
                            string[] valueNames = localMachineKey.GetValueNames();
                            foreach (string valueName in valueNames)
                            {
                                object value = localMachineKey.GetValue(valueName);
                                localMachineAddinKey.SetValue(valueName, value);
                            }
                            localMachineAddinKey.Close();
                        }
                        currentUserKey.Close();                        
                    }
                    localMachineKey.Close();
                }

                localMachineKey = Registry.LocalMachine.OpenSubKey("Software\\DYMO\\CALROREX8\\Addins\\DymoExcelAddin.LabelWriterAddin");
                if (localMachineKey != null)
                {
                    currentUserKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Office\\Excel\\Addins");
                    if (currentUserKey != null)
                    {
                        RegistryKey localMachineAddinKey = currentUserKey.CreateSubKey("DymoExcelAddin.LabelWriterAddin");
                        if (localMachineAddinKey != null)
                        {
                            string[] valueNames = localMachineKey.GetValueNames();
                            foreach (string valueName in valueNames)
                            {
                                object value = localMachineKey.GetValue(valueName);
                                localMachineAddinKey.SetValue(valueName, value);
                            }
                            localMachineAddinKey.Close();
                        }
                        currentUserKey.Close();                        
                    }
                    localMachineKey.Close();
                }

                localMachineKey = Registry.LocalMachine.OpenSubKey("Software\\DYMO\\CALROREX8\\Addins\\DymoOutlookAddin.LabelWriterAddin");
                if (localMachineKey != null)
                {
                    currentUserKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Office\\Outlook\\Addins");
                    if (currentUserKey != null)
                    {
                        RegistryKey localMachineAddinKey = currentUserKey.CreateSubKey("DymoOutlookAddin.LabelWriterAddin");
                        if (localMachineAddinKey != null)
                        {
                            string[] valueNames = localMachineKey.GetValueNames();
                            foreach (string valueName in valueNames)
                            {
                                object value = localMachineKey.GetValue(valueName);
                                localMachineAddinKey.SetValue(valueName, value);
                            }
                            localMachineAddinKey.Close();
                        }
                        currentUserKey.Close();
                    }
                    localMachineKey.Close();
                }

                // Helper executables are looked for only in the folder of the running assembly.
                Assembly assm = System.Reflection.Assembly.GetExecutingAssembly();
                string assmFolder = Path.GetDirectoryName(assm.Location);
                string qpPath = Path.Combine(assmFolder, "DymoQuickPrint.exe");
                if (File.Exists(qpPath))
                {
                    // The path is quoted so a folder with spaces stays one token; the Run value
                    // becomes the quoted path followed by " /startup".
                    qpPath = "\"" + qpPath + "\"";
                    // The second argument opens the Run key writable, which SetValue needs; if the
                    // key is missing, the logon entry is skipped but the program is still started.
                    currentUserKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                    if (currentUserKey != null)
                    {
                        currentUserKey.SetValue("DymoQuickPrint", qpPath + " /startup");
                        currentUserKey.Close();
                    }
                    // Started now with /startup as well, so it runs in this session without
                    // waiting for the next logon.
                    Process addinProc = Process.Start(qpPath, " /startup");
                }

                string addinPath = Path.Combine(assmFolder, "PrintLabelAddIn.exe");
                if (File.Exists(addinPath))
                {
                    addinPath = "\"" + addinPath + "\"";
                    // Run once with /register; the process is not waited on.
                    Process addinProc = Process.Start(addinPath, " /register");
                }
                
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Fills the recent-templates list with built-in labels and any CALROREX7 recent labels, but
        /// only when no list exists yet or the saved list is empty. With
        /// deleteExistedRecentTemplates true the saved list is deleted first, so it is always
        /// rebuilt.
        /// </summary>
        public static void InitMRUFiles(bool deleteExistedRecentTemplates)
        {
            string mruFilePath = App.RecentTemplatesXmlPath;
            if (deleteExistedRecentTemplates)
                Utils.DeleteFileSafe(mruFilePath);

            // An existing file is loaded only to count its entries; an existing but empty list is
            // rebuilt and overwritten below.
            if (File.Exists(mruFilePath))
            {
                // if we already have a list of templates - don't need to create any
                RecentTemplates mruList = new RecentTemplates();
                mruList.Load(mruFilePath);
                if (mruList.Count() > 0)
                {
                    return;
                }
            }

            LabelTemplates templates = new LabelTemplates();
            // The built-in template catalog is read from an embedded resource, and the lambda
            // below searches it by file name.
            templates.Load(App.GetResourceStream("LabelTemplates/LabelTemplates.xml").Stream);

            RecentTemplates mruLabels = new RecentTemplates();

            // For one catalog file name, saves a copy of the built-in label under a unique name in
            // the recent-templates folder and adds it to mruLabels. A null lookup or a null label
            // adds nothing. An exception is traced and skipped, so the remaining names are still
            // tried.
            Action<string> addTemplat2MRU = (mruFileName) =>
                {
                    try
                    {
                        TemplateInfo builtInTemplate =
                            FP.Find(templates, ti => ti.IsBuiltIn && ti.FileName == mruFileName).First;
                        if (builtInTemplate != null)
                        {
                            Label labelMru = builtInTemplate.LabelTemplate;
                            if (labelMru != null)
                            {
                                string labelName = builtInTemplate.TemplateName;
                                string fileNameMRU = Tools.GenerateUniqueFileName(App.RecentTemplatesFolder,
                                                                                  labelName + ".label");
                                labelMru.Save(fileNameMRU);
                                mruLabels.Add(labelMru, fileNameMRU);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("InitMRUFiles(): unable to load built-in label '{0}': {1}", mruFileName,
                                         ExceptionUtils.GetExceptionTraceInfo(ex));
                    }
                };

            // The order of the calls below is the order in which entries are added. The US region
            // gets eight templates and other regions six; both lists begin with the same three and
            // share the address-with-graphic template.
            if (L10n.MarketRegion == MarketRegion.US)
            {
                addTemplat2MRU("LabelTemplates/24mm-Text.label");
                addTemplat2MRU("LabelTemplates/19mm-BigText.label");
                addTemplat2MRU("LabelTemplates/30327, File Folder.label");
                addTemplat2MRU("LabelTemplates/30256, 30269, 30344, Shipping Label, Barcode at Bottom.label");
                addTemplat2MRU("LabelTemplates/30256, 30269, 30344, Shipping Label, Barcode at Top.label");
                addTemplat2MRU("LabelTemplates/30251,30252, 30254, 30255, 30320, 30341 Address with Graphic.label");
                addTemplat2MRU("LabelTemplates/30251,30252, 30254, 30255, 30320 Address Label postnet bottom.label");
                addTemplat2MRU("LabelTemplates/30251,30252, 30254, 30255, 30320 Address Label.label");
            }
            else
            {
                addTemplat2MRU("LabelTemplates/24mm-Text.label");
                addTemplat2MRU("LabelTemplates/19mm-BigText.label");
                addTemplat2MRU("LabelTemplates/30327, File Folder.label");
                addTemplat2MRU("LabelTemplates/30323, Shipping with Logo.label");
                addTemplat2MRU("LabelTemplates/30251,30252, 30254, 30255, 30320, 30341 Address with Graphic.label");
                addTemplat2MRU("LabelTemplates/30251,30252, 30254, 30255, 30320 Address Label no postnet non US.label");
            }

            // import labels from CALROREX7 MRU list
            ImportCalrorex7MruLabels(mruLabels);

            // Saved even when nothing was added, so the file exists after the first run.
            mruLabels.Save(App.RecentTemplatesXmlPath);
        }

        /// <summary>
        /// This method try importing MRU label files from CALROREX7 (to CALROREX8 mru).
        /// This method tries to import labels in reverse order (according to CALROREX7 MRU file list),
        /// so that norder of imported MRU labels stay the same as in CALROREX7
        /// </summary>
        private static void ImportCalrorex7MruLabels(RecentTemplates recentTemplates)
        {
            try
            {
                // 1. get CALROREX7 recent files list
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\DYMO\\LabelWriter\\Recent Files"))
                {
                    // CALROREX7 never ran for this user, or its list is gone; nothing is imported.
                    if (rk == null)
                    {
                        Trace.TraceInformation(
                            "CalrorexFirstRun.ImportCalrorex7MruLabels: unable to open 'Software\\DYMO\\LabelWriter\\Recent Files' key, skipping CALROREX7 MRU importing");
                        return;
                    }

                    // Value names are sorted and then reversed so labels are imported in reverse
                    // CALROREX7 order, which keeps the imported list in the same order as in CALROREX7. A
                    // missing key skips the import, and any error stops the loop for all remaining
                    // entries.
                    List<string> calrorex7MruFileNames = new List<string>(rk.GetValueNames());
                    calrorex7MruFileNames.Sort();
                    calrorex7MruFileNames.Reverse();
                    foreach (string calrorex7MruFileName in calrorex7MruFileNames)
                    {
                        // A value that is not a string comes through as null and is skipped by
                        // ImportCalrorex7MruLabel.
                        ImportCalrorex7MruLabel(rk.GetValue(calrorex7MruFileName, "") as string, recentTemplates);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("CalrorexFirstRin.ImportCalrorex7MruLabels: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }

        /// <summary>
        /// imports the CALROREX7 label file into the MRU list
        /// </summary>
        private static void ImportCalrorex7MruLabel(string calrorex7RecentFile, RecentTemplates recentTemplates)
        {
            try
            {
                // Null covers values that were not strings, and empty covers the default returned
                // for a missing value.
                if (String.IsNullOrEmpty(calrorex7RecentFile))
                    return;

                Trace.TraceInformation("CalrorexFirstRun.ImportCalrorex7MruLabel(): importing '{0}'", calrorex7RecentFile);

                Legacy.LWLReader lwl = new Legacy.LWLReader(calrorex7RecentFile);
                Legacy.LWLConverter conv = new Legacy.LWLConverter();
                // The converter maps the legacy file to label info, and its CanOpen and CanConvert
                // flags choose how, or whether, the label is converted.
                Legacy.CALROREX7LabelMappingResult lmr = conv.FindLabelInfo(lwl);
                // Thrown only to reach this method's own catch, which traces it, so this entry is
                // skipped and the caller continues with the next one.
                if (lmr.LabelInfo == null)
                    throw new Exception("mappingResult.LabelInfo == null, unable to convert");

                DieCutLabel oLabel = null;
                if (lmr.CanOpen)
                {
                    // CanOpen converts with the mapping's parameter; the CanConvert branch below
                    // converts with null instead.
                    oLabel = Legacy.LWLConverter.Convert(lwl, lmr.LabelInfo, lmr.Param);
                }
                else if (lmr.CanConvert)
                {
                    Trace.TraceWarning(
                        "CalrorexFirstRun.ImportCalrorex7MruLabel(): the label file is discontinued, but still convert it");
                    oLabel = Legacy.LWLConverter.Convert(lwl, lmr.LabelInfo, null);
                }
                else
                {
                    Trace.TraceWarning(
                        "CalrorexFirstRun.ImportCalrorex7MruLabel(): unable to open nor Convert calrorex7 label");
                }

                if (oLabel == null)
                    return;

                // The new name keeps the legacy base name; e.g. "Invoice.lwl" gives
                // "Invoice.label", which is passed to the unique-name generator for the recent
                // folder.
                string origFileName = Path.GetFileNameWithoutExtension(calrorex7RecentFile);
                string fileName = Tools.GenerateUniqueFileName(App.RecentTemplatesFolder, origFileName + ".label");
                oLabel.Save(fileName);
                recentTemplates.Add(oLabel, fileName);
            }
            catch (Exception ex)
            {
                Trace.TraceError("CalrorexFirstRun.ImportCalrorex7MruLabel({0}): {1}", calrorex7RecentFile,
                                 ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }

        #endregion //FirstRun Helper methods

        #region Public

        /// <summary>
        /// Runs the first run wizard for the current user
        /// </summary>
        /// <param name="owner">Parent form that calls Run method.</param>
        /// <returns>true - if wizard has been run, false - wizard has not been run</returns>
        public bool Run(Window owner)
        {
            // The cast sits outside the try, so an owner that is not a MainWindow throws to the
            // caller.
            MainWindow mainWindow = (MainWindow)owner;
            // With the setting off, Run returns false without reading the registry or showing
            // anything.
            if (!Properties.Settings.Default.FirstRunWizardAllowed)
                return false;

            bool firstRunMode = false;
            if (IsFirstRun())
            {
                firstRunMode = true;

                // The empty catch swallows any failure in the steps below; Run still returns true
                // because firstRunMode is already set.
                try
                {
                    bool isPrompt = false;

                    // Check the user version.
                    RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\DYMO\\LabelWriter");
                    // This is CALROREX7's key; when it is missing, isPrompt stays false and the
                    // import page is left out.
                    if (rk != null)
                    {
                        object objFirstRun = rk.GetValue("Initialized");
                        if (objFirstRun != null)
                        {
                            RegistryValueKind fieldType = rk.GetValueKind("Initialized");
                            if (fieldType == RegistryValueKind.DWord)
                            {
                                // The import page is offered only when CALROREX7 left a nonzero DWord
                                // "Initialized", which shows the older version was set up for this
                                // user.
                                isPrompt = !(((int)objFirstRun) == 0);
                            }
                        }
                    }

                    // ShowDialog returns bool?, so null and false both count as not completed at
                    // the check at the end.
                    bool? isCompleted = false;

                    WPFFirstrunWizardFrm wizardFrm = InitializeWizardFrm(isPrompt);
                    if (wizardFrm != null)
                    {
                        wizardFrm.Owner = owner;
                        isCompleted = wizardFrm.ShowDialog();

                        // The page exists only when isPrompt was true, and its checkbox is read
                        // after the dialog has closed.
                        FirstrunImportPage importPage = wizardFrm.Pages.FirstOrDefault(p => p is FirstrunImportPage) as FirstrunImportPage;
                        // The region default for units is applied only when no import was chosen.
                        // This keeps CALROREX7's "Metric Units" value when the user imported.
                        if (importPage == null || !importPage.importChk.IsChecked.Value)
                        {
                            // The US region gets English units and every other region Metric.
                            Properties.Settings.Default.MeasurementUnits = L10n.MarketRegion == MarketRegion.US
                                                                               ? MeasureUnits.English
                                                                               : MeasureUnits.Metric;
                        }
                    }

                    // Passing false keeps an existing non-empty recent list; a list seeded on a
                    // cancelled run is not rebuilt later.
                    InitMRUFiles(false);

                    // Saves the values the wizard pages and the steps above placed in settings.
                    Properties.Settings.Default.Save();
                    DataTrackingSettings.Default.Save();

                    // A failure here is only traced and does not stop the first-run marker from
                    // being written.
                    if (!SetupAddins())
                    {
                        Trace.WriteLine("First run processing failed to register addins");
                    }

                    // Only an explicit true marks the first run as done; after a cancel the
                    // wizard, the MRU seeding and the add-in setup all run again at the next
                    // start.
                    if (isCompleted.HasValue && isCompleted.Value)
                        SetFirstRunAlready();
                }
                catch 
                {
                }
            }

            // True whenever first-run mode was entered, even if the wizard was cancelled or a step
            // failed.
            return firstRunMode;
        }

        #endregion //Public
    }
    #endregion //CALROREXFirstrun
}
