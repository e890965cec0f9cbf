/*
 * Runs each label add-in the way its host would and prints what it passed on. For Excel, Word,
 * Outlook and ACT!, Main puts sample addresses into the host's selection or view, loads the add-in
 * and calls its load hook. It then triggers printing: the Quick Print button for the Office hosts,
 * and the menu command plus the dialog's Print button for ACT!. After each run it prints the
 * windows that OfficeHost.RunAnswering reports and the address entries held by that add-in's
 * DymoAddinUI, which it reaches through private fields or properties by reflection.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Microsoft.Office.Tools.Ribbon;
using Tests._016;
using Excel = Microsoft.Office.Interop.Excel;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

namespace AddinHostExample
{
    /// <summary>
    /// Plays Excel, Word, Outlook and ACT! for their add-ins over the stand-ins: loads each add-in as
    /// its host does, puts made-up addresses in the selection, presses Quick Print (ACT!: its menu
    /// command, then Print in its dialog) and shows what the add-in handed to the printing layer
    /// (DymoAddinUI, which prints through 022) and what came back.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // What the printing layer reports back when it cannot print.
            Trace.Listeners.Add(new ConsoleTraceListener { Filter = new EventTypeFilter(SourceLevels.Warning) });

            var excel = new Excel.Application();
            excel.Selection = new Excel.Range(new string[,]
            {
                { "Ann Lee", "1 Main St", "Springfield IL 62701" },
                { "Bob Roe", "2 Oak Ave", "Ogden UT 84401" },
            });
            // Single() throws unless the add-in yields exactly one ribbon.
            var ribbon = OfficeHost.LoadAddIn(typeof(RenvoRix.ThisAddIn), excel).Single();
            ribbon.OnLoad(excel);
            QuickPrint("Excel", ribbon, OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin"));

            var word = new Word.Application();
            // Word separates paragraphs with \r, so the selection set below covers only the first
            // three paragraphs (the address block), not the blank paragraph or the greeting after
            // it.
            word.Documents.Add(new Word.Document("Ken Ito\r8 Oak Ave\rTroy NY 12180\r\rDear Ken,\r"));
            word.Selection.Type = Word.WdSelectionType.wdSelectionNormal;
            word.Selection.Text = "Ken Ito\r8 Oak Ave\rTroy NY 12180";
            ribbon = OfficeHost.LoadAddIn(typeof(BeldaRex.ThisAddIn), word).Single();
            ribbon.OnLoad(word.ActiveDocument);
            QuickPrint("Word", ribbon, OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin"));

            var explorer = new Outlook.Explorer { CurrentFolder = new Outlook.MAPIFolder(Outlook.OlItemType.olContactItem) };
            explorer.Selection = new Outlook.Selection(
                new Outlook.ContactItem { FullName = "Cy Poe", CompanyName = "Poe & Co", MailingAddress = "9 Elm Rd\nAustin TX 78701" },
                new Outlook.ContactItem { FullName = "Di Fox", MailingAddress = "4 Bay St\nSalem OR 97301" });
            // The Outlook add-in yields more than one ribbon, so the Explorer one is picked by its
            // type.
            ribbon = OfficeHost.LoadAddIn(typeof(Outlook07DymoAddIn.ThisAddIn), new Outlook.Application())
                .Single(r => r.RibbonType == "Microsoft.Outlook.Explorer");
            ribbon.OnLoad(explorer);
            // Default is static, so GetValue takes null. If the add-in assembly has no
            // LabelWriterAddin type, GetType returns null and this line throws.
            var controller = ribbon.GetType().Assembly.GetType("Outlook07DymoAddIn.LabelWriterAddin").GetProperty("Default").GetValue(null);
            QuickPrint("Outlook", ribbon, (DymoAddinUI.DymoAddinUI)controller.GetType().GetProperty("DymoAddin").GetValue(controller));

            var plugin = new LabelWriterAddin();
            // Each "name:display" pair declares an ACT! field. The display names are those that
            // LabelWriterAddinClass.AddressLines looks for, where City, State and ZIP Code join
            // into one line.
            var act = OfficeHost.LogOnAct(plugin, "Name:Contact", "Street:Address 1", "City:City", "State:State", "Zip:ZIP Code");
            // Value i goes into the field at index i of the framework's field list, so the values
            // must stay in the order the pairs were passed above; "Eve Park", for example, goes
            // into Fields[0].
            var contacts = new[] { new[] { "Eve Park", "7 Lake Dr", "Reno", "NV", "89501" }, new[] { "Gus Hale", "3 Hill Ct", "Boise", "ID", "83702" } }
                .Select(v => { var c = new Contact(); for (int i = 0; i < v.Length; i++) c.Fields[act.ActFramework.Contacts.Fields[i].Name] = v[i]; return c; })
                .ToArray();
            act.CurrentView = new OfficeHost.ActContactListView { Selected = new ContactList(contacts) };
            Console.WriteLine("== ACT!: Print DYMO Label, then Print");
            Show(OfficeHost.RunAnswering(() => act.ExecuteCommand("act-ui://com.act/application/menu/tools/PrintLabel"), PressPrint));
            // Read after the dialog has closed, so the entries are the ones the printing layer was
            // given.
            var ui = OfficeHost.Field<DymoAddinUI.DymoAddinUI>(OfficeHost.Field<object>(plugin, "_labelWriterAddin"), "_addinUI");
            Handed(ui);
            // The Contact objects in the view are these same array elements, so any history the
            // plugin adds to them is counted here.
            Console.WriteLine("history entries written (one per printed contact): " + contacts.Sum(c => c.Histories.Count));
        }

        static void QuickPrint(string host, RibbonBase ribbon, DymoAddinUI.DymoAddinUI ui)
        {
            Console.WriteLine("== " + host + ": Quick Print");
            Show(OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick()));
            Handed(ui);
        }

        /// <summary>Presses Print in the dialog; when it stays open (not printed), closes it.</summary>
        static void PressPrint(Form dialog)
        {
            // BeginInvoke queues the click on the dialog's own thread, so it runs once the
            // dialog's message loop is going instead of before ShowDialog starts it.
            dialog.BeginInvoke((Action)(() =>
            {
                ((Button)dialog.AcceptButton).PerformClick();
                // If the click did not end the dialog with OK, closing it stops the modal loop so
                // the run does not hang.
                if (dialog.DialogResult != DialogResult.OK) dialog.Close();
            }));
        }

        static void Show(string[] windows)
        {
            foreach (string w in windows)
                Console.WriteLine("window: " + w);
        }

        static void Handed(DymoAddinUI.DymoAddinUI ui)
        {
            Console.WriteLine("handed to the printing layer: {0} address(es)", ui.GetAddressEntryCount());
            // "\r\n" comes first so a CRLF splits once rather than leaving an empty piece. "Ken
            // Ito\r8 Oak Ave\rTroy NY 12180" prints as "Ken Ito | 8 Oak Ave | Troy NY 12180".
            for (int i = 0; i < ui.GetAddressEntryCount(); i++)
                Console.WriteLine("  " + string.Join(" | ", ui.GetAddressEntry(i).Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)));
        }
    }
}
