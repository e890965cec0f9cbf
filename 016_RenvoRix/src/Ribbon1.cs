using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DYMO.SmartPaste;
using DymoAddinUI;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using RenvoRix.Properties;
using Excel = Microsoft.Office.Interop.Excel;

namespace RenvoRix
{
    public partial class Ribbon1 : RibbonBase, OfficeRibbon
    {
        #region private

        private const int ctSelectionRowLimit = 1000;

        private DymoAddinUI.DymoAddinUI _dymoAddin = null;
        private DymoAddinUI.DymoAddinUI AddinUI
        {
            get 
            {
                if (_dymoAddin == null)
                {
                    _dymoAddin = new DymoAddinUI.DymoAddinUI();
                    DymoAddinUIInitParams config;
                    config.useDataFormats = false;
                    config.showPasteBtn = false;
                    config.allowQuickPrintConfig = true;
                    config.showNoPrinterError = false;
                    _dymoAddin.Initialize("DymoExcelAddin", Resources.IDS_ADDIN_NAME, config);
                    _dymoAddin.OnConfigurationChanged += new ConfigChangedEventHandler(AddinUI_OnConfigurationChanged);
                    _dymoAddin.OnAddinUIHelp += new AddinUIHelpEventHandler(AddinUI_OnAddinUIHelp);
                }
                return _dymoAddin;
            }
        }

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
                case AddinUIHelpEventSource.IDH_ADDINUI_QUICKPRINTOPTIONS:
                    helpContextID = 1038;
                    break;

                case AddinUIHelpEventSource.IDH_ADDINUI_PRINTPREVIEW:
                    helpContextID = 1037;
                    break;

                case AddinUIHelpEventSource.IDH_ADDINUI_PRINT:
                    helpContextID = 1036;
                    break;

