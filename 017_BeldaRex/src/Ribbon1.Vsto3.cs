using System;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;

namespace BeldaRex
{
    public class Ribbon1 : OfficeRibbon
    {
        private DymoAddinUI.DymoAddinUI _dymoAddin; // AddinUI reference

        public Ribbon1()
        {
            using (DymoAddinUI.LanguageSelector lSelector = new DymoAddinUI.LanguageSelector()) // Change UI to en-us to make resource strings being set properly for AddinUI.
            {
                InitializeComponent();
            }
        }
        // DymoAddinUI event handlers
        void AddinUI_OnConfigurationChanged(DymoAddinUI.DymoAddinUIConfiguration config)
        {
            if (config != null)
            {
                this.QuickPrintBtn.Visible = config.EnableQuickPrint;
            }
        }
        void AddinUI_OnAddinUIHelp(DymoAddinUI.AddinUIHelpEventSource helpEventSource, out int helpContextID)
        {
            switch (helpEventSource) //Range must be 1001 to 4999
            {
                case DymoAddinUI.AddinUIHelpEventSource.MainDlg:
                    helpContextID = 1022;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.OpenDlg:
                    helpContextID = 1039;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.SaveDlg:
                    helpContextID = 1037;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.AddrListDlg:
                    helpContextID = 1036;
                    break;
                default:
                    helpContextID = 1022;
                    break;
            }
        }
        DymoAddinUI.DymoAddinUI AddinUI
        {
            get
            {
                if (this._dymoAddin == null)
                {
                    _dymoAddin = new DymoAddinUI.DymoAddinUI();
                    DymoAddinUI.DymoAddinUIInitParams initParams = new DymoAddinUI.DymoAddinUIInitParams();
                    initParams.useDataFormats = false;
                    initParams.showPasteBtn = false;
                    initParams.allowQuickPrintConfig = true;
                    initParams.showNoPrinterError = false;
                    _dymoAddin.Initialize("DymoWordAddin", Properties.Resources.IDS_ADDIN_NAME, initParams);
                    // Event Handler registration
                    _dymoAddin.OnConfigurationChanged += new DymoAddinUI.ConfigChangedEventHandler(AddinUI_OnConfigurationChanged);
                    _dymoAddin.OnAddinUIHelp += new DymoAddinUI.AddinUIHelpEventHandler(AddinUI_OnAddinUIHelp);
                }
                return this._dymoAddin;
            }
        }

        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            this.QuickPrintBtn.Visible = this.AddinUI.Configuration.EnableQuickPrint;
            this.AddressFixerBtn.Visible = DymoAddinUI.LocalizationSupport.IsUSMarketRegion; // support US only
        }

		#region Add address entry methods

        void AddAddress(string str)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddress(string)");

            string value = str.Trim();
            if (!String.IsNullOrEmpty(value) && (AddinUI != null)) AddinUI.AddAddressEntry(value);

