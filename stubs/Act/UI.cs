// Stands in for the ACT! application UI (Act.UI, Act.UI.Core, Act.Shared): the application window with
// its current view and contact, log-on events, command bars with menu items, and registered commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Shared;
using Act.UI.Core;

namespace Act.Shared
{
    public enum RegisterType { Local, Global }
}

namespace Act.UI
{
    public delegate void CommandHandler(string command);

    public interface IPlugin
    {
        void OnLoad(ActApplication app);
        void OnUnLoad();
    }

    public interface IContactListView { }

    public interface IProvideSelectedContacts
    {
        ContactList GetSelectedContacts();
    }

    public class ApplicationState
    {
        public Contact CurrentContact { get; set; }
    }

    public class CommandBar
    {
        /// <summary>The controls of the bar and of its menus, by urn.</summary>
        public ControlCollection ControlCollection { get; } = new ControlCollection();
    }

    public class ControlCollection
    {
        readonly Dictionary<string, CommandBarControl> _controls = new Dictionary<string, CommandBarControl>();
        public CommandBarControl this[string urn]
        {
            get { CommandBarControl c; return urn != null && _controls.TryGetValue(urn, out c) ? c : null; }
            set { _controls[urn] = value; }
        }
        public void Remove(string urn) { _controls.Remove(urn); }
    }

    public class CommandBarCollection
    {
        readonly Dictionary<string, CommandBar> _bars = new Dictionary<string, CommandBar>();
        public CommandBar this[string name]
        {
            get { CommandBar b; return _bars.TryGetValue(name, out b) ? b : null; }
            set { _bars[name] = value; }
        }
    }

    public class Explorer
    {
        public CommandBarCollection CommandBarCollection { get; } = new CommandBarCollection();
    }

    public class ActApplication
    {
        readonly Dictionary<string, CommandHandler> _commands = new Dictionary<string, CommandHandler>();

        public ActFramework ActFramework { get; } = new ActFramework();
        public ApplicationState ApplicationState { get; } = new ApplicationState();
        public Explorer Explorer { get; } = new Explorer();
        public object CurrentView { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public event EventHandler AfterLogon;
        public event EventHandler BeforeLogoff;

        public void RegisterCommand(string urn, CommandHandler handler, RegisterType type) { _commands[urn] = handler; }
        public void RevokeCommand(string urn) { _commands.Remove(urn); }

        /// <summary>What ACT! does when the user logs on / off.</summary>
        public void Logon() { if (AfterLogon != null) AfterLogon(this, EventArgs.Empty); }
        public void Logoff() { if (BeforeLogoff != null) BeforeLogoff(this, EventArgs.Empty); }

        /// <summary>What ACT! does when the user picks a menu item: runs the command registered under its urn.</summary>
        public bool ExecuteCommand(string urn)
        {
            CommandHandler h;
            if (!_commands.TryGetValue(urn, out h)) return false;
            h(urn);
            return true;
        }
    }
}

namespace Act.UI.Core
{
    public class CommandBarControl
    {
        public enum ItemDisplayStyle { DrawText, DrawImage, DrawTextAndImage }

        public CommandBarControl(string urn) { Urn = urn; }
        public string Urn { get; private set; }
        public ItemDisplayStyle DisplayStyle { get; set; }
        public List<CommandBarControl> SubItems { get; } = new List<CommandBarControl>();
        /// <summary>The bar whose collection also lists the sub items by urn.</summary>
        public CommandBar Bar { get; set; }

        public void AddSubItem(CommandBarControl item)
        {
            SubItems.Add(item);
            if (Bar != null) { item.Bar = Bar; Bar.ControlCollection[item.Urn] = item; }
        }

        public void RemoveSubItem(CommandBarControl item)
        {
            if (item == null) return;
            SubItems.Remove(item);
            if (Bar != null) Bar.ControlCollection.Remove(item.Urn);
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public CommandBarButton(string text, string toolTip, object tag, string urn, Bitmap menuImage, Bitmap toolImage) : base(urn)
        {
            Text = text;
            ToolTip = toolTip;
            MenuImage = menuImage;
            ToolImage = toolImage;
        }
        public string Text { get; private set; }
        public string ToolTip { get; private set; }
        public Bitmap MenuImage { get; private set; }
        public Bitmap ToolImage { get; private set; }
    }
}
