/*
 * Connects a Word ribbon to the AddinUI label component: its buttons gather address text from the
 * active document into the component's address list, then print that list, open the component's
 * dialog, or run the component's address fixing and write the results back. Reading goes through
 * the AddAddress overloads, which clear nothing themselves; AddAddressFromDocument and
 * AddSelectionTextFromDocument clear the list first and then choose an overload from the selection
 * type. Writing goes through the SetAddress overloads, which share one running index passed by ref
 * so that entry N lands in the Nth non-blank place visited. All methods share the single AddinUI
 * instance that the AddinUI property creates on first use.
 */
using System;
using Microsoft.Office.Tools.Ribbon;
using DymoAddinUI;
using System.Windows.Forms;
using System.Diagnostics;
using BeldaRex.Properties;

namespace BeldaRex
{
    public partial class Ribbon1 : RibbonBase
    {
        /// <summary>
        /// InitializeComponent runs inside the LanguageSelector's using block, so that scope is
        /// still open while the designer code applies the ribbon's resources and is closed by
        /// Dispose once it returns.
        /// </summary>
        public Ribbon1()
            : base(Globals.Factory.GetRibbonFactory())
        {
            using (new LanguageSelector())
                InitializeComponent();
        }

        /// <summary>
        /// Raised by the AddinUI component when its configuration changes, so the Quick Print
        /// button tracks the EnableQuickPrint setting after Load has set its first value; a null
        /// configuration leaves the button as it is.
        /// </summary>
        private void AddinUI_OnConfigurationChanged(DymoAddinUI.DymoAddinUIConfiguration config)
        {
            if (config != null)
                this.QuickPrintBtn.Visible = config.EnableQuickPrint;
        }

        /// <summary>
        /// Maps each help source of the AddinUI component to the help context number handed back
        /// through the out parameter; any source not listed gets the same number as the options
        /// page.
        /// </summary>
        private void AddinUI_OnAddinUIHelp(DymoAddinUI.AddinUIHelpEventSource helpEventSource, out int helpContextID)
        {
            switch (helpEventSource)
            {
                case DymoAddinUI.AddinUIHelpEventSource.IDH_ADDINUI_OPTIONS:
                    helpContextID = 1022;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.IDH_ADDINUI_QUICKPRINTOPTIONS:
                    helpContextID = 1039;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.IDH_ADDINUI_PRINTPREVIEW:
                    helpContextID = 1037;
                    break;
                case DymoAddinUI.AddinUIHelpEventSource.IDH_ADDINUI_PRINT:
                    helpContextID = 1036;
                    break;
                default:
                    helpContextID = 1022;
                    break;
            }
        }

        /// <summary>
        /// Creates the component lazily on first access and returns the same instance every time
        /// after that, so Initialize runs and the two handlers are attached only once, inside the
        /// null check, never in duplicate.
        /// </summary>
        private DymoAddinUI.DymoAddinUI AddinUI
        {
            get
            {
                if (_dymoAddin == null)
                {
                    _dymoAddin = new DymoAddinUI.DymoAddinUI();
                    //Template initialization
                    DymoAddinUIInitParams initParams;
                    // The parameter block is declared without new, so the language requires all
                    // four fields to be assigned before Initialize can be given it.
                    initParams.useDataFormats = false;
                    initParams.showPasteBtn = false;
                    initParams.allowQuickPrintConfig = true;
                    initParams.showNoPrinterError = false;
                    _dymoAddin.Initialize("DymoWordAddin", Resources.IDS_ADDIN_NAME, initParams);

                    _dymoAddin.OnConfigurationChanged += new DymoAddinUI.ConfigChangedEventHandler(AddinUI_OnConfigurationChanged);
                    _dymoAddin.OnAddinUIHelp += new DymoAddinUI.AddinUIHelpEventHandler(AddinUI_OnAddinUIHelp);
                }
                return _dymoAddin;
            }
        }

        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            // Reading AddinUI here is the first access in the ribbon's life, so the component is
            // created and initialized as the ribbon loads; the Address Fixer button is shown only
            // when LocalizationSupport reports the US market region.
            this.QuickPrintBtn.Visible = this.AddinUI.Configuration.EnableQuickPrint;
            this.AddressFixerBtn.Visible = LocalizationSupport.IsUSMarketRegion;
        }

