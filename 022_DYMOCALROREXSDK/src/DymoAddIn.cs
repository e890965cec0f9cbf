/*
 * Exposes a COM object, registered under a fixed class GUID and ProgId, whose members forward
 * label-file, printing, recently-used-file, smart-paste, stream and proxy calls to an
 * ISDKDymoAddin engine created by a new DymoHighLevelSDK when the object is built. Each forwarding
 * method first writes its own name to System.Diagnostics.Trace, then hands back the engine's
 * result unchanged; the two properties skip that trace line. Arguments declared long are narrowed
 * to int before being passed on. Because the class implements IDymoAddin6, which inherits down to
 * IDymoAddIn, one instance answers callers written against any interface in that chain.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.SDK.CALROREX7SDK;

namespace DYMO.CALROREX.SDK
{
    /// <summary>
    /// COM-facing class for the add-in interface chain; every member logs its name and hands on
    /// to the high-level SDK engine.
    /// </summary>
    [
        Guid("09DAFAE2-8EB0-11D2-8E5D-00A02415E90F"),
        ComVisible(true),
        ProgId("Dymo.DymoAddIn")
    ]
    public class DymoAddIn : IDymoAddin6
    {
        #region private data and constructor
        /// <summary>
        /// The high-level SDK engine, shared with DymoLabels: both work on its current label.
        /// </summary>
        private readonly ISDKDymoAddin _addin = new DymoHighLevelSDK().DymoAddin;

        /// <summary>
        /// Runs ReadSettings once per instance; C# field initializers run before the constructor
        /// body, so the engine field is already set when ReadSettings starts.
        /// </summary>
        public DymoAddIn()
        {
            this.ReadSettings();
        }

        /// <summary>
        /// The finalizer runs WriteSettings on the garbage collector's finalizer thread, at a time
        /// no caller controls and possibly not at all when the process ends, so anything added to
        /// WriteSettings must not rely on other managed objects that may already be finalized.
        /// </summary>
        ~DymoAddIn()
        {
            this.WriteSettings();
        }

        /// <summary>
        /// Called from the constructor before any COM client can reach the object, so whatever it
        /// sets up is in place for the first call.
        /// </summary>
        protected void ReadSettings()
        {
        }

        /// <summary>
        /// Called from the finalizer, after the last COM reference is gone.
        /// </summary>
        protected void WriteSettings()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// FileName is not checked or changed here, so a null or empty name reaches the engine as
        /// it is.
        /// </summary>
        public bool Open(string FileName)
        {
            Trace.TraceInformation("method: Open()");
            return _addin.Open(FileName);
        }

        public bool Save()
        {
            Trace.TraceInformation("method: Save()");
            return _addin.Save();
        }

        public bool SaveAs(string FileName)
        {
            Trace.TraceInformation("method: SaveAs()");
            return _addin.SaveAs(FileName);
        }

        /// <summary>
        /// Prints the current label on the current printer; false when no label is loaded.
        /// </summary>
        public bool Print(long Copies, bool bShowDialog)
        {
            Trace.TraceInformation("method: Print()");
            // A (int) cast of a long keeps only the low 32 bits in an unchecked context, so Copies
            // = 5 passes as 5 and 4294967301 would also arrive as 5; the other long arguments
            // below are narrowed the same way.
            return _addin.Print((int)Copies, bShowDialog);
        }

        // deprecated
        public void Hide()
        {
            // Only the warning is written; nothing is hidden, so a caller gets a no-op.
            Trace.TraceWarning("deprecated method: Hide()");
        }

        // deprecated
        public void Show()
        {
            Trace.TraceWarning("deprecated method: Show()");
        }

        // deprecated
        public void SysTray(bool State)
        {
            // State is ignored; the call only writes the warning.
            Trace.TraceWarning("deprecated method: SysTray()");
        }

        // deprecated
        public void Quit()
        {
            // Nothing is closed or released here; the engine lives as long as this object does.
            Trace.TraceWarning("deprecated method: Quit()");
        }

        public string FileName
        {
            get 
            {
                // Read from the engine on every access instead of being cached, so it reflects the
                // engine's value at the moment of the read.
                return _addin.CurrentFileName;
            }
            
        }

        /// <summary>
        /// The COM long arguments are passed on as int.
        /// </summary>
        public bool SelectPrinter(string Printer)
        {
            Trace.TraceInformation("method: SelectPrinter()");
            // The printer name passes through as given and the boolean result is the engine's own.
            return _addin.SelectPrinter(Printer);
        }

        public string GetDymoPrinters()
        {
            Trace.TraceInformation("method: GetDymoPrinters()");
            return _addin.GetDymoPrinters();
        }

        public string GetMRULabelFiles()
        {
            Trace.TraceInformation("method: GetMRULabelFiles()");
            return _addin.GetMRULabelFiles();
        }

        public bool Open2(string FileName)
        {
            Trace.TraceInformation("method: Open2()");
            return _addin.Open2(FileName);
        }

        public long GetMRULabelFileCount()
        {
            Trace.TraceInformation("method: GetMRULabelFileCount()");
            return _addin.GetMRULabelFileCount();
        }

        public string GetMRULabelFileName(long Index)
        {
            Trace.TraceInformation("method: GetMRULabelFileName()");
            // Index is narrowed to int like Copies in Print; how an out-of-range index is handled
            // is decided by the engine.
            return _addin.GetMRULabelFileName((int)Index);
        }

        public bool OpenMRULabelFile(long Index)
        {
            Trace.TraceInformation("method: OpenMRULabelFile()");
            return _addin.OpenMRULabelFile((int)Index);
        }

        public bool OpenMRULabelFileByName(string FileName)
        {
            Trace.TraceInformation("method: OpenMRULabelFileByName()");
            return _addin.OpenMRULabelFileByName(FileName);
        }

        public bool Print2(long Copies, bool bShowDlg, long Tray)
        {
            Trace.TraceInformation("method: Print2()");
            // Copies and Tray are both narrowed to int, while bShowDlg passes through unchanged.
            return _addin.Print2((int)Copies, bShowDlg, (int)Tray);
        }

        public long GetCurrentPaperTray()
        {
            Trace.TraceInformation("method: GetCurrentPaperTray()");
            return _addin.GetCurrentPaperTray();
        }

        public void StartPrintJob()
        {
            Trace.TraceInformation("method: StartPrintJob()");
            // This class keeps no record of an open job, so pairing StartPrintJob with
            // EndPrintJob, and any Print or Print2 calls between them, is left to the caller and
            // the engine.
            _addin.StartPrintJob();
        }

        public void EndPrintJob()
        {
            Trace.TraceInformation("method: EndPrintJob()");
            _addin.EndPrintJob();
        }

        public bool IsTwinTurboPrinter(string PrinterName)
        {
            Trace.TraceInformation("method: IsTwinTurboPrinter()");
            return _addin.IsTwinTurboPrinter(PrinterName);
        }

        public string GetCurrentPrinterName()
        {
            Trace.TraceInformation("method: GetCurrentPrinterName()");
            return _addin.GetCurrentPrinterName();
        }

        public bool SmartPasteFromClipboard()
        {
            Trace.TraceInformation("method: SmartPasteFromClipboard()");
            return _addin.SmartPasteFromClipboard();
        }

        public bool SmartPasteFromFile(string FileName)
        {
            Trace.TraceInformation("method: SmartPasteFromFile()");
            return _addin.SmartPasteFromFile(FileName);
        }

        public bool SmartPasteFromString(string StrBuf)
        {
            Trace.TraceInformation("method: SmartPasteFromString()");
            return _addin.SmartPasteFromString(StrBuf);
        }

        public bool OpenURL(string URLFileName)
        {
            Trace.TraceInformation("method: OpenURL()");
            return _addin.OpenURL(URLFileName);
        }

        public bool OpenStream(object Buffer)
        {
            Trace.TraceInformation("method: OpenStream()");
            // Buffer passes on as a plain object with no type check here; what it may hold is
            // decided by the engine.
            return _addin.OpenStream(Buffer);
        }

        public object SaveStream()
        {
            Trace.TraceInformation("method: SaveStream()");
            // The object the engine produced goes back to the COM caller unchanged.
            return _addin.SaveStream();
        }

        public void SetupProxySettings(string protocol, string serverName, long Port, string proxyBypass, string userName, string password)
        {
            Trace.TraceInformation("method: SetupProxySettings()");
            // Only Port is narrowed to int; the user name and password are neither traced nor
            // stored by this class.
            _addin.SetupProxySettings(protocol, serverName, (int)Port, proxyBypass, userName, password);
        }

        public void ClearProxySettings()
        {
            Trace.TraceInformation("method: ClearProxySettings()");
            _addin.ClearProxySettings();
        }

        public bool proxyBypass
        {
            get
            {
                // Both accessors go straight to the engine's ProxyBypass and, unlike the methods,
                // write no trace line.
                return _addin.ProxyBypass;
            }
            set
            {
                _addin.ProxyBypass = value;
            }
        }

        public bool IsPrinterOnline(string PrinterName)
        {
            Trace.TraceInformation("method: IsPrinterOnline()");
            return _addin.IsPrinterOnline(PrinterName);
        }

        public void SetGraphicsAndBarcodePrintMode(bool isModeOn)
        {
            Trace.TraceInformation("method: SetGraphicsAndBarcodePrintMode()");
            _addin.SetGraphicsAndBarcodePrintMode(isModeOn);
        }
        #endregion
    }
}
