namespace RenvoRix
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using Microsoft.Office.Tools.Ribbon;
	using Microsoft.Office.Interop.Excel;
	using DYMO.SmartPaste;
	using DymoAddinUI;

	public class Ribbon1 : OfficeRibbon
	{
		#region members

		private const int ctSelectionRowLimit = 1000;

		// Addin User Interface
		private global::DymoAddinUI.DymoAddinUI _dymoAddin;
		#endregion

		#region ctor

		public Ribbon1()
		{
			using (new LanguageSelector())
			{
				InitializeComponent();
			}
		}
		#endregion

		#region Callbacks

		#region AddinUI events

		private void AddinUI_OnConfigurationChanged(DymoAddinUIConfiguration config)
		{
			if (config != null)
			{
				QuickPrintBtn.Visible = config.EnableQuickPrint;
			}
		}

		private void AddinUI_OnAddinUIHelp(AddinUIHelpEventSource helpEventSource, out int helpContextID)
		{
			switch (helpEventSource)
			{
				case AddinUIHelpEventSource.DymoAddinUIMain:
					helpContextID = 1023;
					break;

				case AddinUIHelpEventSource.DymoAddinUIFormattedText:
					helpContextID = 1038;
					break;

				case AddinUIHelpEventSource.DymoAddinUIDropZone:
					helpContextID = 1037;
					break;

				case AddinUIHelpEventSource.DymoAddinUIMultiplePrint:
					helpContextID = 1036;
					break;

				default:
					helpContextID = 1023;
					break;
			}
		}
		#endregion

		#region Ribbon1 

		private global::DymoAddinUI.DymoAddinUI AddinUI
		{
			get
			{
				if (_dymoAddin == null)
				{
					_dymoAddin = new global::DymoAddinUI.DymoAddinUI();

					DymoAddinUIInitParams dymoAddinUIInitParams;
					dymoAddinUIInitParams.useDataFormats = false;
					dymoAddinUIInitParams.showPasteBtn = false;
					dymoAddinUIInitParams.allowQuickPrintConfig = true;
					dymoAddinUIInitParams.showNoPrinterError = false;
					// Initialize the Copy Label UI and the DymoAddin ServerInterface.
					_dymoAddin.Initialize ("DymoExcelAddin", Properties.Resources.IDS_ADDIN_NAME, dymoAddinUIInitParams);

					// Register event listeners
					_dymoAddin.OnConfigurationChanged += new global::DymoAddinUI.ConfigChangedEventHandler(AddinUI_OnConfigurationChanged);
					_dymoAddin.OnAddinUIHelp += new global::DymoAddinUI.AddinUIHelpEventHandler(AddinUI_OnAddinUIHelp);
				}

				return _dymoAddin;
			}
		}
		#endregion
		#endregion

		#region Private Methods

		private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
		{
			QuickPrintBtn.Visible = AddinUI.Configuration.EnableQuickPrint;
		}

		private long CopySelectedCellsToString(out string strBuf)
		{
			Trace.TraceInformation("Enter CopySelectedCellsToString");
			long count = 0;
			strBuf = "";

			try
			{
				// Get selection range. May throw System.Runtime.InteropServices.InvalidComObjectException:
				// "COM object that has been separated from its underlying RCW cannot be used" exception,
				// normally workaround is to close/open excel.

				Range range = ThisAddIn.HostApplication.Selection as Range;

				if (range != null)
				{
					// A Range object can contain several Area objects. Range.Areas enumerates these
					// areas

					Areas areas = range.Areas;

					foreach (Range area in areas)
					{
						count += area.Rows.Count;
					}

					if (count <= ctSelectionRowLimit)
					{
						foreach (Range area in areas)
						{
							for (int r = 1; r <= area.Rows.Count; r++)
							{
								bool bEmptyRow = true;
								string oneRecord = "";

								int blankCellCount = 0;

								for (int c = 1; c <= area.Columns.Count - 1; c++)
								{
									Range cell = area.Cells[r, c] as Range;
									if (cell != null)
									{
										string textInCell = cell.Text as string;

										if (!string.IsNullOrEmpty(textInCell))
										{
											bEmptyRow = false;
											char quoteCh = '"';
											oneRecord = oneRecord + quoteCh + textInCell.Trim().Replace(""+quoteCh, SmartPaste.ctQuoteStr) + quoteCh + "\t";

											blankCellCount = 0;
										}
										else
										{
											oneRecord += "\t";
											blankCellCount++;
										}

										if (blankCellCount >= 20)
											break;
									}
								}

								{
									// last column
									Range cell = area.Cells[r, area.Columns.Count] as Range;
									if( cell != null)
									{
										string textInCell = cell.Text as string;
										if ( !string.IsNullOrEmpty(textInCell))
										{
											bEmptyRow = false;
											char quoteCh = '"';
											oneRecord = oneRecord + quoteCh + textInCell.Trim().Replace(""+quoteCh, SmartPaste.ctQuoteStr) + quoteCh + "\n";
										}
										else
										{
											oneRecord += "\n";
										}
									}
								}

								if ( !bEmptyRow) 
								{
									// append record row to strBuf
									strBuf = strBuf + oneRecord;
								}
							} // for r
						} // foreach area
					} // count <= ctSelectionRowLimit
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToString());
				throw ex;
			}

			Trace.TraceInformation("Exit CopySelectedCellsToString");
			return (count > ctSelectionRowLimit || !string.IsNullOrEmpty(strBuf)) ? count : 0;
		}

		private bool SmartPasteSelection(bool showBlankCellsError)
		{
			Trace.TraceInformation("Enter SmartPasteSelection");

			string requestString;
			long rowCount = CopySelectedCellsToString(out requestString);

			try
			{
				if (rowCount == 0 && showBlankCellsError == true)
				{
					// The selection doesn't contain any data.
					MessageBox.Show(Properties.Resources.IDS_ERR_NOSELECTION, Properties.Resources.IDS_ADDIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else if (rowCount > ctSelectionRowLimit)
				{
					// The selection exceeds the row limit.
					MessageBox.Show(String.Format(Properties.Resources.IDS_ERR_EXCEEDRANGE, ctSelectionRowLimit), Properties.Resources.IDS_ADDIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					// Store selection data as tab-delimited data in a recordset.
					SmartPaste m_SP = new SmartPaste();
					m_SP.ReadFromString (requestString);

					// Store the recordset in a list of strings.
					List<string> labelData = new List<string>();

					for (long i = 0; i < m_SP.GetLabelCount (); ++i)
					{
						labelData.Add (m_SP.GetLabel (i));
					}
					// Import the list of strings in to the Copy Label UI.
					if (labelData.Count > 0)
					{
						AddinUI.ClearAllAddressEntries();

						foreach (string s in labelData)
						{
							AddinUI.AddAddressEntry(s);
						}
						return true;
					}
					else
					{
						if (showBlankCellsError)
						{
							// The selected cell(s) are blank.
							MessageBox.Show(Properties.Resources.IDS_ERR_BLANKSELECTION, Properties.Resources.IDS_ADDIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToString());
				throw ex;
			}

			Trace.TraceInformation("Exit SmartPasteSelection");

			return false;
		}

		private void QuickPrint()
		{
			Trace.TraceInformation("Enter QuickPrint");

			// The print as table(QuickPrint) prints the current selection without a UI.
			if (SmartPasteSelection(true))
			{
				AddinUI.PrintAddressList(1);
			}

			Trace.TraceInformation("Exit QuickPrint");
		}

		private void ShowPrintUI()
		{
			Trace.TraceInformation("Enter ShowPrintUI");

			// Invokes the Copy Label UI (print as a series of labels).
			if (SmartPasteSelection(false))
			{
				if (ThisAddIn.HostApplication != null)
				{
					AddinUI.ShowModal(true, (int)(ThisAddIn.HostApplication.Left * 96 / 72), (int)(ThisAddIn.HostApplication.Top * 96 / 72), (int)(ThisAddIn.HostApplication.Width * 96 / 72), (int)(ThisAddIn.HostApplication.Height * 96 / 72));
				}
				else
				{
					AddinUI.ShowModal (false, 0, 0, 0, 0);
				}
			}

			Trace.TraceInformation("Exit ShowPrintUI");
		}

		#endregion

		#region Event Handlers
		private void QuickPrintBtn_Click(object sender, RibbonControlEventArgs e)
		{
			using (new LanguageSelector())
			{
				QuickPrint();
			}
		}

		private void PrintLabelBtn_Click(object sender, RibbonControlEventArgs e)
		{
			using (new LanguageSelector())
			{
				ShowPrintUI();
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		internal RibbonGroup group1;
		public RibbonTab DymoAddinTab;
		internal RibbonButton QuickPrintBtn;
		internal RibbonButton PrintLabelBtn;

		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon1));
			this.DymoAddinTab = new Microsoft.Office.Tools.Ribbon.RibbonTab();
			this.group1 = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
			this.QuickPrintBtn = new Microsoft.Office.Tools.Ribbon.RibbonButton();
			this.PrintLabelBtn = new Microsoft.Office.Tools.Ribbon.RibbonButton();
			this.DymoAddinTab.SuspendLayout();
			this.group1.SuspendLayout();
			this.SuspendLayout();
			// 
			// DymoAddinTab
			// 
			this.DymoAddinTab.Groups.Add(this.group1);
			resources.ApplyResources(this.DymoAddinTab, "DymoAddinTab");
			this.DymoAddinTab.Name = "DymoAddinTab";
			// 
			// group1
			// 
			this.group1.Items.Add(this.QuickPrintBtn);
			this.group1.Items.Add(this.PrintLabelBtn);
			resources.ApplyResources(this.group1, "group1");
			this.group1.Name = "group1";
			// 
			// QuickPrintBtn
			// 
			this.QuickPrintBtn.Image = global::RenvoRix.Properties.Resources.lw16;
			resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
			this.QuickPrintBtn.Name = "QuickPrintBtn";
			this.QuickPrintBtn.ShowImage = true;
			this.QuickPrintBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.QuickPrintBtn_Click);
			// 
			// PrintLabelBtn
			// 
			this.PrintLabelBtn.Image = global::RenvoRix.Properties.Resources.lw16;
			resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
			this.PrintLabelBtn.Name = "PrintLabelBtn";
			this.PrintLabelBtn.ShowImage = true;
			this.PrintLabelBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.PrintLabelBtn_Click);
			// 
			// Ribbon1
			// 
			this.Name = "Ribbon1";
			this.RibbonType = "Microsoft.Excel.Workbook";
			this.Tabs.Add(this.DymoAddinTab);
			this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.Ribbon1_Load);
			this.DymoAddinTab.ResumeLayout(false);
			this.DymoAddinTab.PerformLayout();
			this.group1.ResumeLayout(false);
			this.group1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection
	{
		internal Ribbon1 Ribbon1
		{
			get
			{
				return this.GetRibbon<Ribbon1>();
			}
		}
	}
}