        // Adds a cleaned up string to the AddinUI payload
        private void AddAddress(string str)
        {
            Trace.TraceInformation("Enter AddAddress(string)");
            // Trim removes spaces, tabs, carriage returns and newlines at both ends, and an entry
            // that is empty after trimming is dropped, so blank cells or selections add nothing to
            // the list.
            string text = str.Trim();
            if (!string.IsNullOrEmpty(text) && AddinUI != null)
            {
                AddinUI.AddAddressEntry(text);
            }
            Trace.TraceInformation("Exit AddAddress(string)");
        }

        // Adds the text in the input Range to the AddinUI payload.  Strips off the funky extra bits at the end of the input text
        // Also treat any embedded 07 char as a \n
        private void AddAddress(Microsoft.Office.Interop.Word.Range range)
        {
            Trace.TraceInformation("Enter AddAddress(Range)");
            if (range != null)
            {
                // Word ends the text of a table cell with a character 7 mark, which Trim does not
                // treat as white space; turning it into a newline first lets Trim strip it, so a
                // cell holding "Main St" plus that mark adds "Main St".
                string text = range.Text.Replace((char)0x07, '\n');
                AddAddress(text);
            }
            Trace.TraceInformation("Exit AddAddress(Range)");
        }

        private void AddAddress(Microsoft.Office.Interop.Word.Cells cells)
        {
            Trace.TraceInformation("Enter AddAddress(Cells)");
            if (cells != null)
            {
                // Each cell of the selected range becomes its own entry, in the order Word
                // enumerates the Cells collection.
                foreach (Microsoft.Office.Interop.Word.Cell cell in cells)
                {
                    if (cell != null)
                        AddAddress(cell.Range);
                }
            }
            Trace.TraceInformation("Exit AddAddress(Cells)");
        }

        private void AddAddress(Microsoft.Office.Interop.Word.Table table)
        {
            Trace.TraceInformation("Enter AddAddress(Table)");
            if (table != null)
            {
                Microsoft.Office.Interop.Word.Rows rows = table.Rows;
                Microsoft.Office.Interop.Word.Columns cols = table.Columns;
                if (rows != null && cols != null)
                {
                    int nRows = rows.Count;
                    int nCols = cols.Count;

                    // Word table indexes are 1-based, so both loops run from 1 to the count
                    // inclusive; a 2 by 3 table is visited as (1,1), (1,2), (1,3), (2,1), (2,2),
                    // (2,3), giving up to six entries.
                    for (int row = 1; row <= nRows; ++row)
                    {
                        for (int col = 1; col <= nCols; ++col)
                        {
                            Microsoft.Office.Interop.Word.Cell cell = null;
                            // Rows times Columns can name grid positions that merged cells leave
                            // without a cell of their own; Cell then throws a COMException and
                            // that position is skipped, so a merged table yields fewer entries
                            // than the product.
                            try { cell = table.Cell(row, col); }
                            catch (System.Runtime.InteropServices.COMException) { continue; } // no cell at this position (merged cells)
                            if (cell != null)
                                AddAddress(cell.Range);
                        }
                    }
                }
            }
            Trace.TraceInformation("Exit AddAddress(Table)");
        }

        private void AddAddress(Microsoft.Office.Interop.Word.Tables tables)
        {
            Trace.TraceInformation("Enter AddAddress(Tables)");
            if (tables != null)
            {
                // Tables are read one after another in collection order, continuing the same
                // row-by-row order within each table.
                foreach (Microsoft.Office.Interop.Word.Table table in tables)
                {
                    AddAddress(table);
                }
            }
            Trace.TraceInformation("Exit AddAddress(Tables)");
        }

