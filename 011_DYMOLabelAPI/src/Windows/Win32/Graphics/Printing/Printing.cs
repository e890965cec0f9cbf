/*
 * Holds spooler records: the defaults passed when opening a printer, and the level 4 entries
 * EnumPrinters returns, whose names point into the caller's buffer.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe struct PRINTER_DEFAULTSW
    {
        internal PWSTR pDatatype;
        internal void* pDevMode;
        internal uint DesiredAccess;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal struct PRINTER_INFO_4W
    {
        internal PWSTR pPrinterName;
        internal PWSTR pServerName;
        internal uint Attributes;
    }
}
