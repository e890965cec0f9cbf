/*
 * Builds the print dialog in code. Print asks the owning UI to print all entries and closes with
 * OK only when it succeeds. The optional Paste button adds entries parsed from the clipboard and
 * redraws the list. The optional checkbox switches quick print and raises the configuration event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DymoAddinUI
{
    /// <summary>The print dialog: the address list, Print, Cancel, Help, and the options the add-in allows.</summary>
    internal class PrintForm : Form
    {
        readonly DymoAddinUI _ui;
        readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        public PrintForm(DymoAddinUI ui, string title, DymoAddinUIInitParams initParams)
        {
            _ui = ui;
            Text = title;
            Size = new Size(420, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            // The right-to-left flow places the first-added button, Cancel, at the right edge.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var print = new Button { Name = "Print", Text = "Print" };
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var help = new Button { Name = "Help", Text = "Help" };
            // A failed print leaves the dialog open, so ShowModal returns true only after a
            // successful print.
            print.Click += delegate { if (_ui.PrintAddressList((int)PrintMode.PrintMode_Print)) DialogResult = DialogResult.OK; };
            help.Click += delegate { _ui.RaiseHelp(AddinUIHelpEventSource.IDH_ADDINUI_PRINT); };
            buttons.Controls.AddRange(new Control[] { cancel, print, help });
            if (initParams.showPasteBtn)
            {
                var paste = new Button { Name = "Paste", Text = "Paste" };
                paste.Click += delegate { PasteAddresses(Clipboard.GetText()); };
                buttons.Controls.Add(paste);
            }
            if (initParams.allowQuickPrintConfig)
            {
                var quick = new CheckBox { Name = "QuickPrint", Text = "Show Quick Print", AutoSize = true, Checked = _ui.Configuration.EnableQuickPrint };
                quick.CheckedChanged += delegate { _ui.SetQuickPrint(quick.Checked); };
                buttons.Controls.Add(quick);
            }
            Controls.Add(_list);
            Controls.Add(buttons);
            // Enter triggers Print and Esc triggers Cancel.
            AcceptButton = print;
            CancelButton = cancel;
            FillList();
        }

        void FillList()
        {
            _list.Items.Clear();
            for (int i = 0; i < _ui.GetAddressEntryCount(); i++)
                _list.Items.Add(_ui.GetAddressEntry(i).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", " | "));
        }

        /// <summary>Pasted text is split into addresses by SmartPaste.</summary>
        void PasteAddresses(string text)
        {
            var smartPaste = new DYMO.SmartPaste.SmartPaste();
            // Null clipboard text is treated as empty.
            smartPaste.ReadFromString(text ?? "");
            for (long i = 0; i < smartPaste.GetLabelCount(); i++)
                _ui.AddAddressEntry(smartPaste.GetLabel(i));
            // The list is rebuilt from the UI's entries, so pasted addresses appear after the
            // existing ones.
            FillList();
        }
    }
}