        // The Envelope Wizard is a docking window.  Use it to get the address from the
        // existing document without worrying about what's selected, etc.
        private string EnvelopeWizard()
        {
            Trace.TraceInformation("Enter EnvelopeWizard");
            string text = "";

            object wrap = true;
            object extract = false;
            object missing = Type.Missing;
            // The Saved flag is captured before the temporary envelope insertion so the flag can
            // be put back afterwards and that edit does not leave the document marked as changed.
            bool oldSaved = ThisAddIn.HostApplication.ActiveDocument.Saved;

            ThisAddIn.HostApplication.ScreenUpdating = false;

            Microsoft.Office.Interop.Word.Envelope envelope = ThisAddIn.HostApplication.ActiveDocument.Envelope;
            if (envelope != null)
            {
                // Get the Address from the document.
                envelope.Insert(
                    ref wrap,
                    ref missing,		// Envelope Address
                    ref missing,	// Return address
                    ref extract,
                    ref missing,	// Fax number
                    ref missing,	// Font name
                    ref missing,	// Size
                    ref missing,	// Delivery point bar code
                    ref missing,	// FIM
                    ref missing,	// Envelope height
                    ref missing,	// Envelope width
                    ref missing,	// Return line
                    ref missing,	// Feed location
                    ref missing,	// Delivery address X
                    ref missing,	// Delivery address Y
                    ref missing,	// Return address X
                    ref missing,	// Return address Y
                    ref missing,	// Delivery address rule
                    ref missing,	// Fit postal code
                    ref missing,	// Omit return address
                    ref missing,	// Rotation
                    ref missing,	// Bar code
                    ref missing,	// Add new page
                    ref missing,	// Effective page count
                    ref missing,	//Complete form
                    ref missing,	// Email address
                    ref missing,	// Use data form address
                    ref missing	// Confirm address postal codes
                    );

                // After Insert, Word has placed an envelope section holding the address it found
                // in the document; its Address range is read before that insertion is undone
                // below, and if the range is null the method returns an empty string.
                Microsoft.Office.Interop.Word.Range range = envelope.Address;
                if (range != null)
                {
                    text = range.Text;
                }
            }

            //  Sadly, the only way to undo this is to call the UI
            object nMissing = Type.Missing;
            // One Undo step removes the envelope section that Insert added, leaving the document
            // text as it was; screen updating was switched off above so the insert and removal are
            // not drawn.
            ThisAddIn.HostApplication.ActiveDocument.Undo(ref nMissing);
            ThisAddIn.HostApplication.ScreenUpdating = true;

            // Restoring the earlier Saved value keeps an unchanged document from prompting to save
            // because of the insert and undo above.
            ThisAddIn.HostApplication.ActiveDocument.Saved = oldSaved;
            Trace.TraceInformation("Exit EnvelopeWizard");
            return text;
        }



        // Adds all addresses in the document.
        // Returns true if there are actually some addresses
        private bool AddAddressFromDocument(bool useEnvelopeWizard)
        {
            Trace.TraceInformation("Enter AddAddressFromDocument");
            try
            {
                if (AddinUI != null)
                {
                    // Every call starts from an empty list, so the result reflects only what this
                    // call finds and never what an earlier button press collected.
                    AddinUI.ClearAllAddressEntries();
                }
                else
                {
                    return false;
                }

                // With no open documents there is no active window or selection to read, so the
                // method stops with the list already cleared and reports false.
                if (ThisAddIn.HostApplication.Documents.Count == 0)
                {
                    return false;
                }

                Microsoft.Office.Interop.Word.Window window = ThisAddIn.HostApplication.ActiveWindow;
                if (window != null)
                {
                    Microsoft.Office.Interop.Word.Document doc = ThisAddIn.HostApplication.ActiveDocument;
                    Microsoft.Office.Interop.Word.Selection sel = window.Selection;
                    if (sel != null)
                    {
                        // An insertion point inside a table gathers every table of the document,
                        // one entry per cell; outside a table it relies on the envelope wizard,
                        // and when the wizard is not allowed nothing is added.
                        if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionIP)
                        {
                            // Are we in a table?
                            object obj = sel.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdWithInTable);
                            // get_Information returns an object, so the value is checked to be a
                            // boxed bool and true before it is unboxed, and any other result
                            // counts as not in a table.
                            if ((obj != null) && (obj.GetType() == typeof(bool)) && ((bool)obj))
                            {
                                if (doc != null)
                                    AddAddress(doc.Tables);
                                else
                                    AddAddress(sel.Tables);
                            }
                            else
                            {
                                if (useEnvelopeWizard)
                                    AddAddress(EnvelopeWizard());
                            }
                        }
                        else if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionNormal)
                        {
                            // Highlighted a string or image
                            if (useEnvelopeWizard && sel.Tables.Count > 0)
                            {
                                // A highlighted range that includes a table goes to the envelope
                                // wizard when allowed, rather than taking the whole selected text,
                                // cell marks included, as one address.
                                AddAddress(EnvelopeWizard());
                            }
                            else
                            {
                                // The whole highlighted text becomes a single entry with its line
                                // breaks kept, so a three-line address selected at once stays one
                                // address; any other selection type inside a table adds one entry
                                // per selected cell.
                                AddAddress(sel.Text);
                            }
                        }
                        else if (true.Equals(sel.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdWithInTable)))
                        {
                            // Highlighted a table or series of cells
                            AddAddress(sel.Cells);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                throw ex;
            }

            Trace.TraceInformation("Exit AddAddressFromDocument");

