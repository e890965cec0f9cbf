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

        class ContactListView : IContactListView, IProvideSelectedContacts
        {
            public ContactList Selected;
            public ContactList GetSelectedContacts() { return Selected; }
        }

        static Contact NewContact(string name, string street, string city)
        {
            var c = new Contact();
            c.Fields["Contact.Name"] = name;
            c.Fields["Contact.Street"] = street;
            c.Fields["Contact.City"] = city;
            c.Fields["Contact.Visits"] = 3;
            return c;
        }

        static ActApplication LoggedOnAct()
        {
            var act = new ActApplication();
            foreach (var f in new[] { "Name:Contact", "Street:Address 1", "City:City", "Visits:Visits" })
                act.ActFramework.Contacts.Fields.Add(new ContactFieldDescriptor("Contact." + f.Split(':')[0], f.Split(':')[1]));
            var bar = new CommandBar();
            bar.ControlCollection["act-ui://com.act/application/menu/tools"] = new CommandBarControl("act-ui://com.act/application/menu/tools") { Bar = bar };
            act.Explorer.CommandBarCollection["Connected Menus"] = bar;
            new LabelWriterAddin().OnLoad(act);
            act.Logon();
            return act;
        }

        [Fact]
        public void PrintMenuShowsTheSelectedContactsAndCancelWritesNoHistory()
        {
            var act = LoggedOnAct();
            var tools = act.Explorer.CommandBarCollection["Connected Menus"].ControlCollection["act-ui://com.act/application/menu/tools"];
            Assert.Equal(Urn, tools.SubItems.Single().Urn);

            var ann = NewContact("Ann Lee", "1 Main St", "Springfield");
            var bob = NewContact("Bob Roe", "2 Oak Ave", "Ogden");
            act.CurrentView = new ContactListView { Selected = new ContactList(ann, bob) };

            var shown = OfficeHost.RunAnswering(() => Assert.True(act.ExecuteCommand(Urn)), f => ((Form)f).CancelButton.PerformClick());

            Assert.Contains("Ann Lee | 1 Main St | Springfield Bob Roe | 2 Oak Ave | Ogden", Assert.Single(shown));
            Assert.Empty(ann.Histories);

            act.Logoff();
            Assert.Empty(tools.SubItems);
            Assert.False(act.ExecuteCommand(Urn));
        }
    }
}