                default:
                    helpContextID = 1023;
                    break;
            }
        }

        #endregion private

        #region public
        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            QuickPrintBtn.Visible = AddinUI.Configuration.EnableQuickPrint;
        }

        /// <summary>
        /// Copy the selected cells to string
        /// </summary>
        /// <returns>number of rows</returns>
        private long CopySelectedCellsToString(out string strBuf)
        {
            Trace.TraceInformation("Enter CopySelectedCellsToString");
            long i = 0;
            strBuf = "";
            try
            {
                Range s = ThisAddIn.HostApplication.Selection as Range;
                if (s != null)
                {
                    Excel.Areas _SelectedAreas = s.Areas;
                    foreach (Excel.Range eachRange in _SelectedAreas)
                    {
                        i += eachRange.Rows.Count;
                    }
                    Excel.Range cell;
                    string str, stradd;
                    int j, k, l;
                    bool isEmpty;
                    if (i <= ctSelectionRowLimit)
                    {
                        foreach (Excel.Range eachRange in _SelectedAreas)
                        {
                            for (j = 1; j <= eachRange.Rows.Count; j++)
                            {
                                isEmpty = true;
                                stradd = "";
                                k = 0;
                                for (l = 1; l <= eachRange.Columns.Count - 1; l++)
                                {
                                    cell = eachRange.Cells[j, l] as Range;
                                    if (cell != null)
                                    {
                                        str = cell.Text as string;
                                        if (!String.IsNullOrEmpty(str))
                                        {
                                            isEmpty = false;
                                            stradd += "\"" + str.Trim().Replace("\"", SmartPaste.ctQuoteStr) + "\"" + "\t";
                                            k = 0;
                                        }
                                        else
                                        {
                                            stradd += "\t";
                                            k += 1;
                                        }
                                        if (k >= 20) break;
                                    }
                                }
                                cell = eachRange.Cells[j, eachRange.Columns.Count] as Range;
                                if (cell != null)
                                {
                                    str = cell.Text as string;
                                    if (!String.IsNullOrEmpty(str))
                                    {
                                        isEmpty = false;
                                        stradd += "\"" + str.Trim().Replace("\"", SmartPaste.ctQuoteStr) + "\"" + "\n";
                                    }
                                    else
                                    {
                                        stradd += "\n";
                                    }
                                }
                                if (!isEmpty) strBuf += stradd;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                throw e;
            }
            Trace.TraceInformation("Exit CopySelectedCellsToString");
            return (String.IsNullOrEmpty(strBuf) && i <= ctSelectionRowLimit) ? 0 : i;
        }

        /// <summary>
        /// Smart paste the selection
        /// </summary>
        private bool SmartPasteSelection(bool showBlankCellsError)
        {
            Trace.TraceInformation("Enter SmartPasteSelection");
            string strBuf;
            long numOfRows = CopySelectedCellsToString(out strBuf);
            try
            {
                if( numOfRows == 0 && showBlankCellsError)
                {
                    System.Windows.Forms.MessageBox.Show(RenvoRix.Properties.Resources.IDS_ERR_NOSELECTION, RenvoRix.Properties.Resources.IDS_ADDIN_NAME,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (numOfRows > ctSelectionRowLimit)
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(RenvoRix.Properties.Resources.IDS_ERR_EXCEEDRANGE, ctSelectionRowLimit), RenvoRix.Properties.Resources.IDS_ADDIN_NAME,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    DYMO.SmartPaste.SmartPaste smartPaste = new DYMO.SmartPaste.SmartPaste();
                    smartPaste.ReadFromString(strBuf);
                    List<string> addressList = new List<string>();
                    for (long nLabel = smartPaste.GetLabelCount(), nIndex = 0;
                        nIndex < nLabel; nIndex++)
                    {
                        addressList.Add(smartPaste.GetLabel(nIndex));
                    }
                    if (addressList.Count > 0)
                    {
                        AddinUI.ClearAllAddressEntries();
                        foreach (string addr in addressList)
                        {
                            AddinUI.AddAddressEntry(addr);
                        }
                        return true;
                    }
                    else if (showBlankCellsError)
                    {
                        System.Windows.Forms.MessageBox.Show(RenvoRix.Properties.Resources.IDS_ERR_BLANKSELECTION, RenvoRix.Properties.Resources.IDS_ADDIN_NAME,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else return true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                throw e;
            }
            Trace.TraceInformation("Exit SmartPasteSelection");
            return false;
        }

        /// <summary>
        /// Quick print button click handler
        /// </summary>
        private void QuickPrint()
        {
            Trace.TraceInformation("Enter QuickPrint");
            if (SmartPasteSelection(true)) AddinUI.PrintAddressList((int)PrintMode.PrintMode_QuickPrint);
            Trace.TraceInformation("Exit QuickPrint");
        }

        /// <summary>
        /// Smart paste with ui handler
        /// </summary>
        private void ShowPrintUI()
        {
            Trace.TraceInformation("Enter ShowPrintUI");
            if (SmartPasteSelection(false))
            {
                if (ThisAddIn.HostApplication != null)
                {
                    AddinUI.ShowModal(true, 
                        (int)(ThisAddIn.HostApplication.Left * 96.0 / 72.0), (int)(ThisAddIn.HostApplication.Top * 96.0 / 72.0),
                        (int)(ThisAddIn.HostApplication.Width * 96.0 / 72.0), (int)(ThisAddIn.HostApplication.Height * 96.0 / 72.0));
                }
                else
                {
                    AddinUI.ShowModal(false, 0, 0, 0, 0);
                }
            }
            Trace.TraceInformation("Exit ShowPrintUI");
        }
        #endregion public

        #region implmentation of OfficeRibbon
        #region ButtonClick
        private void QuickPrintBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (DymoAddinUI.LanguageSelector lang = new LanguageSelector())
            {
                QuickPrint();
            }
        }

        private void PrintLabelBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (DymoAddinUI.LanguageSelector lang = new LanguageSelector())
            {
                ShowPrintUI();
            }
        }
        #endregion ButtonClick

        #region Implementation of OfficeRibbon

        public OfficeRibbon Ribbon {
            get { return this; } 
        }

        object OfficeRibbon.Context
        {
            get { return base.Context; }
        }

        bool OfficeRibbon.Global
        {
            get { return base.Global; }
            set { base.Global = value; }
        }

        RibbonOfficeMenu OfficeRibbon.OfficeMenu
        {
            get { return base.OfficeMenu; }
        }

        string OfficeRibbon.RibbonId
        {
            get { return base.RibbonId; }
        }

        bool OfficeRibbon.StartFromScratch
        {
            get
            {
                return base.StartFromScratch;
            }
            set
            {
                base.StartFromScratch = value;
            }
        }

        System.Collections.Generic.IList<RibbonTab> OfficeRibbon.Tabs
        {
            get { return base.Tabs; }
        }

        string OfficeRibbon.RibbonType
        {
            get
            {
                return base.RibbonType;
            }
            set
            {
                base.RibbonType = value;
            }
        }

        event EventHandler OfficeRibbon.Close
        {
            add { base.Close += value; }
            remove { base.Close -= value; }
        }

        event RibbonUIEventHandler OfficeRibbon.Load
        {
            add { base.Load += value; }
            remove { base.Load -= value; }
        }

        event RibbonLoadImageEventHandler OfficeRibbon.LoadImage
        {
            add { base.LoadImage += value; }
            remove { base.LoadImage -= value; }
        }
        #endregion Implementation of OfficeRibbon

        #region Implementation of Pre-baked RibbonComponent

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.ResumeLayout"]/*' />
        void RibbonComponent.ResumeLayout(bool a)
        {
            base.ResumeLayout(a);
        }
        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.PerformDynamicLayout"]/*' />
        void RibbonComponent.PerformDynamicLayout()
        {
            base.PerformDynamicLayout();
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.PerformLayout"]/*' />
        void RibbonComponent.PerformLayout()
        {
            base.PerformLayout();
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.ResumeLayout1"]/*' />
        void RibbonComponent.ResumeLayout()
        {
            base.ResumeLayout();
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.SuspendLayout"]/*' />
        void RibbonComponent.SuspendLayout()
        {
            base.SuspendLayout();
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.Parent"]/*' />
        RibbonComponent RibbonComponent.Parent
        {
            get { return base.Parent; }
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.RibbonUI"]/*' />
        Microsoft.Office.Core.IRibbonUI RibbonComponent.RibbonUI
        {
            get { return base.RibbonUI; }
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.Tag"]/*' />
        object RibbonComponent.Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }

        /// <include file='doc\RibbonBase.uex' path='docs/doc[@for="RibbonComponent.Name"]/*' />
        string RibbonComponent.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }


        #endregion Implementation of Pre-baked RibbonComponent
        #endregion implmentation of OfficeRibbon
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase, RibbonReadOnlyCollection
    {
        internal Ribbon1 Ribbon1
        {
            get { return this.GetRibbon<Ribbon1>(); }
        }

        IRibbonExtension RibbonReadOnlyCollection.GetRibbon(Type ribbonType)
        {
            return base.GetRibbon(ribbonType);
        }

        System.Collections.Generic.IList<IRibbonExtension> RibbonReadOnlyCollection.GetRibbonContextCollection(object context, Type ribbonType)
        {
            return base.GetRibbonContextCollection(context, ribbonType);
        }
    }
}