            // The result is true only if at least one non-blank entry made it into the list, which
            // is what QuickPrint uses to decide between printing and showing a message.
            return AddinUI.GetAddressEntryCount() > 0 ? true : false;
        }

        // Adds the selected text to the AddinUI payload.  Ignores tables.
        private bool AddSelectionTextFromDocument()
        {
            // Clears the list, then adds the highlighted text as a single entry; an insertion
            // point adds nothing, so callers see false unless real text is selected.
            Trace.TraceInformation("Enter AddSelectionTextFromDocument");
            if (AddinUI != null)
                AddinUI.ClearAllAddressEntries();
            else
                return false;

            if (ThisAddIn.HostApplication.Documents.Count == 0)
            {
                return false;
            }

            Microsoft.Office.Interop.Word.Window window = ThisAddIn.HostApplication.ActiveWindow;
            if (window != null)
            {
                Microsoft.Office.Interop.Word.Document doc = ThisAddIn.HostApplication.ActiveDocument;
                Microsoft.Office.Interop.Word.Selection sel = window.Selection;
                if (sel != null)
                {
                    if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionIP)
                    {
                        // ignore tables
                    }
                    else if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionNormal)
                    {
                        // Highlighted a string or image
                        AddAddress(sel.Text);
                    }
                }
            }
            Trace.TraceInformation("Exit AddSelectionTextFromDocument");

            return AddinUI.GetAddressEntryCount() > 0 ? true : false;
        }

        /// <summary>
        /// Keeps the white space around the old text and puts the new text between it, so replacing
        /// a selection or a cell does not lose its surrounding line breaks or indentation.
        /// </summary>
        private string FormatAddressText(string oldText, string newText)
        {
            Trace.TraceInformation("Enter FormatAddressText");
            string text = oldText;
            string delim = " \t\r\n\r";
            string prefix = "";
            string suffix = "";

            // Collects the run of delimiter characters at the start, e.g. oldText "  12 Oak Rd\r"
            // gives the prefix "  ".
            for (int i = 0; i < text.Length; ++i)
            {
                if (delim.IndexOf(text[i]) < 0)
                    break;
                prefix += text[i];
            }

            // Collects the run of delimiter characters at the end, so the same example gives the
            // suffix "\r" and the result "  " + newText + "\r"; callers only pass text that is not
            // blank, so the two runs never cover the whole string.
            for (int i = text.Length - 1; i >= 0; --i)
            {
                if (delim.IndexOf(text[i]) < 0)
                    break;
                suffix = text[i] + suffix;
            }

            Trace.TraceInformation("Exit FormatAddressText");
            return prefix + newText + suffix;
        }

        // Replaces the text in the input Selection with the AddinUI's address text
        private void SetAddress(Microsoft.Office.Interop.Word.Selection selection, ref int addressEntryIndex)
        {
            Trace.TraceInformation("Enter SetAddress(Selection)");
            if (AddinUI != null && selection != null)
            {
                // Treat any embedded 07 char as a \n
                string text = selection.Text.Replace((char)0x07, '\n');
                // Blank selections are skipped without using an index, mirroring AddAddress, which
                // drops blank text, so read and write positions stay paired.
                if (!string.IsNullOrEmpty(text.Trim()))
                {
                    // The index is increased only when text is actually replaced, so the next
                    // non-blank place receives the next entry in the list.
                    selection.Text = FormatAddressText(selection.Text, AddinUI.GetAddressEntry(addressEntryIndex++));
                }
            }
            Trace.TraceInformation("Exit SetAddress(Selection)");
        }

        // Replaces the text in the input Range with the AddinUI's address text
        private void SetAddress(Microsoft.Office.Interop.Word.Range range, ref int addressEntryIndex)
        {
            Trace.TraceInformation("Enter SetAddress(Range)");
            if (AddinUI != null && range != null)
            {
                // Treat any embedded 07 char as a \n
                string text = range.Text.Replace((char)0x07, '\n');
                if (!string.IsNullOrEmpty(text.Trim()))
                {
                    // Same rule as for a selection: a cell that was blank when addresses were read
                    // took no entry, so it also takes none here.
                    range.Text = FormatAddressText(range.Text, AddinUI.GetAddressEntry(addressEntryIndex++));
                }
            }
            Trace.TraceInformation("Exit SetAddress(Range)");
        }

        private void SetAddress(Microsoft.Office.Interop.Word.Cells cells, ref int addressEntryIndex)
        {
            Trace.TraceInformation("Enter SetAddress(Cells)");
            if (cells != null)
            {
                foreach (Microsoft.Office.Interop.Word.Cell cell in cells)
                {
                    // The ref index carries across cells, so each non-blank cell receives the next
                    // entry in turn.
                    SetAddress(cell.Range, ref addressEntryIndex);
                }
            }
            Trace.TraceInformation("Exit SetAddress(Cells)");
        }

        private void SetAddress(Microsoft.Office.Interop.Word.Table table, ref int addressEntryIndex)
        {
            Trace.TraceInformation("Enter SetAddress(Table)");
            if (table != null)
            {
                Microsoft.Office.Interop.Word.Rows rows = table.Rows;
                Microsoft.Office.Interop.Word.Columns cols = table.Columns;
                if (rows != null && cols != null)
                {

                    // Walks row by row through each row's own Cells collection, which for a table
                    // without merges matches the row-major order that AddAddress(Table) used to
                    // read it.
                    foreach (Microsoft.Office.Interop.Word.Row row in rows)
                    {
                        SetAddress(row.Cells, ref addressEntryIndex);
                    }
                }
            }
            Trace.TraceInformation("Exit SetAddress(Table)");
        }

        private void SetAddress(Microsoft.Office.Interop.Word.Tables tables, ref int addressEntryIndex)
        {
            Trace.TraceInformation("Enter SetAddress(Tables)");
            if (tables != null)
            {
                // The shared index continues from one table into the next, matching the order in
                // which AddAddress(Tables) read them.
                foreach (Microsoft.Office.Interop.Word.Table table in tables)
                {
                    SetAddress(table, ref addressEntryIndex);
                }
            }
            Trace.TraceInformation("Exit SetAddress(Tables)");
        }

        // Copy all of the AddinUI's addresses into the current document
        // Selected text is replaced with the first address we find in the AddinUI, then the remaining text, inluding tables, is replaced
        // with remaining AddinUI addresses, in order
        private void UpdateAddressInDocument()
        {
            Trace.TraceInformation("Enter UpdateAddressInDocument");
            try
            {
                if (AddinUI != null)
                {
                    // Nothing is written when the list is empty or no document is open.
                    if (AddinUI.GetAddressEntryCount() == 0 || ThisAddIn.HostApplication.Documents.Count == 0)
                    {
                        return;
                    }
                }

                // We need to keep track of which address has been written to the doc
                int addressEntryIndex = 0;

                // The index starts at 0 and moves only forward, so addresses are written in the
                // same order in which they sit in the list.
                Microsoft.Office.Interop.Word.Window window = ThisAddIn.HostApplication.ActiveWindow;
                if (window != null)
                {
                    Microsoft.Office.Interop.Word.Document doc = ThisAddIn.HostApplication.ActiveDocument;
                    Microsoft.Office.Interop.Word.Selection sel = ThisAddIn.HostApplication.Selection;

                    if (sel != null)
                    {
                        // The branches follow the selection type: an insertion point inside a
                        // table writes to every table of the document, a highlighted range is
                        // replaced by the first entry only, and other selections write to the
                        // selected cells.
                        if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionIP)
                        {
                            // Are we in a table?
                            if (sel.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdWithInTable) != null)
                            {
                                // The preference by Word in the MailMerge labels operation is for the whole document,
                                // so do all of the tables
                                if (doc != null)
                                    SetAddress(doc.Tables, ref addressEntryIndex);
                                else
                                    SetAddress(sel.Tables, ref addressEntryIndex);
                            }
                        }
                        else if (sel.Type == Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionNormal)
                        {
                            // Highlighted a string or image
                            SetAddress(sel, ref addressEntryIndex);
                        }
                        else if (sel.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdWithInTable) != null)
                        {
                            // Highlighted a table or series of cells
                            SetAddress(sel.Cells, ref addressEntryIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                throw ex;
            }

            Trace.TraceInformation("Exit UpdateAddressInDocument");
        }

        /// <summary>
        /// The fixing flow uses only highlighted text: the selection is read as one entry, handed
        /// to the component for fixing, and written back only when AddressFixAddressList returns
        /// true.
        /// </summary>
        private void AddressFixDocument()
        {
            Trace.TraceInformation("Enter AddressFixDocument");
            if (AddinUI != null)
            {
                if (AddSelectionTextFromDocument())
                {
                    // Because AddSelectionTextFromDocument added an entry, the selection is a
                    // highlighted range, so the write-back takes the highlighted-range branch and
                    // replaces exactly that text.
                    if (AddinUI.AddressFixAddressList())
                    {
                        UpdateAddressInDocument();
                    }
                }
                else
                {
                    // Shown when nothing usable is selected, including an insertion point or a
                    // selection that is only white space.
                    MessageBox.Show(Resources.IDS_AF_NOSELECTION_CAPTION,
                        Resources.IDS_ADDIN_NAME,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
            }

            Trace.TraceInformation("Exit AddressFixDocument");
        }

        private void QuickPrint()
        {
            Trace.TraceInformation("Enter QuickPrint");
            // The envelope wizard is allowed here, so a cursor outside any table can still find an
            // address; printing starts only when at least one entry was collected.
            if (AddAddressFromDocument(true))
            {
                if (AddinUI != null)
                {
                    AddinUI.PrintAddressList((int)PrintMode.PrintMode_QuickPrint);
                }
            }
            else
            {
                MessageBox.Show(Resources.IDS_ERR_NOADDRFOUND,
                    Resources.IDS_ADDIN_NAME,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }

            Trace.TraceInformation("Exit QuickPrint");
        }

        private void ShowPrintUI()
        {
            // Add default from the document to populate the AddinUI dlg
            AddAddressFromDocument(true);

            // The dialog opens even when no address was found, with an empty list; the host
            // window's position and size are multiplied by 96/72 before the division, so a width
            // of 720 becomes 960 and 721 becomes 961 after integer truncation.
            if (AddinUI != null)
                AddinUI.ShowModal(true, ThisAddIn.HostApplication.Left * 96 / 72, ThisAddIn.HostApplication.Top * 96 / 72, ThisAddIn.HostApplication.Width * 96 / 72, ThisAddIn.HostApplication.Height * 96 / 72);
        }

        /// <summary>
        /// Each button handler runs its action inside a LanguageSelector using block, so the scope
        /// is closed again when the action returns or throws.
        /// </summary>
        private void AddressFixerBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (new LanguageSelector())
            {
                AddressFixDocument();
            }
        }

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

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base class releases
        /// the ribbon.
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
        /// Builds one tab holding one group with three buttons, applies each control's localized
        /// text from the resource manager, wires the click and Load handlers, and sets RibbonType
        /// so the ribbon appears with Word document windows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon1));
            this.DymoAddinTab = this.Factory.CreateRibbonTab();
            this.LabelWriterAddInTab = this.Factory.CreateRibbonGroup();
            this.AddressFixerBtn = this.Factory.CreateRibbonButton();
            this.QuickPrintBtn = this.Factory.CreateRibbonButton();
            this.PrintLabelBtn = this.Factory.CreateRibbonButton();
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
            this.AddressFixerBtn.Click += new RibbonControlEventHandler(this.AddressFixerBtn_Click);
            //
            // QuickPrintBtn
            //
            this.QuickPrintBtn.Image = global::BeldaRex.Properties.Resources.lw16;
            resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
            this.QuickPrintBtn.Name = "QuickPrintBtn";
            this.QuickPrintBtn.ShowImage = true;
            this.QuickPrintBtn.Click += new RibbonControlEventHandler(this.QuickPrintBtn_Click);
            //
            // PrintLabelBtn
            //
            this.PrintLabelBtn.Image = global::BeldaRex.Properties.Resources.lw16;
            resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
            this.PrintLabelBtn.Name = "PrintLabelBtn";
            this.PrintLabelBtn.ShowImage = true;
            this.PrintLabelBtn.Click += new RibbonControlEventHandler(this.PrintLabelBtn_Click);
            //
            // Ribbon1
            //
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.DymoAddinTab);
            this.Load += new RibbonUIEventHandler(this.Ribbon1_Load);
            this.DymoAddinTab.ResumeLayout(false);
            this.DymoAddinTab.PerformLayout();
            this.LabelWriterAddInTab.ResumeLayout(false);
            this.LabelWriterAddInTab.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds the one AddinUI instance, created by the AddinUI property and shared by every
        /// read, write, print and dialog call.
        /// </summary>
        private DymoAddinUI.DymoAddinUI _dymoAddin; // AddinUI reference
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the ribbon group that contains the three buttons, even though its name says tab.
        /// </summary>
        internal RibbonGroup LabelWriterAddInTab;
        internal RibbonButton AddressFixerBtn;
        public RibbonTab DymoAddinTab;
        internal RibbonButton QuickPrintBtn;
        internal RibbonButton PrintLabelBtn;
    }
}
