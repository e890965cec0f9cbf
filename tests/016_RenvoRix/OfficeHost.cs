using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

namespace Tests._016
{
    /// <summary>Does the host's part for the add-in tests: loads an add-in, and answers its modal windows.</summary>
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
