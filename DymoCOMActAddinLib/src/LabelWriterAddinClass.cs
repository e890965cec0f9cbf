using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using DymoAddinUI;

namespace DymoCOMActAddinLib
{
    /// <summary>
    /// The label component a CRM host drives: it learns the host's contact fields, receives one
    /// record of field values per contact, and shows the label UI with an address per record.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class LabelWriterAddinClass
    {
        /// <summary>The host fields (by display name) that make up an address, line by line; one line may join several.</summary>
        static readonly string[][] AddressLines =
        {
            new[] { "Contact" }, new[] { "Company" }, new[] { "Address 1" }, new[] { "Address 2" }, new[] { "Address 3" },
            new[] { "City", "State", "ZIP Code" }, new[] { "Country" }
        };

        readonly Dictionary<string, string> _fields = new Dictionary<string, string>();
        readonly List<Dictionary<string, string>> _records = new List<Dictionary<string, string>>();
        DymoAddinUI.DymoAddinUI _addinUI;

        public void Initialize(string appId, string title)
        {
            _addinUI = new DymoAddinUI.DymoAddinUI();
            DymoAddinUIInitParams initParams;
            initParams.useDataFormats = false;
            initParams.showPasteBtn = false;
            initParams.allowQuickPrintConfig = false;
            initParams.showNoPrinterError = true;
            _addinUI.Initialize(appId, title, initParams);
        }

        public void Uninitialize()
        {
            _addinUI = null;
            _fields.Clear();
            _records.Clear();
        }

        public void AddAvailableContactField(string name, string displayName)
        {
            _fields[name] = displayName;
        }

        /// <summary>Starts a new contact record; -1 when the component is not initialized.</summary>
        public int AddContactRecord()
        {
            if (_addinUI == null)
                return -1;
            _records.Add(new Dictionary<string, string>());
            return _records.Count - 1;
        }

        public void AddContactFieldValue(int record, string name, string value)
        {
            string displayName;
            if (value != null && _fields.TryGetValue(name, out displayName))
                _records[record][displayName] = value;
        }

        public void ClearContactRecords()
        {
            _records.Clear();
        }

        /// <summary>
        /// Shows the label UI over the host window with one address per record. False when there
        /// was nothing to show; printed tells whether labels were printed, label gives their text.
        /// </summary>
        public bool ShowModal(int left, int top, int width, int height, out bool printed, out string label)
        {
            printed = false;
            label = "";
            if (_addinUI == null)
                return false;
            _addinUI.ClearAllAddressEntries();
            foreach (var record in _records)
            {
                string address = FormatAddress(record);
                if (address.Length > 0)
                    _addinUI.AddAddressEntry(address);
            }
            if (_addinUI.GetAddressEntryCount() == 0)
                return false;
            printed = _addinUI.ShowModal(true, left, top, width, height);
            if (printed)
                label = string.Join("\n\n", Enumerable.Range(0, _addinUI.GetAddressEntryCount()).Select(_addinUI.GetAddressEntry));
            Trace.TraceInformation("LabelWriterAddinClass.ShowModal: printed {0}", printed);
            return true;
        }

        static string FormatAddress(Dictionary<string, string> record)
        {
            var lines = AddressLines.Select(line => string.Join(" ",
                line.Select(f => { string v; return record.TryGetValue(f, out v) ? v.Trim() : ""; }).Where(v => v.Length > 0)));
            return string.Join("\n", lines.Where(l => l.Length > 0));
        }
    }
}
