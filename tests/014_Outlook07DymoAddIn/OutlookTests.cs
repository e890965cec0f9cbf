/*
 * Loads the Outlook add-in through OfficeHost with an Application, Explorer and Inspector built in
 * the test, and clicks its ribbon buttons on a UI thread via RunAnswering. It then checks which
 * addresses reached the add-in's DymoAddinUI, or what the modal windows showed. The class sits in
 * the OfficeHost collection, so tests that touch open windows run one after another.
 */
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Tests._016;

namespace Tests._014
{
    [Collection(OfficeHost.Collection)]
    public class OutlookTests
    {
        /// <summary>
        /// These contacts are shared by both tests; the expected strings show the name first, then
        /// CompanyName when set, then the MailingAddress lines.
        /// </summary>
        static readonly ContactItem Ann = new ContactItem { FullName = "Ann Lee", MailingAddress = "1 Main St\nSpringfield" };
        static readonly ContactItem Bob = new ContactItem { FullName = "Bob Roe", CompanyName = "Roe Inc", MailingAddress = "2 Oak Ave\nOgden" };

        [Fact]
        public void ExplorerQuickPrintSendsTheSelectedContactsAndTheTabFollowsTheFolder()
        {
            var explorer = new Explorer { CurrentFolder = new MAPIFolder(OlItemType.olContactItem) };
            var outlook = new Application();
            var ribbons = OfficeHost.LoadAddIn(typeof(Outlook07DymoAddIn.ThisAddIn), outlook);
            var explorerRibbon = ribbons.Single(r => r.RibbonType == "Microsoft.Outlook.Explorer");
            explorerRibbon.OnLoad(explorer);
            var tab = explorerRibbon.Tabs.Single();
            Assert.True(tab.Visible);

            // The selection mixes two addressed contacts, a non-contact item and a contact without
            // address; only the first two are expected as entries, and the others are skipped
            // without any window opening.
            explorer.Selection = new Selection(Ann, "a mail", Bob, new ContactItem { FullName = "No Address" });
            var shown = OfficeHost.RunAnswering(() => explorerRibbon.FindButton("QuickPrintBtn").PerformClick());

            Assert.Empty(shown);
            // The add-in's UI is reached by reflection: the static Default property of
            // LabelWriterAddin, then its DymoAddin property.
            var addin = explorerRibbon.GetType().Assembly.GetType("Outlook07DymoAddIn.LabelWriterAddin").GetProperty("Default").GetValue(null);
            var ui = (DymoAddinUI.DymoAddinUI)addin.GetType().GetProperty("DymoAddin").GetValue(addin);
            Assert.Equal(new[] { "Ann Lee\n1 Main St\nSpringfield", "Bob Roe\nRoe Inc\n2 Oak Ave\nOgden" },
                Enumerable.Range(0, ui.GetAddressEntryCount()).Select(ui.GetAddressEntry));

            // Switching the folder to mail items hides the tab after load, so visibility follows
            // the current folder's item type.
            explorer.CurrentFolder = new MAPIFolder(OlItemType.olMailItem);
            Assert.False(tab.Visible);
        }

        [Fact]
        public void InspectorPrintShowsTheDialogWithTheOpenContactOrTellsTheAddressIsMissing()
        {
            var inspector = new Inspector { CurrentItem = Bob };
            var outlook = new Application { ActiveInspectorWindow = inspector };
            var ribbon = OfficeHost.LoadAddIn(typeof(Outlook07DymoAddIn.ThisAddIn), outlook).Single(r => r.RibbonType == "Microsoft.Outlook.Contact");
            ribbon.OnLoad(inspector);

            var shown = OfficeHost.RunAnswering(() => ribbon.FindButton("PrintLabelBtn").PerformClick());
            // The print dialog lists the contact's name, company and address lines separated by "
            // | ".
            Assert.Contains("Bob Roe | Roe Inc | 2 Oak Ave | Ogden", Assert.Single(shown));

            // A contact with only a name makes QuickPrint show a single message window instead of
            // printing.
            inspector.CurrentItem = new ContactItem { FullName = "No Address" };
            shown = OfficeHost.RunAnswering(() => ribbon.FindButton("QuickPrintBtn").PerformClick());
            Assert.Contains("Address missing from contact.", Assert.Single(shown));
        }
    }
}
