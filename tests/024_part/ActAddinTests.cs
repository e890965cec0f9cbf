/*
 * Runs the Act add-in under the test host: it logs on with field mappings, checks that the
 * add-in's Tools menu item shows the selected contacts, and checks that logging off takes the item
 * away again.
 */
using System.Linq;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.UI;
using Act.UI.Core;
using Xunit;
using Tests._016;

namespace Tests._024
{
    [Collection(OfficeHost.Collection)]
    public class ActAddinTests
    {
        const string Urn = "act-ui://com.act/application/menu/tools/PrintLabel";

        static Contact NewContact(string name, string street, string city)
        {
            var c = new Contact();
            c.Fields["Contact.Name"] = name;
            c.Fields["Contact.Street"] = street;
            c.Fields["Contact.City"] = city;
            c.Fields["Contact.Visits"] = 3;
            return c;
        }

        [Fact]
        public void PrintMenuShowsTheSelectedContactsAndCancelWritesNoHistory()
        {
            // Each "Label:ActField" pair maps a line of the label to a contact field.
            var act = OfficeHost.LogOnAct(new LabelWriterAddin(), "Name:Contact", "Street:Address 1", "City:City", "Visits:Visits");
            var tools = act.Explorer.CommandBarCollection["Connected Menus"].ControlCollection["act-ui://com.act/application/menu/tools"];
            Assert.Equal(Urn, tools.SubItems.Single().Urn);

            var ann = NewContact("Ann Lee", "1 Main St", "Springfield");
            var bob = NewContact("Bob Roe", "2 Oak Ave", "Ogden");
            act.CurrentView = new OfficeHost.ActContactListView { Selected = new ContactList(ann, bob) };

            // The shown form is answered by clicking its cancel button.
            var shown = OfficeHost.RunAnswering(() => Assert.True(act.ExecuteCommand(Urn)), f => ((Form)f).CancelButton.PerformClick());

            // Each contact becomes its mapped fields joined by " | ", and the two contacts are
            // separated by a space.
            Assert.Contains("Ann Lee | 1 Main St | Springfield Bob Roe | 2 Oak Ave | Ogden", Assert.Single(shown));
            // Cancelling leaves no history entry on the contact.
            Assert.Empty(ann.Histories);

            // Logoff removes the menu item, so the same command is no longer handled.
            act.Logoff();
            Assert.Empty(tools.SubItems);
            Assert.False(act.ExecuteCommand(Urn));
        }
    }
}
