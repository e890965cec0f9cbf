/*
 * Wizard page that offers to bring a CALROREX7 user's settings and data into this program. When
 * the wizard calls ProcessPageData with the checkbox ticked, registry values from CALROREX7's
 * Directories and Settings keys are copied into application settings. Address books and name
 * keywords are imported after that. Each value is applied only when it exists, has the expected
 * registry kind and is non-empty or positive; otherwise the current setting stays. Converting the
 * old label folder's .lwl files runs on a background thread, so ProcessPageData can return before
 * that conversion finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using DYMO.CALROREX.AddressBook;


namespace DYMO.CALROREX.Firstrun
{
    #region FirstrunImportPage

    /// <summary>
    /// Interaction logic for FirstrunImportPage.xaml
    /// </summary>
    public partial class FirstrunImportPage : UserControl, WPFFirstrunWizardFrm.IWizardPage
    {
        #region Public

        #region IWizardPage members

        /// <summary>
        /// The banner defaults to a resource string, and the setter lets the wizard replace it.
        /// </summary>
        private string _bannerText = CALROREXFirsrunStrings.ForExistingUsers;

        public string BannerText
        {
            get
            {
                return _bannerText;
            }
            set
            {
                _bannerText = value;
            }
        }

        /// <summary>
        /// The page supplies itself as the control the wizard displays.
        /// </summary>
        public UIElement PageControl
        {
            get
            {
                return this;
            }
        }

        public void ProcessPageData(Window wizardForm)
        {
            // IsChecked is a bool?, and Equals(true) makes both null and false skip the import.
            if (importChk.IsChecked.Equals(true))
            {
                // Settings are imported before address books and name keywords.
                ImportCALROREX7Settings();
                ImportAddressBooksData();
            }
        }

        /// <summary>
        /// This page needs no preparation when it is shown.
        /// </summary>
        public void Activate(WPFFirstrunWizardFrm wizard)
        {
        }

        #endregion //IWizardPage members

        public FirstrunImportPage()
        {
            InitializeComponent();
        }

        public bool IsImport
        {
            get
            {
                // Uses the same null-or-false test as ProcessPageData.
                return importChk.IsChecked.Equals(true);
            }
        }
        #endregion //Public

        #region Helper Methods

        /// <summary>
        /// Converts string data to FontInfoPref.
        /// </summary>
        /// <param name="value">Format of the string is Face,Size,Style.</param>
        /// <returns>Converted FontInfoPref value or null if parse fails.</returns>
        private FontInfoPref FontFromString(string value)
        {
            FontInfoPref font = null;

            try
            {
                string fontName = string.Empty;
                double fontSize = 0;
                FontInfo.Style fontStyle = FontInfo.Style.None;

                // After splitting on commas, index 0 is the face name, index 1 is the size and
                // every later item is a style word.
                string[] strArg = value.Split(',');

                int i = 0;
                foreach (string str in strArg)
                {
                    if (i == 0) // name
                    {
                        fontName = str.Trim();
                    }
                    else if (i == 1) // size
                    {
                        // Points are converted to units of 1/96 inch; e.g. "Face,12,Bold,Italic"
                        // gives size 16 with Bold and Italic set.
                        fontSize = (System.Convert.ToDouble(str.Trim()) / 72) * 96;
                    }
                    else
                    {
                        // Unknown style words are ignored, and a repeated word has no further
                        // effect because the flags are combined with OR.
                        switch (str.Trim().ToLower())
                        {
                            case "bold":
                                fontStyle |= FontInfo.Style.Bold;
                                break;
                            case "italic":
                                fontStyle |= FontInfo.Style.Italic;
                                break;
                            case "underline":
                                fontStyle |= FontInfo.Style.Underline;
                                break;
                        }
                    }

                    i++;
                }

                // An empty name or a size of 0 or less yields null, e.g. "Face" alone. A
                // non-numeric size, or a null value that fails in Split, is caught below and also
                // yields null.
                if (!String.IsNullOrEmpty(fontName) && fontSize > 0.0)
                    font = new FontInfoPref(new FontInfo(fontName, fontSize, fontStyle));
            }
            catch
            {
                font = null;
            }

            return font;
        }
        
        private void ImportAddressBooksData()
        {
            // Address books are imported first, then the name keywords.
            AddressPanelHelper.ImportCALROREX7AddressBooks();

            NameKeywordsLoader.LoadCALROREX7NameKeywords();
        }

        /// <summary>
        /// Imports CALROREX7 settings from registry.
        /// </summary>
        private void ImportCALROREX7Settings()
        {
            // rk is reused for two keys and closed after each one; a missing key skips its whole
            // group.
            RegistryKey rk = null;
            object obj = null;
            RegistryValueKind fieldType = RegistryValueKind.Unknown;

            #region Directories

            rk = Registry.CurrentUser.OpenSubKey("Software\\DYMO\\LabelWriter\\Directories");
            if (rk != null)
            {
                obj = rk.GetValue("Label Directory");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Label Directory");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Returns as soon as the conversion thread starts; the conversion goes
                            // on while the rest of the settings are imported.
                            ConvertCalrorex7LabelFiles(val);
                        }
                    }
                }
                
                rk.Close();
            }
            #endregion

            #region Settings

            rk = Registry.CurrentUser.OpenSubKey("Software\\DYMO\\LabelWriter\\Settings");
            if (rk != null)
            {
                #region Auto Print
                obj = rk.GetValue("Auto Print");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Auto Print");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Any non-empty value other than "0" turns the option on, e.g. "1" or
                            // "yes"; "0", even with spaces around it, turns it off.
                            Properties.Settings.Default.PasteButtonAutomaticallyPrint = val.Trim().ToLower() != "0";
                        }
                    }
                }
                #endregion

                #region Default Logo File
                obj = rk.GetValue("Default Logo File");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Default Logo File");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            Properties.Settings.Default.DefaultLogoFilePath = val;
                        }
                    }
                }
                #endregion

                #region Default Copy Count
                obj = rk.GetValue("Default Copy Count");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Default Copy Count");
                    if (fieldType == RegistryValueKind.DWord)
                    {
                        int val = (int)obj;
                        // A count of 0 or below is ignored, so the current default is kept.
                        if (val > 0)
                        {
                            Properties.Settings.Default.DefaultPrintCopies = val;
                        }
                    }
                }
                #endregion

                #region Default Return Address
                obj = rk.GetValue("Default Return Address");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Default Return Address");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // CALROREX7 stores the lines of the address separated by "|"; for example
                            // "A|B" becomes two lines.
                            Properties.Settings.Default.DefaultReturnAddress = val.Replace("|", "\r\n");
                        }
                    }
                }
                #endregion

                #region Display Rulers

                obj = rk.GetValue("Display Rulers");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Display Rulers");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Same rule as Auto Print: only "0" turns rulers off.
                            Properties.Settings.Default.ShowRulers = val.Trim().ToLower() != "0";
                        }
                    }
                }

                #endregion

                #region Load Last Used File

                obj = rk.GetValue("Load Last Used File");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Load Last Used File");
                    {
                        if (fieldType == RegistryValueKind.String)
                        {
                            string val = (string)obj;
                            // The startup label is read only when Load Last Used File is present
                            // and not "0".
                            if (!string.IsNullOrEmpty(val) && (val.Trim().ToLower() != "0"))
                            {

                                obj = rk.GetValue("Startup Label");
                                if (obj != null)
                                {
                                    fieldType = rk.GetValueKind("Startup Label");
                                    if (fieldType == RegistryValueKind.String)
                                    {
                                        string fileName = (string)obj;
                                        if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
                                        {
                                            // The target is a .label file with the same base name
                                            // in the same folder; e.g. C:\L\a.lwl gives
                                            // C:\L\a.label. A startup file that is already a
                                            // .label maps to itself and is used as it is.
                                            string lblFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + ".label");

                                            // The legacy file is converted only when no .label
                                            // file sits beside it yet; a null result or an
                                            // exception clears the name, and the start-with-file
                                            // setting is then left unchanged.
                                            if (!File.Exists(lblFileName))
                                            {
                                                try
                                                {
                                                    DieCutLabel oLabel = MainWindow.ConvertLegacyLabel(fileName);
                                                    if (oLabel != null)
                                                        oLabel.Save(lblFileName);
                                                    else
                                                        lblFileName = "";
                                                }
                                                catch
                                                {
                                                    lblFileName = "";
                                                }
                                            }

                                            if (!String.IsNullOrEmpty(lblFileName))
                                            {
                                                // set the always open file
                                                Properties.Settings.Default.LabelFileSettings.IsAlwaysStartWithFile =
                                                    true;
                                                Properties.Settings.Default.LabelFileSettings.AlwaysStartWithFileName
                                                    = lblFileName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Metric Units
                obj = rk.GetValue("Metric Units");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Metric Units");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // "0" selects English units and any other non-empty value Metric. Run
                            // later overwrites this with the region default unless the import
                            // checkbox is ticked.
                            if (val.Trim().ToLower() == "0")
                            {
                                Properties.Settings.Default.MeasurementUnits = MeasureUnits.English;
                            }
                            else
                                Properties.Settings.Default.MeasurementUnits = MeasureUnits.Metric;
                        }
                    }
                }
                #endregion

                #region Set Printer Mode
                obj = rk.GetValue("Set Printer Mode");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Set Printer Mode");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // "0" selects Text print quality and any other non-empty value Auto.
                            if (val.Trim().ToLower() == "0")
                            {
                                Properties.Settings.Default.LabelWriterPrintQuality = LabelWriterPrintQuality.Text;
                            }
                            else
                                Properties.Settings.Default.LabelWriterPrintQuality = LabelWriterPrintQuality.Auto;
                        }
                    }
                }
                #endregion

                #region Default Font

                obj = rk.GetValue("Default Font");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Default Font");
                    if (fieldType == RegistryValueKind.String)
                    {
                        string val = (string)obj;
                        if (!string.IsNullOrEmpty(val))
                        {
                            FontInfoPref newFont = FontFromString(val);
                            if (newFont != null)
                            {
                                // The parsed font also replaces CALROREXDefaults.LabelObjectFont;
                                // when parsing fails, neither is changed.
                                Properties.Settings.Default.DefaultObjectFont = newFont;
                                CALROREXDefaults.LabelObjectFont = Properties.Settings.Default.DefaultObjectFont.FontInfo;
                            }
                        }
                    }
                }
                #endregion

                #region Zoom

                obj = rk.GetValue("Zoom");
                if (obj != null)
                {
                    fieldType = rk.GetValueKind("Zoom");
                    if (fieldType == RegistryValueKind.DWord)
                    {
                        int val = (int)obj;
                        if (val > 0)
                        {
                            // Only the five listed percentages map to a factor, e.g. 150 gives
                            // 1.5. Any other positive value stores 0.0, and 0 or below leaves the
                            // setting unchanged.
                            switch (val)
                            {
                                case 50:
                                case 75:
                                case 100:
                                case 150:
                                case 200:
                                    Properties.Settings.Default.DesignZoom = (val) / 100.0; 
                                    break;
                                default:
                                    Properties.Settings.Default.DesignZoom = 0.0;
                                    break;
                            }
                        }

                    }

                }
                #endregion

                rk.Close();

           }

            #endregion
        }

        /// <summary>
        /// try converting CALROREX7 to CALROREX8 .label files in its own working thread
        /// </summary>
        /// <param name="calrorex7LabelFolder"></param>
        private static void ConvertCalrorex7LabelFiles(string calrorex7LabelFolder)
        {
            // Exceptions are caught inside the thread, because an unhandled exception on a thread
            // would end the process.
            Thread convertCalrorex7Thd = new Thread(delegate()
            {
                try
                {
                    ConvertCalrorex7LabelFilesOp(calrorex7LabelFolder);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("FirstrunImportPage.ConvertCalrorex7LabelFiles: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                }
            });
            // As a background thread it does not keep the process alive, so a conversion still
            // running when the app exits is cut short.
            convertCalrorex7Thd.IsBackground = true;
            convertCalrorex7Thd.Start();
        }

        /// <summary>
        /// convert all *.lwl files from Calrorex7LabelFolder to LabelFilesFolder
        /// </summary>
        private static void ConvertCalrorex7LabelFilesOp(string calrorex7LabelFolder)
        {
            // Converted files go to the configured label folder, or to App.LabelsFolder when none
            // is set; the folder is created if missing.
            string labelFolder = Properties.Settings.Default.LabelFilesFolder;
            if (string.IsNullOrEmpty(labelFolder))
                labelFolder = App.LabelsFolder;
            
            if (!Directory.Exists(labelFolder))
                Directory.CreateDirectory(labelFolder);

            // Only the top folder is searched. A missing CALROREX7 folder throws, which the thread's
            // catch traces.
            foreach (string fileName in Directory.GetFiles(calrorex7LabelFolder, "*.lwl"))
            {
                // Each file is converted independently, so one bad file does not stop the rest.
                ConvertCalrorex7LabelFile(fileName, labelFolder);
            }
        }

        /// <summary>
        /// try converting a single lwl file into .label file and write it into calrorex8LabelFolder
        /// </summary>
        private static void ConvertCalrorex7LabelFile(string calrorex7LabelFile, string calrorex8LabelFolder)
        {
            try
            {
                Trace.TraceInformation("FirstRunImportPage.ConvertCalrorex7LabelFile({0})", calrorex7LabelFile);
                
                DYMO.CALROREX.Legacy.LWLReader lwl = new DYMO.CALROREX.Legacy.LWLReader(calrorex7LabelFile);
                DYMO.CALROREX.Legacy.LWLConverter conv = new DYMO.CALROREX.Legacy.LWLConverter();
                DYMO.CALROREX.Legacy.CALROREX7LabelMappingResult lmr = conv.FindLabelInfo(lwl);

                if (lmr.LabelInfo == null)
                    throw new Exception("mappingResult.LabelInfo == null, unable to convert");

                DYMO.CALROREX.Runtime.DieCutLabel oLabel = null;
                if (lmr.CanOpen)
                {
                    oLabel = DYMO.CALROREX.Legacy.LWLConverter.Convert(lwl, lmr.LabelInfo, lmr.Param);
                }
                else if (lmr.CanConvert)
                {
                    Trace.TraceWarning("FirstRunImportPage.ConvertCalrorex7LabelFile(): the label file is discontinued, but still convert it");
                    oLabel = DYMO.CALROREX.Legacy.LWLConverter.Convert(lwl, lmr.LabelInfo, null);
                }
                else
                {
                    Trace.TraceWarning("FirstRunImportPage.ConvertCalrorex7LabelFile(): unable to open nor Convert calrorex7 label");
                }

                // The output keeps the legacy base name in the target folder; e.g. "Old.lwl"
                // becomes "Old.label".
                if (oLabel != null)
                    oLabel.Save(Path.Combine(calrorex8LabelFolder, Path.GetFileNameWithoutExtension(calrorex7LabelFile) + ".label"));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("FirstRunImportPage.ConvertCalrorex7LabelFile({0}, {1}): {2}", calrorex7LabelFile, calrorex8LabelFolder, ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }
        #endregion
    }
    #endregion //FirstrunImportPage
}
