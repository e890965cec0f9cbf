/*
 * Loads the Word add-in over an Application whose documents and selection are set up in the test.
 * Each test clicks a ribbon button and checks either the addresses queued in the ribbon's
 * non-public _dymoAddin field or the message windows shown. It covers the ways an address is
 * found: every table cell when the caret is in a table, the envelope address outside a table, and
 * a selected text range. It also covers the messages shown when nothing is found.
 */
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Tests._016;
using Word = Microsoft.Office.Interop.Word;

namespace Tests._017
{
    [Collection(OfficeHost.Collection)]
    public class BeldaRexTests
    {
        static RibbonBase Load(Word.Application word)
        {
            var ribbon = OfficeHost.LoadAddIn(typeof(BeldaRex.ThisAddIn), word).Single();
            // The ribbon is loaded with the active document, so a document must be added before
            // Load is called.
            ribbon.OnLoad(word.ActiveDocument);
            return ribbon;
        }

        [Fact]
        public void QuickPrintWithTheCaretInATableTakesEveryCellOfEveryTable()
        {
            var word = new Word.Application();
            // Empty and whitespace-only cells are expected to be skipped, while cell text keeps
            // its internal \r line breaks.
            var first = new Word.Table(new string[,] { { "Ann Lee\r1 Main St", "" }, { "Bob Roe\r2 Oak Ave", "  " } });
            var second = new Word.Table(new string[,] { { "Cy Poe\r9 Elm Rd" } });
            word.Documents.Add(new Word.Document("Dear all,\r", first, second));
            // The caret sits in the second table, yet entries from both tables are expected, in
            // document order.
            word.Selection.InTable = second;
            var ribbon = Load(word);

            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());

            Assert.Empty(shown);
            var ui = OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin");
            Assert.Equal(new[] { "Ann Lee\r1 Main St", "Bob Roe\r2 Oak Ave", "Cy Poe\r9 Elm Rd" },
                Enumerable.Range(0, ui.GetAddressEntryCount()).Select(ui.GetAddressEntry));
        }

        [Fact]
        public void QuickPrintOutsideATableTakesTheEnvelopeAddressAndLeavesTheDocumentAsItWas()
        {
            var word = new Word.Application();
            var doc = new Word.Document("Ann Lee\r1 Main St\r\rDear Ann,\r");
            word.Documents.Add(doc);
            var ribbon = Load(word);

            OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());

            var ui = OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin");
            Assert.Equal("Ann Lee\r1 Main St", ui.GetAddressEntry(0));
            // After the click the envelope address is null, the document is still marked saved and
            // screen updating is on, so the document is left as it was before the lookup.
            Assert.Null(doc.Envelope.Address);
            Assert.True(doc.Saved);
            Assert.True(word.ScreenUpdating);
        }

        [Fact]
        public void PrintDialogListsTheLinesOfASelectedWordAddressApart()
        {
            var word = new Word.Application();
            word.Documents.Add(new Word.Document("Ken Ito\r8 Oak Ave\rTroy NY 12180\r"));
            // With a normal selection holding the address text, PrintLabel takes the selection,
            // and the dialog lists its lines joined by " | ".
            word.Selection.Type = Word.WdSelectionType.wdSelectionNormal;
            word.Selection.Text = "Ken Ito\r8 Oak Ave\rTroy NY 12180";
            var ribbon = Load(word);

            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("PrintLabelBtn").PerformClick());

            Assert.Contains("Ken Ito | 8 Oak Ave | Troy NY 12180", Assert.Single(shown));
        }

        [Fact]
        public void NoAddressFoundOrNoTextToFixShowsItsMessage()
        {
            var word = new Word.Application();
            // An empty document leaves QuickPrint no address to find, and with no text selected
            // the address fixer asks for a selection.
            word.Documents.Add(new Word.Document(""));
            var ribbon = Load(word);
            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());
            Assert.Contains("No address was found", Assert.Single(shown));

            shown = OfficeHost.RunAnswering(() => ribbon.FindButton("AddressFixerBtn").PerformClick());
            Assert.Contains("Please select the address text to fix.", Assert.Single(shown));
        }
    }
}
