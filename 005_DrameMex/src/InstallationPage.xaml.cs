/*
 * Installs a network label printer found through DNS-SD. Start builds a model name from the
 * resolved TXT records, searches the INF files beneath the executable's folder for a matching
 * driver, then starts a worker thread. The worker installs the driver, adds a raw port pointing at
 * the resolved host name or first IP address, and adds the printer on that port. Success and
 * failure both reach the UI only through ErrorMessage, which is set by SetErrorState on the
 * dispatcher thread; that call also re-enables going back.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using DYMO.Interop.Bonjour;
using DYMO.Interop.Winspool;
using DYMO.Interop.SetupAPI;

namespace DrameMex
{
	/// <summary>
	/// Interaction logic for InstallationPage.xaml
	/// </summary>
	public partial class InstallationPage : WizardPageBase
	{
		#region Member variables

		private PrinterData	_printerData;
		private string _errorMessage;
		private Thread _installThread;
		private string _infFile;
		private string _modelName;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor for installation page
		/// </summary>
		public InstallationPage(PrinterData data)
			: base()
		{
			_printerData = data;

			InitializeComponent();
			// The page starts locked. Only SetErrorState later enables going back, and this page
			// never enables advancing.
			CanAdvance = false;
			CanGoBack = false;
		}

		#endregion

		#region WizardPageBase implementation

		public override bool Start()
		{
			NotifyPropertyChanged("PrinterName");

			InstallProgressText.Text = string.Format(InstallationPageLoc.Install_Progress_1, PrinterName);

			// Returning through SetErrorState means no worker thread is started. The page then
			// shows the message and lets the user go back.
			if (_printerData.ResolveData == null)
			{
				return SetErrorState(InstallationPageLoc.Error_NoResolveData);
			}

			string mfg = _printerData.ResolveData.TxtRecords.GetValue("usb_MFG");
			string mdl = _printerData.ResolveData.TxtRecords.GetValue("usb_MDL");
			
			if (mfg == null || mdl == null)
			{
				if (_printerData.ResolveData.FullName.Contains(@"DYMO\032LabelManager\032Wireless\032PnP"))
				{
					// MAC - fix for MAC issue - for some LWPnP MAC printers there was no 'usb_' records in DNS-SD entry
					mfg = @"DYMO";
					mdl = "LabelManager Wireless PnP";
				}
			}

			// USB records are joined with a space, so mfg "A" and mdl "B" give "A B". Otherwise
			// the product record is used, with one pair of surrounding parentheses removed, so
			// "(X)" becomes "X".
			if (mfg != null && mdl != null)
			{
				_modelName = string.Format("{0} {1}", mfg, mdl);
			}
			else
			{
				_modelName = _printerData.ResolveData.TxtRecords.GetValue("product");
				if (_modelName != null && _modelName.StartsWith("(") && _modelName.EndsWith(")"))
				{
					_modelName = _modelName.Remove(_modelName.Length - 1, 1).Remove(0, 1);
				}
			}

			// A manufacturer is still required even when the product record supplied the model,
			// because FileContainsModel matches on it.
			if (mfg == null || _modelName == null)
			{
				return SetErrorState(InstallationPageLoc.Error_NoPrinterData);
			}

			string mainPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			string programFolder = System.IO.Path.GetDirectoryName(mainPath);
			// Every .inf file in the folder and all its subfolders is tried in enumeration order,
			// and the first one that lists both the manufacturer and the model is used.
			var infFiles = Directory.EnumerateFiles(programFolder, "*.inf", SearchOption.AllDirectories);

			foreach (var file in infFiles)
			{
				if (FileContainsModel(file, mfg, _modelName))
				{
					_infFile = file;
					break;
				}
			}

			if (_infFile == null)
			{
				// When no file matches, a bundled INF path is used instead. Only its existence is
				// checked; whether it lists the model is not.
				_infFile = System.IO.Path.Combine(programFolder, "Drivers", "CALROREX", "DYMO.inf");
				if (!File.Exists(_infFile))
				{
					return SetErrorState(InstallationPageLoc.Error_NoDriverForModel);
				}
			}

			_installThread = new Thread(new ThreadStart(InstallRawPrinterProc));
			// Copying the cultures makes the localized strings formatted on the worker match the
			// UI language.
			_installThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			_installThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			_installThread.Start();

			return true;
		}

		#endregion

		/// <summary>
		/// This is the page's single way to publish a result message. It sets ErrorMessage, enables
		/// Back and returns false, so Start can return its result directly.
		/// </summary>
		bool SetErrorState(string message)
		{
			ErrorMessage = message;
			CanGoBack = true;
			return false;
		}

		void InstallRawPrinterProc()
		{
			string printerName = string.Empty;

			// Install driver
			try
			{
				// Any exception in these WinSpool steps skips the remaining steps and goes to the
				// catch block. Steps already completed are not reversed.
				WinSpool.InstallDriver(_modelName, _infFile);

				// Install printer port
				string portMonitorName = null;

				if (portMonitorName == null)
				{
					portMonitorName = "lq";	// this is default
				}

				string target;
				if (_printerData.UseHostName)
                {
                    target = _printerData.ResolveData.HostTarget;
                }
                else
                {
                    target = _printerData.ResolveData.IpAddresses[0];
                }
				
				// remove redundant dot at end of host name
				if (target.EndsWith("."))
				{
					target = target.Remove(target.Length - 1);
				}

				// The port number comes from the resolved service record. The resulting PortName
				// is reused when the printer is added.
				RawPortDataProvider rawPort = new RawPortDataProvider(portMonitorName, target, (int)_printerData.ResolveData.Port);
				WinSpool.AddPrinterPort(rawPort);

				printerName = _printerData.CustomName.Trim();
				// A custom name that is blank or only whitespace falls back to the model name.
				if (string.IsNullOrEmpty(printerName))
				{
					printerName = _modelName;
				}

				string printerComment = _printerData.ResolveData.TxtRecords.GetValue("note");
				if (printerComment == null)
					printerComment = string.Empty;

				RawPrinterDataProvider rawPrinter = new RawPrinterDataProvider(_modelName, printerName, rawPort.PortName, printerComment);
				WinSpool.AddPrinterW(rawPrinter);
			}
			catch (Exception)
			{
				// printerName is still empty here if the failure happened before it was assigned.
				string errorMessage = string.Format(InstallationPageLoc.Install_Error_1, printerName);
				// Invoke runs the delegate on the UI thread and blocks the worker until it
				// finishes. This matters because ErrorMessage raises PropertyChanged for bound
				// controls.
				Dispatcher.Invoke((Action<string>)delegate(string s) { SetErrorState(s); }, errorMessage);
				return;
			}

			string successMessage = string.Format(InstallationPageLoc.Install_Success_1, printerName);
			Dispatcher.Invoke((Action<string>)delegate(string s) { SetErrorState(s); }, successMessage);
		}


		/// <summary>
		/// Returns true when the INF has a Manufacturer line whose first field matches
		/// manufacturerName case-insensitively, with "hewlett-packard" treated as "HP", and one of
		/// that line's model sections has a line whose first field equals modelName. A file that
		/// cannot be opened as an INF counts as no match.
		/// </summary>
		bool FileContainsModel(string fileName, string manufacturerName, string modelName)
		{
			InfFile infFile = null;
			try
			{
				infFile = new InfFile(fileName);
			}
			catch (Exception)
			{
				return false;
			}

			var manLine = infFile.FindFirstLine("Manufacturer");
			if (manLine != null)
			{
                do
				{
					string manufacturer = manLine.GetStringField(0);
					if (string.Compare(manufacturer, "hewlett-packard", true) == 0)
					{
						manufacturer = "HP";
					}

					if (string.Compare(manufacturer, manufacturerName, true) == 0)
					{
						string str = manLine.GetLineText();
						if (str != null)
						{
							string[] sections = str.Split(',');
							for (int i = 0; i < sections.Length; i++)
							{
								// The first comma piece names the models section, and each later
								// piece is appended after a dot, so "Models,NTamd64" tries
								// "Models" and then "Models.NTamd64".
								string section = (i == 0 ? sections[0] : sections[0] + "." + sections[i]);
								// Sections that are missing or have no lines are skipped.
								int lineCount = infFile.GetLineCount(section);
								if (lineCount > 0)
								{
									var modelsLine = infFile.FindFirstLine(section);
									if (modelsLine != null)
									{
										do
										{
											string model = modelsLine.GetStringField(0);
											if (string.Compare(modelName, model, true) == 0)
											{
												return true;
											}
										} while (modelsLine.FindNextLine());
									}
								}
							}
						}
					}													
				} while (manLine.FindNextLine());
			}

			return false;
		}
		#region Properties

		public string ErrorMessage
		{
			get { return _errorMessage; }
			// Raising the change event lets the bound UI show the message. The worker thread
			// reaches this setter only through the dispatcher.
			set { _errorMessage = value; NotifyPropertyChanged("ErrorMessage"); }
		}

		public string PrinterName
		{
			// Returns CustomName as stored, untrimmed, unlike the name actually given to the
			// installed printer.
			get { return _printerData.CustomName; }
		}

		#endregion
	}
}
