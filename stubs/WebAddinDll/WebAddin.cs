// Stand-in for WebAddinDll.WebAddin, the binding of the native Mac label engine (libWebAddin.dylib).
// The engine and its printers are not on this machine: no printers, no rendering, and label files are read as they are.
using System;
using System.IO;

namespace WebAddinDll
{
    public class WebAddin
    {
        public string GetPrinters()
        {
            return "<Printers />";
        }

        public string OpenLabelFile(string fileName)
        {
            Uri uri;
            var path = Uri.TryCreate(fileName, UriKind.Absolute, out uri) ? uri.LocalPath : fileName;
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public bool PrintWith(string printerName, string printParamsXml, string labelXml, string labelSetXml)
        {
            throw new InvalidOperationException("Printer not found: " + printerName);
        }

        public string RenderLabel(string labelXml, string renderParamsXml, string printerName)
        {
            throw new NotSupportedException("The label engine library is not present.");
        }
    }
}