            System.Diagnostics.Trace.TraceInformation("Exit AddAddress(string)");
        }
        void AddAddress(Word.Range range)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddress(Range)");

            if (range != null)
            {
                string value = range.Text.Replace('\x0007','\n');
                AddAddress(value);
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddAddress(Range)");
        }
        void AddAddress(Word.Cells cells)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddress(Cells)");

            if (cells != null)
            {
                foreach (Word.Cell cell in cells)
                {
                    if (cell != null) AddAddress(cell.Range);
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddAddress(Cells)");
        }
        void AddAddress(Word.Table table)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddress(Table)");

            if (table != null)
            {
                Word.Rows rows = table.Rows;
                Word.Columns columns = table.Columns;
                if ((rows != null) && (columns != null))
                {
                    int rowsCount = rows.Count;
                    int colsCount = columns.Count;
                    for (int row = 1; row <= rowsCount; row++)
                    {
                        for (int col = 1; col <= colsCount; col++)
                        {
                            Word.Cell cell = null;
                            try { cell = table.Cell(row, col); }
                            catch (System.Runtime.InteropServices.COMException) { continue; } // no cell at this position (merged cells)
                            if (cell != null) AddAddress(cell.Range);
                        }
                    }
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddAddress(Table)");
        }
        void AddAddress(Word.Tables tables)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddress(Tables)");

            if (tables != null)
            {
                foreach (Word.Table table in tables)
                {
                    AddAddress(table);
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddAddress(Tables)");
        }
        string EnvelopeWizard()
        {
            System.Diagnostics.Trace.TraceInformation("Enter EnvelopeWizard");

            string address = "";

            object nomove = true;
            object missing = Type.Missing;
            object dialog = false;

            bool bSaved = ThisAddIn.HostApplication.ActiveDocument.Saved;

            ThisAddIn.HostApplication.ScreenUpdating = false;

            // Use Envelope Wizard to get addresse info
            Word.Envelope envelope = ThisAddIn.HostApplication.ActiveDocument.Envelope;
            if (envelope != null)
            {
                envelope.Insert(ref nomove, ref missing, ref missing, ref dialog, 
                    ref missing, ref missing, ref missing, ref missing, ref missing, 
                    ref missing, ref missing, ref missing, ref missing, ref missing, 
                    ref missing, ref missing, ref missing, ref missing, ref missing, 
                    ref missing, ref missing, ref missing, ref missing, ref missing, 
                    ref missing, ref missing, ref missing, ref missing
                    );

                Word.Range rng = envelope.Address;
                if (rng != null) address = rng.Text;
            }

            ThisAddIn.HostApplication.ActiveDocument.Undo(ref missing);
            ThisAddIn.HostApplication.ScreenUpdating = true;

            // Restore Document's saved state
            ThisAddIn.HostApplication.ActiveDocument.Saved = bSaved;
            
            System.Diagnostics.Trace.TraceInformation("Exit EnvelopeWizard");

            return address;
        }
        bool AddAddressFromDocument(bool useEnvelopeWizard)
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddAddressFromDocument");

            try
            {
                // Clear AddressList
                if (AddinUI != null) 
                    AddinUI.ClearAllAddressEntries();
                else 
                    return false;

                if (ThisAddIn.HostApplication.Documents.Count == 0) 
                    return false;

                Word.Window activeWindow = ThisAddIn.HostApplication.ActiveWindow;
                if (activeWindow != null)
                {
                    Word.Document doc = (Word.Document)ThisAddIn.HostApplication.ActiveDocument;
                    Word.Selection selection = activeWindow.Selection;
                    if (selection != null)
                    {
                        if (selection.Type == Word.WdSelectionType.wdSelectionIP)
                        {
                            Object oInTable = selection.get_Information(Word.WdInformation.wdWithInTable);
                            if ((oInTable != null) && (oInTable.GetType() == typeof(bool)) && ((bool)oInTable))
                            {
                                if (doc != null) 
                                    AddAddress(doc.Tables);
                                else
                                    AddAddress(selection.Tables);
                            }
                            else
                            {
                                // use envelope wizard for no err for small selection
                                if (useEnvelopeWizard) AddAddress(EnvelopeWizard());
                            }
                        }
                        else if (selection.Type == Word.WdSelectionType.wdSelectionNormal) // Selection.Range.Text=Chr(13)+Chr(7)
                        {
                            if (useEnvelopeWizard && (selection.Tables.Count > 0))
                            {
                                AddAddress(EnvelopeWizard());
                            }
                            else
                            {
                                AddAddress(selection.Text);
                            }
                        }
                        else if (true.Equals(selection.get_Information(Word.WdInformation.wdWithInTable)))
                        {
                            // selectionTable in IP or block
                            AddAddress(selection.Cells);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrow to allow the calling routine to trap the exception
                System.Diagnostics.Trace.TraceError(ex.ToString());
                throw (ex);
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddAddressFromDocument");

            return (AddinUI.GetAddressEntryCount() > 0);
        }
        bool AddSelectionTextFromDocument()
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddSelectionTextFromDocument");

            // Clear AddressList
            if (AddinUI != null) 
                AddinUI.ClearAllAddressEntries();
            else 
                return false;

            if (ThisAddIn.HostApplication.Documents.Count == 0) 
                return false;

            Word.Window activeWindow = ThisAddIn.HostApplication.ActiveWindow;
            if (activeWindow != null)
            {
                Word.Document doc = (Word.Document)ThisAddIn.HostApplication.ActiveDocument;
                Word.Selection selection = activeWindow.Selection;
                if (selection != null)
                {
                    if (selection.Type == Word.WdSelectionType.wdSelectionIP)
                    {
                        ;
                    }
                    else if (selection.Type == Word.WdSelectionType.wdSelectionNormal) // Selection.Range.Text=Chr(13)+Chr(7)
                    {
                        AddAddress(selection.Text);
                    }
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddSelectionTextFromDocument");

            return (AddinUI.GetAddressEntryCount() > 0);
        }

        #endregion Add address entry methods

		#region Update address entry methods

        string FormatAddressText(string oldText, string newText)
        {
            System.Diagnostics.Trace.TraceInformation("Enter FormatAddressText");

            string strOldText = oldText;
            string strBlank = " \t\r\n\r";
            string prefixBlank = "";
            string suffixBlank = "";
            int i;
            for (i = 0; i < strOldText.Length; i++)
            {
                if (strBlank.IndexOf(strOldText[i]) < 0) break;
                else prefixBlank += strOldText[i];
            }
            for (i = strOldText.Length - 1; i >= 0; i--)
            {
                if (strBlank.IndexOf(strOldText[i]) < 0) break;
                else suffixBlank = strOldText[i] + suffixBlank;
            }

            System.Diagnostics.Trace.TraceInformation("Exit FormatAddressText");

            return prefixBlank + newText + suffixBlank;
        }
        void SetAddress(Word.Selection selection, ref int addressEntryIndex)
        {
            System.Diagnostics.Trace.TraceInformation("Enter SetAddress(Selection)");

            if ((AddinUI != null) && (selection != null))
            {
                string text = selection.Text.Replace('\x0007', '\n');
                if (!String.IsNullOrEmpty(text.Trim())) 
                    selection.Text = FormatAddressText(selection.Text, AddinUI.GetAddressEntry(addressEntryIndex++));
            }

            System.Diagnostics.Trace.TraceInformation("Exit SetAddress(Selection)");
        }
        void SetAddress(Word.Range range, ref int addressEntryIndex)
        {
            System.Diagnostics.Trace.TraceInformation("Enter SetAddress(Range)");

            if ((AddinUI != null) && (range != null))
            {
                string text = range.Text.Replace('\x0007','\n');
                if (!String.IsNullOrEmpty(text.Trim())) 
                    range.Text = FormatAddressText(range.Text, AddinUI.GetAddressEntry(addressEntryIndex++));
            }

            System.Diagnostics.Trace.TraceInformation("Exit SetAddress(Range)");
        }
        void SetAddress(Word.Cells cells, ref int addressEntryIndex)
        {
            System.Diagnostics.Trace.TraceInformation("Enter SetAddress(Cells)");

            if (cells != null)
            {
                foreach (Word.Cell cell in cells)
                {
                    SetAddress(cell.Range, ref addressEntryIndex);
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit SetAddress(Cells)");
        }
        void SetAddress(Word.Table table, ref int addressEntryIndex)
        {
            System.Diagnostics.Trace.TraceInformation("Enter SetAddress(Table)");

            if (table != null)
            {
                Word.Rows rows = table.Rows;
                Word.Columns columns = table.Columns;
                if ((rows != null) && (columns != null))
                {
                    foreach (Word.Row row in rows)
                    {
                        SetAddress(row.Cells, ref addressEntryIndex);
                    }
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit SetAddress(Table)");
        }
        void SetAddress(Word.Tables tables, ref int addressEntryIndex)
        {
            System.Diagnostics.Trace.TraceInformation("Enter SetAddress(Tables)");

            if (tables != null)
            {
                foreach (Word.Table table in tables)
                {
                    SetAddress(table, ref addressEntryIndex);
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit SetAddress(Tables)");
        }
        void UpdateAddressInDocument()
        {
            System.Diagnostics.Trace.TraceInformation("Enter UpdateAddressInDocument");

            try
            {
                if (AddinUI != null)
                {
                    if ((AddinUI.GetAddressEntryCount() == 0)
                        || (ThisAddIn.HostApplication.Documents.Count == 0))
                    {
                        return;
                    }
                }

                int addressEntryIndex = 0;

                Word.Window activeWindow = ThisAddIn.HostApplication.ActiveWindow;
                if (activeWindow != null)
                {
                    Word.Document doc = (Word.Document)ThisAddIn.HostApplication.ActiveDocument;
                    Word.Selection selection = ThisAddIn.HostApplication.Selection;
                    if (selection != null)
                    {
                        if (selection.Type == Word.WdSelectionType.wdSelectionIP)
                        {
                            if (selection.get_Information(Word.WdInformation.wdWithInTable) != null)
                            {
                                if (doc != null) 
                                    SetAddress(doc.Tables, ref addressEntryIndex);
                                else
                                    SetAddress(selection.Tables, ref addressEntryIndex);
                            }
                        }
                        else if (selection.Type == Word.WdSelectionType.wdSelectionNormal) // Selection.Range.Text=Chr(13)+Chr(7)
                        {
                            SetAddress(selection, ref addressEntryIndex);
                        }
                        else if (selection.get_Information(Word.WdInformation.wdWithInTable) != null)
                        {
                            // selectionTable in IP or block
                            SetAddress(selection.Cells, ref addressEntryIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrow to allow the calling routine to trap the exception
                System.Diagnostics.Trace.TraceError(ex.ToString());
                throw (ex);
            }

            System.Diagnostics.Trace.TraceInformation("Exit UpdateAddressInDocument");
        }

        #endregion Update address entry methods

        void AddressFixDocument()
        {
            System.Diagnostics.Trace.TraceInformation("Enter AddressFixDocument");

            if (AddinUI != null)
            {
                if (AddSelectionTextFromDocument())
                {
                    if (AddinUI.AddressFixAddressList())
                    {
                        // Update Label in Document
                        UpdateAddressInDocument();
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.IDS_AF_NOSELECTION_CAPTION, Properties.Resources.IDS_ADDIN_NAME, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }

            System.Diagnostics.Trace.TraceInformation("Exit AddressFixDocument");
        }
        void QuickPrint()
        {
            System.Diagnostics.Trace.TraceInformation("Enter QuickPrint");

            if (AddAddressFromDocument(true))
            {
                if (AddinUI != null)
                {
                    AddinUI.PrintAddressList(1);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.IDS_ERR_NOADDRFOUND, Properties.Resources.IDS_ADDIN_NAME, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }

            System.Diagnostics.Trace.TraceInformation("Exit QuickPrint");
        }
        void ShowPrintUI()
        {
            // Purpose: Allow to edit AddressList
            AddAddressFromDocument(true);
            if (AddinUI != null)
            {
                AddinUI.ShowModal(true,
                    ThisAddIn.HostApplication.Left * 96 / 72,
                    ThisAddIn.HostApplication.Top * 96 / 72,
                    ThisAddIn.HostApplication.Width * 96 / 72,
                    ThisAddIn.HostApplication.Height * 96 / 72);
            }
        }
        #region Ribbon ui event handlers

        private void AddressFixerBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (DymoAddinUI.LanguageSelector lSelector = new DymoAddinUI.LanguageSelector()) // Change UI to en-us to make resource strings being set properly for AddinUI.
            {
                AddressFixDocument();
            }
        }

        private void QuickPrintBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (DymoAddinUI.LanguageSelector lSelector = new DymoAddinUI.LanguageSelector()) // Change UI to en-us to make resource strings being set properly for AddinUI.
            {
                QuickPrint();
            }
        }

        private void PrintLabelBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (DymoAddinUI.LanguageSelector lSelector = new DymoAddinUI.LanguageSelector()) // Change UI to en-us to make resource strings being set properly for AddinUI.
            {
                ShowPrintUI();
            }
        }

        #endregion Ribbon ui event handlers

        #region Component Designer generated code

        /// <summary>
        /// Required component designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        internal RibbonGroup LabelWriterAddInTab;
        internal RibbonButton AddressFixerBtn;
        public RibbonTab DymoAddinTab;
        internal RibbonButton QuickPrintBtn;
        internal RibbonButton PrintLabelBtn;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon1));
            this.DymoAddinTab = new RibbonTab();
            this.LabelWriterAddInTab = new RibbonGroup();
            this.AddressFixerBtn = new RibbonButton();
            this.QuickPrintBtn = new RibbonButton();
            this.PrintLabelBtn = new RibbonButton();
            this.DymoAddinTab.SuspendLayout();
            this.LabelWriterAddInTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // DymoAddinTab
            // 
            this.DymoAddinTab.Groups.Add(this.LabelWriterAddInTab);
            resources.ApplyResources(this.DymoAddinTab, "DymoAddinTab");
            this.DymoAddinTab.Name = "DymoAddinTab";
            // 
            // LabelWriterAddInTab
            // 
            this.LabelWriterAddInTab.Items.Add(this.AddressFixerBtn);
            this.LabelWriterAddInTab.Items.Add(this.QuickPrintBtn);
            this.LabelWriterAddInTab.Items.Add(this.PrintLabelBtn);
            resources.ApplyResources(this.LabelWriterAddInTab, "LabelWriterAddInTab");
            this.LabelWriterAddInTab.Name = "LabelWriterAddInTab";
            // 
            // AddressFixerBtn
            // 
            this.AddressFixerBtn.Image = global::BeldaRex.Properties.Resources.af16;
            resources.ApplyResources(this.AddressFixerBtn, "AddressFixerBtn");
            this.AddressFixerBtn.Name = "AddressFixerBtn";
            this.AddressFixerBtn.ShowImage = true;
            this.AddressFixerBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.AddressFixerBtn_Click);
            // 
            // QuickPrintBtn
            // 
            this.QuickPrintBtn.Image = global::BeldaRex.Properties.Resources.lw16;
            resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
            this.QuickPrintBtn.Name = "QuickPrintBtn";
            this.QuickPrintBtn.ShowImage = true;
            this.QuickPrintBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.QuickPrintBtn_Click);
            // 
            // PrintLabelBtn
            // 
            this.PrintLabelBtn.Image = global::BeldaRex.Properties.Resources.lw16;
            resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
            this.PrintLabelBtn.Name = "PrintLabelBtn";
            this.PrintLabelBtn.ShowImage = true;
            this.PrintLabelBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.PrintLabelBtn_Click);
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.DymoAddinTab);
            this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.Ribbon1_Load);
            this.DymoAddinTab.ResumeLayout(false);
            this.DymoAddinTab.PerformLayout();
            this.LabelWriterAddInTab.ResumeLayout(false);
            this.LabelWriterAddInTab.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class ThisRibbonCollection : RibbonReadOnlyCollection
    {
        internal Ribbon1 Ribbon1
        {
            get { return this.GetRibbon<Ribbon1>(); }
        }
    }
}
