using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.SDK
{
    /// <summary>
    /// COM-facing class for the add-in interface chain; only Open, Save, SaveAs and Print touch
    /// label state, every other member logs its name and returns a fixed default.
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
        /// Null until Open succeeds; Open sets it back to null when the load returns nothing, so
        /// Print and SaveAs then report false.
        /// </summary>
        private DYMO.CALROREX.Runtime.Label _currentLabel = null;
        /// <summary>
        /// Kept in step with _currentLabel by Open and SaveAs; an empty name makes Save return
        /// false even when a label is loaded.
        /// </summary>
        private string _currentLabelFileName = String.Empty;

        public DymoAddIn()
        {
            this.ReadSettings();
        }

        /// <summary>
        /// Runs on the finalizer thread at an unpredictable time, so settings persistence here must
        /// not depend on other managed objects still being alive.
        /// </summary>
        ~DymoAddIn()
        {
            this.WriteSettings();
        }

        protected void ReadSettings()
        {
        }

        protected void WriteSettings()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false rather than throwing when the file fails to load, because COM callers
        /// expect a status flag; the error goes to the trace log.
        /// </summary>
        public bool Open(string FileName)
        {
            // open label from file
            Trace.TraceInformation("method: Open()");
            bool bRet = true;

            try
            {
                // A failed load replaces any previously open label, so the earlier label is lost
                // even when this call returns false.
                this._currentLabel = DYMO.CALROREX.Runtime.Label.Load(FileName);
                if (this._currentLabel != null)
                {
                    this._currentLabelFileName = FileName;
                }
                else 
                {
                    // Cleared together with the label so FileName never names a file that is not
                    // loaded.
                    _currentLabelFileName = string.Empty;
                    bRet = false;
                }
            }
            catch (Exception Ex)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}",Ex.Message,Ex.Source));
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Writes back to the file last opened or saved-as; false when there is no label or no file
        /// name.
        /// </summary>
        public bool Save()
        {
            Trace.TraceInformation("method: Save()");
            bool bRet = true;

            try
            {
                if ((!string.IsNullOrEmpty(this._currentLabelFileName)) && (this._currentLabel != null) )
                {
                    this._currentLabel.Save(this._currentLabelFileName);
                }
                else 
                {
                    bRet = false;
                }
            }
            catch (Exception Ex)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", Ex.Message, Ex.Source));
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// The file name is updated only after Save succeeds, so a throwing save leaves the old
        /// name in place.
        /// </summary>
        public bool SaveAs(string FileName)
        {
            Trace.TraceInformation("method: SaveAs()");
            bool bRet = true;

            try
            {
                if ((this._currentLabel != null))
                {
                    this._currentLabel.Save(FileName);
                    this._currentLabelFileName = FileName;
                }
                else
                {
                    bRet = false;
                }
            }
            catch (Exception Ex)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", Ex.Message, Ex.Source));
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Prints nothing; the result only tells the caller whether a label is loaded. Copies and
        /// bShowDialog are ignored.
        /// </summary>
        public bool Print(long Copies, bool bShowDialog)
        {
            Trace.TraceInformation("method: Print()");
            bool bRet = true;

            try
            {
                if (this._currentLabel == null)
                {
                    bRet = false;
                }
            }
            catch (Exception Ex)
            {
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", Ex.Message, Ex.Source));
                bRet = false;
            }

            return bRet;
        }

        // deprecated
        public void Hide()
        {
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
            Trace.TraceWarning("deprecated method: SysTray()");
        }

        // deprecated
        public void Quit()
        {
            Trace.TraceWarning("deprecated method: Quit()");
        }

        /// <summary>
        /// Empty until a successful Open or SaveAs; read-only for COM clients.
        /// </summary>
        public string FileName
        {
            get 
            {
                return this._currentLabelFileName;
            }
            
        }

        /// <summary>
        /// This and the following members are logged stubs; callers always get true, an empty
        /// string, zero or null regardless of arguments.
        /// </summary>
        public bool SelectPrinter(string Printer)
        {
            Trace.TraceInformation("method: SelectPrinter()");
            bool bRet = true;
            return bRet;
        }

        public string GetDymoPrinters()
        {
            Trace.TraceInformation("method: GetDymoPrinters()");
            string strRet = String.Empty;
            return strRet;
        }

        public string GetMRULabelFiles()
        {
            Trace.TraceInformation("method: GetMRULabelFiles()");
            string strRet = String.Empty;
            return strRet;
        }

        public bool Open2(string FileName)
        {
            Trace.TraceInformation("method: Open2()");
            bool bRet = true;
            return bRet;
        }

        public long GetMRULabelFileCount()
        {
            Trace.TraceInformation("method: GetMRULabelFileCount()");
            long lRet = 0;
            return lRet;
        }

        public string GetMRULabelFileName(long Index)
        {
            Trace.TraceInformation("method: GetMRULabelFileName()");
            string strRet = String.Empty;
            return strRet;
        }

        public bool OpenMRULabelFile(long Index)
        {
            Trace.TraceInformation("method: OpenMRULabelFile()");
            bool bRet = true;
            return bRet;
        }

        public bool OpenMRULabelFileByName(string FileName)
        {
            Trace.TraceInformation("method: OpenMRULabelFileByName()");
            bool bRet = true;
            return bRet;
        }

        public bool Print2(long Copies, bool bShowDlg, long Tray)
        {
            Trace.TraceInformation("method: Print2()");
            bool bRet = true;
            return bRet;
        }

        public long GetCurrentPaperTray()
        {
            Trace.TraceInformation("method: GetCurrentPaperTray()");
            long lRet = 0;
            return lRet;
        }

        public void StartPrintJob()
        {
            Trace.TraceInformation("method: StartPrintJob()");
        }

        public void EndPrintJob()
        {
            Trace.TraceInformation("method: EndPrintJob()");
        }

        /// <summary>
        /// Always reports true for any printer name.
        /// </summary>
        public bool IsTwinTurboPrinter(string PrinterName)
        {
            Trace.TraceInformation("method: IsTwinTurboPrinter()");
            bool bRet = true;
            return bRet;
        }

        public string GetCurrentPrinterName()
        {
            Trace.TraceInformation("method: GetCurrentPrinterName()");
            string strRet = String.Empty;
            return strRet;
        }

        public bool SmartPasteFromClipboard()
        {
            Trace.TraceInformation("method: SmartPasteFromClipboard()");
            bool bRet = true;
            return bRet;
        }

        public bool SmartPasteFromFile(string FileName)
        {
            Trace.TraceInformation("method: SmartPasteFromFile()");
            bool bRet = true;
            return bRet;
        }

        public bool SmartPasteFromString(string StrBuf)
        {
            Trace.TraceInformation("method: SmartPasteFromString()");
            bool bRet = true;
            return bRet;
        }

        public bool OpenURL(string URLFileName)
        {
            Trace.TraceInformation("method: OpenURL()");
            bool bRet = true;
            return bRet;
        }

        public bool OpenStream(object Buffer)
        {
            Trace.TraceInformation("method: OpenStream()");
            bool bRet = true;
            return bRet;
        }

        /// <summary>
        /// Null return reaches COM clients as an empty variant.
        /// </summary>
        public object SaveStream()
        {
            Trace.TraceInformation("method: SaveStream()");
            object objRet = null;
            return objRet;
        }

        public void SetupProxySettings(string protocol, string serverName, long Port, string proxyBypass, string userName, string password)
        {
            Trace.TraceInformation("method: SetupProxySettings()");
        }

        public void ClearProxySettings()
        {
            Trace.TraceInformation("method: ClearProxySettings()");
        }

        /// <summary>
        /// Setter discards the value, so reading back always gives false.
        /// </summary>
        public bool proxyBypass
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always reports online, whatever name is passed.
        /// </summary>
        public bool IsPrinterOnline(string PrinterName)
        {
            Trace.TraceInformation("method: IsPrinterOnline()");
            bool bRet = true;
            return bRet;
        }

        public void SetGraphicsAndBarcodePrintMode(bool isModeOn)
        {
            Trace.TraceInformation("method: SetGraphicsAndBarcodePrintMode()");
        }
        #endregion
    }
}
