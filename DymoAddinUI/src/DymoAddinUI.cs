using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DymoAddinUI
{
    /// <summary>
    /// The add-ins' label UI: holds the address entries the add-in collected, prints them (quick
    /// print or through its print dialog) and fixes them with the address fixer.
    /// </summary>
    public partial class DymoAddinUI
    {
        readonly List<string> _addresses = new List<string>();
        string _addinId;
        string _addinName;
        DymoAddinUIInitParams _initParams;

        public event ConfigChangedEventHandler OnConfigurationChanged;
        public event AddinUIHelpEventHandler OnAddinUIHelp;

        public DymoAddinUIConfiguration Configuration { get; private set; } = new DymoAddinUIConfiguration();

        public void Initialize(string addinId, string addinName, DymoAddinUIInitParams initParams)
        {
            Trace.TraceInformation("DymoAddinUI.Initialize({0})", addinId);
            _addinId = addinId;
            _addinName = addinName;
            _initParams = initParams;
        }

        public void ClearAllAddressEntries() { _addresses.Clear(); }
        public void AddAddressEntry(string address) { _addresses.Add(address); }
        public int GetAddressEntryCount() { return _addresses.Count; }
        public string GetAddressEntry(int index) { return _addresses[index]; }

        /// <summary>Prints one label per address entry; true when they were printed.</summary>
        public bool PrintAddressList(int printMode)
        {
            bool printed = false;
            if (_addresses.Count > 0)
                PrintLabels(_addresses, printMode == (int)PrintMode.PrintMode_QuickPrint, ref printed);
            return printed;
        }

        /// <summary>
        /// Shows the print dialog over the host window (pixels), or centred on the screen; true when
        /// the labels were printed from it.
        /// </summary>
        public bool ShowModal(bool hasParent, int left, int top, int width, int height)
        {
            using (var dlg = new PrintForm(this, _addinName, _initParams))
            {
                if (hasParent)
                {
                    dlg.StartPosition = FormStartPosition.Manual;
                    dlg.Location = new Point(left + (width - dlg.Width) / 2, top + (height - dlg.Height) / 2);
                }
                return dlg.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>Fixes the address entries with the address fixer; true when entries were changed.</summary>
        public bool AddressFixAddressList()
        {
            bool changed = false;
            if (_addresses.Count > 0)
                FixAddresses(ref changed);
            return changed;
        }

        internal void SetQuickPrint(bool enable)
        {
            Configuration.EnableQuickPrint = enable;
            if (OnConfigurationChanged != null)
                OnConfigurationChanged(Configuration);
        }

        internal void RaiseHelp(AddinUIHelpEventSource source)
        {
            int helpContextID = 0;
            if (OnAddinUIHelp != null)
                OnAddinUIHelp(source, out helpContextID);
            Trace.TraceInformation("DymoAddinUI help {0}: context {1}", source, helpContextID);
        }

        /// <summary>Puts each address on the current label and prints it (LabelPrinting.cs).</summary>
        partial void PrintLabels(IList<string> addresses, bool quickPrint, ref bool printed);

        /// <summary>Runs the address fixer over the entries (AddressFixing.cs).</summary>
        partial void FixAddresses(ref bool changed);
    }
}
