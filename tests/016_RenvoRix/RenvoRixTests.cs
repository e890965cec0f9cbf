/*
 * Loads the Excel add-in over an Application whose Selection is a Range built from a grid of
 * strings. Each test clicks QuickPrint on a UI thread and reads the queued addresses from the
 * ribbon's non-public _dymoAddin field. It checks that each non-empty selected row becomes one
 * entry, and that empty or oversized selections are refused with a message and queue nothing.
 */
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace Tests._016
{
    [Collection(OfficeHost.Collection)]
    public class RenvoRixTests
    {
        /// <summary>
        /// The add-in is expected to expose a single ribbon, which is loaded with the application
        /// itself as its context.
        /// </summary>
        static RibbonBase Load(Excel.Application excel)
        {
            var ribbon = OfficeHost.LoadAddIn(typeof(RenvoRix.ThisAddIn), excel).Single();
            ribbon.OnLoad(excel);
            return ribbon;
        }

        [Fact]
        public void QuickPrintSendsOneAddressPerSelectedRow()
        {
            var excel = new Excel.Application();
            // Four rows: one is entirely blank and should yield no entry, and one has an empty
            // middle cell and quotes inside the name.
            excel.Selection = new Excel.Range(new string[,]
            {
                { "Ann Lee", "1 Main St", "Springfield" },
                { "Bob \"Jr\" Roe", "", "Shelbyville" },
                { "", "", "" },
                { "Cy Poe", "9 Elm Rd", "Ogden" },
            });
            var ribbon = Load(excel);
            Assert.True(ribbon.FindButton("QuickPrintBtn").Visible);
            Assert.NotNull(ribbon.FindButton("QuickPrintBtn").Image);

            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());

            Assert.Empty(shown);
            var ui = OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin");
            // Three entries come from four rows because the all-empty row is skipped.
            Assert.Equal(3, ui.GetAddressEntryCount());
            // Cells of a row are joined by line breaks; carriage returns are stripped before
            // comparing, so CRLF and LF both pass.
            Assert.Equal("Ann Lee\n1 Main St\nSpringfield", ui.GetAddressEntry(0).Replace("\r", ""));
            Assert.Contains("\"Jr\"", ui.GetAddressEntry(1));
        }

        [Fact]
        public void EmptyOrTooLargeSelectionIsRefusedWithItsMessage()
        {
            var excel = new Excel.Application { Selection = new Excel.Range(new string[,] { { "" }, { "" } }) };
            var ribbon = Load(excel);
            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());
            Assert.Contains("Please select the cells", Assert.Single(shown));

            // A 1001-row area plus a second area: the refusal is triggered by more than 1000 rows,
            // and the entry count stays at 0 afterwards.
            var rows = new string[1001, 1];
            rows[0, 0] = "Ann Lee";
            excel.Selection = new Excel.Range(new Excel.Range(rows), new Excel.Range(new string[,] { { "Bob" } }));
            shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());
            Assert.Contains("more than 1000 rows", Assert.Single(shown));
            Assert.Equal(0, OfficeHost.Field<DymoAddinUI.DymoAddinUI>(ribbon, "_dymoAddin").GetAddressEntryCount());
        }
    }
}
