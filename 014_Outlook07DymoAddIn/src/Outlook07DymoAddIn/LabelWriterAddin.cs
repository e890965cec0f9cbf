/*
 * Builds address entries from Outlook contacts and hands them to the label UI, which prints them
 * at once or opens its dialog. The constructor creates and initializes that UI and subscribes to
 * its configuration changes, which show or hide the explorer ribbon's quick-print button. Each
 * public print method first runs AddContacts, which clears the UI's address list, so every call
 * replaces the previous entries; nothing is printed or shown when it returns false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DymoAddinUI;
using Microsoft.Office.Interop.Outlook;
using Outlook07DymoAddIn.Properties;

namespace Outlook07DymoAddIn
{
    /// <summary>
    /// The add-in's controller: turns the selected or open contacts into address entries of the
    /// label UI and prints them, at once or through its dialog.
    /// </summary>
    internal class LabelWriterAddin
    {
        /// <summary>
        /// Assigned by ThisAddIn.FinishInitialization, so it stays null until the add-in has
        /// finished initializing.
        /// </summary>
        public static LabelWriterAddin Default { get; internal set; }

        public DymoAddinUI.DymoAddinUI DymoAddin { get; private set; }

        public LabelWriterAddin()
        {
            DymoAddin = new DymoAddinUI.DymoAddinUI();
            // Declared without new, so each of the four fields must be assigned before the struct
            // is passed to Initialize; a new field added to the struct has to be set here as well.
            DymoAddinUIInitParams initParams;
            initParams.useDataFormats = false;
            initParams.showPasteBtn = false;
            initParams.allowQuickPrintConfig = true;
            initParams.showNoPrinterError = false;
            DymoAddin.Initialize("DymoOutlookAddin", Resources.IDS_ADDIN_NAME, initParams);
            // Handler reads the UI configuration each time it changes, keeping the ribbon button
            // in step with the quick-print setting.
            DymoAddin.OnConfigurationChanged += new ConfigChangedEventHandler(DymoAddin_OnConfigurationChanged);
        }

        private void DymoAddin_OnConfigurationChanged(DymoAddinUIConfiguration config)
        {
            // Both checks are needed: config can be null, and the explorer ribbon may not exist
            // yet when the event fires.
            if (config != null && ExplorerRibbon.DefaultInstance != null)
                ExplorerRibbon.DefaultInstance.QuickPrintBtn.Visible = config.EnableQuickPrint;
        }

        public void PrintSelectedContacts(Selection selection)
        {
            // The print mode enum is cast to int because PrintAddressList takes an int.
            if (AddContacts(selection))
                DymoAddin.PrintAddressList((int)PrintMode.PrintMode_QuickPrint);
        }

        public void ShowPrintSelectedContactsDlg(Selection selection, int left, int top, int width, int height)
        {
            if (AddContacts(selection))
                DymoAddin.ShowModal(true, left, top, width, height);
        }

        public void PrintContact(ContactItem contact)
        {
            // A single contact is wrapped in an array so it goes through the same filtering and
            // error messages as a selection.
            if (AddContacts(new[] { contact }))
                DymoAddin.PrintAddressList((int)PrintMode.PrintMode_QuickPrint);
        }

        public void ShowPrintContactDlg(ContactItem contact, int left, int top, int width, int height)
        {
            if (AddContacts(new[] { contact }))
                DymoAddin.ShowModal(true, left, top, width, height);
        }

        /// <summary>
        /// One address entry per contact that has a mailing address (name, company, address lines);
        /// other items are skipped. False, with a message, when nothing is left.
        /// </summary>
        private bool AddContacts(IEnumerable items)
        {
            Trace.TraceInformation("Enter AddContacts");
            DymoAddin.ClearAllAddressEntries();
            // OfType drops selected items that are not contacts; the list is kept so its count can
            // choose the error message.
            List<ContactItem> contacts = items.OfType<ContactItem>().ToList();
            foreach (ContactItem contact in contacts.Where(c => !string.IsNullOrEmpty(c.MailingAddress)))
            {
                // Empty parts are left out, e.g. FullName "A", no company and address "1 Main St"
                // give "A\n1 Main St".
                DymoAddin.AddAddressEntry(string.Join("\n",
                    new[] { contact.FullName, contact.CompanyName, contact.MailingAddress }.Where(s => !string.IsNullOrEmpty(s))));
            }
            if (DymoAddin.GetAddressEntryCount() > 0)
                return true;
            // No contacts at all gives the no-selection message; contacts present but none with a
            // mailing address gives the no-contact-info message.
            MessageBox.Show(contacts.Count == 0 ? Resources.IDS_ERR_NOSELECTION : Resources.IDS_ERR_NOCONTACTINFO,
                Resources.IDS_ADDIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }
    }
}
