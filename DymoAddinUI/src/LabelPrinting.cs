using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DYMO.CALROREX.SDK;

namespace DymoAddinUI
{
    public partial class DymoAddinUI
    {
        /// <summary>
        /// Prints through the desktop designer's SDK: opens the most recently used label, puts each
        /// address on it and prints one copy per address. Each label prints as it is sent, outside a
        /// print job, so the SDK's Print tells whether it was printed. The SDK does not start
        /// without the label software and a printer: that is traced, and shown when the add-in asks.
        /// </summary>
        partial void PrintLabels(IList<string> addresses, bool quickPrint, ref bool printed)
        {
            try
            {
                var addIn = new DymoAddIn();
                var labels = new DymoLabels();
                if (addIn.GetMRULabelFileCount() == 0 || !addIn.OpenMRULabelFile(0))
                {
                    Trace.TraceWarning("DymoAddinUI: no label to print on");
                    if (_initParams.showNoPrinterError)
                        MessageBox.Show("No label file is open in the label software.", _addinName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                printed = true;
                foreach (string address in addresses)
                    printed &= labels.SetAddress(1, address) && addIn.Print(1, false);
            }
            catch (Exception err)
            {
                Trace.TraceError("DymoAddinUI: the label software cannot print: {0}", err.Message);
                printed = false;
                if (_initParams.showNoPrinterError)
                    MessageBox.Show("The label software cannot print: " + err.Message, _addinName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
