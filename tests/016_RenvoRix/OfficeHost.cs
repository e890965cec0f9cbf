using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.UI;
using Act.UI.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

namespace Tests._016
{
    /// <summary>
    /// Does the hosts' part for the add-in tests and the add-in example: loads an Office add-in or
    /// the ACT! plug-in, and answers their modal windows.
    /// </summary>
    public static class OfficeHost
    {
        /// <summary>The add-in tests share the process's open windows, so they run one after another.</summary>
        public const string Collection = "Add-in hosts";

        class Services : IServiceProvider
        {
            readonly object _app;
            public Services(object app) { _app = app; }
            public object GetService(Type t) { return t.IsInstanceOfType(_app) ? _app : null; }
        }

        /// <summary>Creates the add-in over the application, starts it and returns its ribbons.</summary>
        public static RibbonBase[] LoadAddIn(Type addInType, object application)
        {
            var addIn = (AddInBase)Activator.CreateInstance(addInType, new Factory(), new Services(application));
            return addIn.Load().ToArray();
        }

        /// <summary>ACT!'s contact list view with its selected contacts.</summary>
        public class ActContactListView : IContactListView, IProvideSelectedContacts
        {
            public ContactList Selected;
            public ContactList GetSelectedContacts() { return Selected; }
        }

        /// <summary>
        /// Does ACT!'s part for a plug-in: gives it the tools menu and the contact fields
        /// ("name:display name"), loads it and logs on.
        /// </summary>
        public static ActApplication LogOnAct(IPlugin plugin, params string[] fields)
        {
            var act = new ActApplication();
            foreach (var f in fields)
                act.ActFramework.Contacts.Fields.Add(new ContactFieldDescriptor("Contact." + f.Split(':')[0], f.Split(':')[1]));
            var bar = new CommandBar();
            bar.ControlCollection["act-ui://com.act/application/menu/tools"] = new CommandBarControl("act-ui://com.act/application/menu/tools") { Bar = bar };
            act.Explorer.CommandBarCollection["Connected Menus"] = bar;
            plugin.OnLoad(act);
            act.Logon();
            return act;
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Runs the action on a UI thread; each modal window it opens is read (title and texts of its
        /// controls) and closed by answer (given the form; default: close it). Returns what the windows showed.
        /// </summary>
        public static string[] RunAnswering(Action action, Action<Form> answer = null, int timeoutMs = 20000)
        {
            var shown = new System.Collections.Generic.List<string>();
            Exception error = null;
            var ui = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            var seen = new System.Collections.Generic.HashSet<Form>();
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            while (ui.IsAlive && DateTime.Now < until)
            {
                Thread.Sleep(100);
                Form f = null;
                try { f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && !seen.Contains(x)); } catch (InvalidOperationException) { }
                if (f == null) continue;
                seen.Add(f);
                f.Invoke((Action)(() =>
                {
                    // a message box draws its text itself: it is read from the form's own string fields
                    var texts = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f));
                    shown.Add(f.Text + ": " + string.Join(" ", texts.Concat(All(f).Select(c => c is ListBox ? string.Join(" ", ((ListBox)c).Items.Cast<object>()) : c.Text))));
                    if (answer != null) answer(f); else f.Close();
                }));
            }
            if (!ui.Join(5000)) throw new TimeoutException("the add-in's window did not close");
            if (error != null) throw new TargetInvocationException(error);
            return shown.ToArray();
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls) { yield return x; foreach (var y in All(x)) yield return y; }
        }
    }
}
