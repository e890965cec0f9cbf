/*
 * Maps help topic names to numeric ids and opens a compiled HTML help (.chm) file through Windows
 * Forms help, either at one topic, at its index or at its default page. The help file path is
 * worked out again on each read of HelpFile: it starts from the install location stored in the
 * registry, then falls back to the running assembly's folder or its code base, and adds a
 * "Documentation" subfolder and a file name that carries the culture from GetHelpCulture. The
 * parameterless Show opens an online help page when an internet connection is reported and uses
 * the local file otherwise. Each launch catches and traces exceptions rather than passing them to
 * the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace DYMO.CALROREX
{
	/// <summary>
	/// Convenience static class encapsulating the call to ShowHelp using the .chm help file for
	/// a specified topic id. 
	/// </summary>
	public static class CalrorexHelp
	{
		/// <summary>
		/// Topic ids for Show(int). Each value is sent to the help viewer as decimal text, so it
		/// must match a topic id mapped inside the .chm file.
		/// </summary>
		public const int CSH_DYMOLabel = 1;

		public const int AddressProperties = 1000;
		public const int AdvObjProperties = 1001;
		public const int BarcodeProperties = 1002;
		public const int QrBarcodeProperties = 1052;
        public const int Pdf417BarcodeProperties = 1067;
        public const int CircularTextProperties = 1003;
		public const int CounterProperties = 1004;
		public const int DateTimeProperties = 1005;
		public const int ImageProperties = 1006;
		public const int ShapeProperties = 1007;
		public const int TextProperties = 1008;   
		public const int AddressFixerPrefs = 1009;
		public const int UserInfoPrefs = 1010;
		public const int GeneralPrefs = 1011;
        public const int FilesAndFoldersPrefs = 1041;
        public const int FunctionalPrefs = 1043;
        public const int LWSettingsPrefs = 1012;
		public const int TapeSetPrefs = 1013;
		public const int MergePrint_1 = 1015;
		public const int MergePrint_2 = 1016;
		public const int MergePrint_3 = 1017;
		public const int MergePrint_4 = 1018;
        public const int ABImport_1 = 1019;
        public const int ABImport_2 = 1020;
        public const int ABImport_3 = 1021;
        public const int WordAddIn = 1022;
		public const int ExcelAddIn = 1023;
		public const int OutlookAddIn = 1024;
		public const int ACTAddIn = 1025;
		public const int Quick_PrintAddIn = 1026;
		public const int LabelsTab = 1027;
		public const int DesignerTab = 1030;
		public const int AddressBookTab = 1031;
		public const int AddressFixerDialog = 1032;
		public const int FontDialog = 1033;
		public const int NewAddressBookDialog = 1034;
		public const int OutlookAddInSettings = 1035;
		public const int AddInDataFormats = 1036;
		public const int AddInChangeLayout = 1037;
		public const int ExcelAddInSettings = 1038;
		public const int WordAddInSettings = 1039;
		public const int QuickPrintSettings = 1040;
        public const int InsertSymbolDialog = 1042;

        public const int BC_InvalidChar = 1046;
        public const int BC_TextTooLong = 1045;
        public const int BC_NoText = 1047;
        public const int BC_UnsupportedForm = 1054;
        public const int BC_NumbersOnly = 1029;
        public const int BC_EvenNumChar = 1014;
        public const int BC_ControlChar = 1048;
        public const int BC_UpperCaseOnly = 1044;
        public const int BC_NonASCIIchar = 1049;
        public const int BC_PostnetLength = 1052;
        public const int BC_LibraryLength = 1051;
		public const int BC_PlanetLength = 1053;
		
        public const int AlignObjectsDialog = 1028;
        public const int ResizeObjectsDialog = 1050;
		public const int ACTAddinLayout = 1055;
		public const int ACTAddinOptions = 1056;
        public const int ACTAddinDataForm = 1057;
        public const int UseBothRolls = 1060;

        public const int AB_Keywords = 1064;
        
        public const int TS_Options = 1052;
        public const int TS_FileManager = 1053;
        public const int TS_DownloadClipArt = 1065;
        public const int TS_ImportDownload = 1066;

        #region Methods

        /// <summary>
        /// Gives the culture code used both in the local file name and in the online address. A
        /// plain "en" becomes "en-US" only when the market region is US, so "en" with a US region
        /// gives dymolbl.en-US.chm, while "en" elsewhere or "de" is kept as it is.
        /// </summary>
        static string GetHelpCulture()
        {
            string selectedCulture = Properties.Settings.Default.CurrentCulture;
            if (selectedCulture == "en" && L10n.MarketRegion == DYMO.Common.MarketRegion.US)
            {
                selectedCulture = "en-US";
            }
            return selectedCulture;
        }

		/// <summary>
		/// Reads the registry and checks the file system again on every access. Returns an empty
		/// string when no usable folder is found, and callers pass that value straight to ShowHelp.
		/// </summary>
		internal static string HelpFile
		{
			get
			{
                // Registry.GetValue returns the given default, null, when the value is absent, and
                // returns null when the key itself does not exist.
                object appFolderRegValue = Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Uninstall\DYMO Label v.8",
                        "InstallLocation", null);
                Trace.TraceInformation("appFolderRegValue: {0}", appFolderRegValue);

                string appFolder = string.Empty;
                string docsPath = string.Empty;
                if (appFolderRegValue != null)
                {
                    appFolder = appFolderRegValue.ToString();
                }

                // A registry entry that is blank or names a folder that no longer exists falls
                // back to the folder of the running assembly.
                if (string.IsNullOrEmpty(appFolder) || !Directory.Exists(appFolder))
                {
                    appFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    docsPath = Path.Combine(appFolder, "Documentation");

                    // This will be the case if we are debugging in visual studio in our dev branch.
                    if (!Directory.Exists(docsPath))
                    {
                        // CodeBase is a URI, so only an absolute file URI is turned into a local
                        // folder. Any other kind leaves the assembly-location folder and its
                        // Documentation path as they were.
                        Uri uriCodeBase = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                        if (uriCodeBase.IsAbsoluteUri && uriCodeBase.IsFile)
                        {
                            appFolder = Path.GetDirectoryName(uriCodeBase.LocalPath);
                            docsPath = Path.Combine(appFolder, "Documentation");
                        }
                    }

                }
                else
                {
                    docsPath = Path.Combine(appFolder, "Documentation");
                }
                Trace.TraceInformation("appFolder: {0}", appFolder);

                // Only the application folder is tested here. The Documentation folder and the
                // .chm file are not checked, so the returned path can name a file that does not
                // exist.
                if (string.IsNullOrEmpty(appFolder) || !Directory.Exists(appFolder))
                {
                    Trace.TraceError("Could not find neither CALROREX v.8 install location nor exe location.");
                    return string.Empty;
                }

                // For example, culture "fr" gives <appFolder>\Documentation\dymolbl.fr.chm.
                string helpPath = Path.Combine(docsPath, string.Format("dymolbl.{0}.chm", GetHelpCulture()));
                Trace.TraceInformation("CalrorexHelp.HelpFile: {0}", helpPath);
				return helpPath;
			}
		}

		/// <summary>
		/// Launch the .chm help window at the given topic.
		/// </summary>
		public static void Show(int topicId)
		{
			try
			{
				// HelpNavigator.TopicId makes the viewer resolve the id text against the numeric
				// topic map compiled into the file. A null parent means the help window has no
				// owner control.
				System.Windows.Forms.Help.ShowHelp(null, HelpFile,
					System.Windows.Forms.HelpNavigator.TopicId, topicId.ToString());
			}
			catch (Exception ex)
			{
				Trace.TraceError("Could not show help {0}", ex.Message);
			}
		}

		/// <summary>
		/// Launch the .chm help window.
		/// </summary>
		public static void ShowIndex()
		{
			try
			{
				// The Index navigator with no keyword opens the help file at its index tab.
				System.Windows.Forms.Help.ShowHelp(null, HelpFile,
					System.Windows.Forms.HelpNavigator.Index, null);
			}
			catch (Exception ex)
			{
				Trace.TraceError("Could not show help {0}", ex.Message);
			}
		}

		/// <summary>
		/// Launch the .chm help window at the default topic (no third param)
		/// </summary>
        public static void Show()
        {
            // There is an online help now instead of the local help file. If there is no internet connection, then
            // local help file will be displayed.
            if (DYMO.Common.InternetUtils.IsInternetConnected())
            {
                // Uses the same culture code as the local file name, so online and offline help
                // choose the same language.
                string languageCode = GetHelpCulture();

                UiUtils.ShowInBrowserUI(string.Format(
                    "http://help.example/calrorex/help/win/{0}/dymolblTOC.htm", languageCode));
            }
            else
            {
                try
                {
                    // Offline fallback opens the local file at its default page, without a
                    // navigator or topic.
                    System.Windows.Forms.Help.ShowHelp(null, HelpFile);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Could not show help {0}", ex.Message);
                }
            }
        }


        #endregion
	}
}
