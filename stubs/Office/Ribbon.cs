// Stands in for the VSTO ribbon classes (Microsoft.Office.Tools.Ribbon) and Office.Core's IRibbonUI:
// the ribbon, tabs, groups and buttons hold what the add-ins set; the host loads the ribbon and clicks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Microsoft.Office.Core
{
    public interface IRibbonUI
    {
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonLoadImageEventHandler(object sender, RibbonLoadImageEventArgs e);

    public class RibbonControlEventArgs : EventArgs { }

    public class RibbonUIEventArgs : EventArgs
    {
        public RibbonUIEventArgs(Microsoft.Office.Core.IRibbonUI ribbonUI) { RibbonUI = ribbonUI; }
        public Microsoft.Office.Core.IRibbonUI RibbonUI { get; private set; }
    }

    public class RibbonLoadImageEventArgs : EventArgs { }

    public class RibbonOfficeMenu : RibbonComponentBase { }

    public interface IRibbonExtension { }

    public interface RibbonComponent
    {
        void ResumeLayout(bool performLayout);
        void PerformDynamicLayout();
        void PerformLayout();
        void ResumeLayout();
        void SuspendLayout();
        RibbonComponent Parent { get; }
        Microsoft.Office.Core.IRibbonUI RibbonUI { get; }
        object Tag { get; set; }
        string Name { get; set; }
    }

    public interface OfficeRibbon : RibbonComponent, IRibbonExtension
    {
        object Context { get; }
        bool Global { get; set; }
        RibbonOfficeMenu OfficeMenu { get; }
        string RibbonId { get; }
        bool StartFromScratch { get; set; }
        IList<RibbonTab> Tabs { get; }
        string RibbonType { get; set; }
        event EventHandler Close;
        event RibbonUIEventHandler Load;
        event RibbonLoadImageEventHandler LoadImage;
    }

    public interface RibbonReadOnlyCollection
    {
        IRibbonExtension GetRibbon(Type ribbonType);
        IList<IRibbonExtension> GetRibbonContextCollection(object context, Type ribbonType);
    }

    /// <summary>Common part of ribbons and ribbon controls: name, tag, parent, layout calls.</summary>
    public abstract class RibbonComponentBase : Component
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public RibbonComponent Parent { get; internal set; }
        public Microsoft.Office.Core.IRibbonUI RibbonUI { get; internal set; }
        public void SuspendLayout() { }
        public void ResumeLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
        public void PerformDynamicLayout() { }
    }

    public abstract class RibbonControl : RibbonComponentBase
    {
        public string Label { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class RibbonButton : RibbonControl
    {
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public event RibbonControlEventHandler Click;

        /// <summary>What Office does when the user clicks the button.</summary>
        public void PerformClick()
        {
            if (Click != null) Click(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonGroup : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonTab : RibbonControl
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
    }

    public abstract class RibbonBase : RibbonComponentBase, IRibbonExtension
    {
        protected RibbonBase(RibbonFactory factory) { Factory = factory; }

        public RibbonFactory Factory { get; private set; }
        /// <summary>The window (explorer, inspector, document) the ribbon is shown in.</summary>
        public object Context { get; set; }
        public bool Global { get; set; }
        public RibbonOfficeMenu OfficeMenu { get; } = new RibbonOfficeMenu();
        public string RibbonId { get { return RibbonType; } }
        public bool StartFromScratch { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string RibbonType { get; set; }
        public event EventHandler Close;
        public event RibbonUIEventHandler Load;
        public event RibbonLoadImageEventHandler LoadImage;

        /// <summary>What Office does when it shows the ribbon in a window.</summary>
        public void OnLoad(object context)
        {
            Context = context;
            if (Load != null) Load(this, new RibbonUIEventArgs(RibbonUI));
        }

        /// <summary>The host's look-up of a control by its name.</summary>
        public RibbonButton FindButton(string name)
        {
            return Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().FirstOrDefault(b => b.Name == name);
        }
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase() { }

        /// <summary>The ribbons the runtime created for the add-in.</summary>
        public IList<IRibbonExtension> Ribbons { get; } = new List<IRibbonExtension>();

        protected T GetRibbon<T>() where T : IRibbonExtension { return Ribbons.OfType<T>().FirstOrDefault(); }
        protected IRibbonExtension GetRibbon(Type ribbonType) { return Ribbons.FirstOrDefault(ribbonType.IsInstanceOfType); }
        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase, new()
        {
            T res = new T();
            foreach (var r in Ribbons.OfType<RibbonBase>().Where(r => r.Context == context)) res.Ribbons.Add(r);
            return res;
        }
        protected IList<IRibbonExtension> GetRibbonContextCollection(object context, Type ribbonType)
        {
            return Ribbons.OfType<RibbonBase>().Where(r => r.Context == context && ribbonType.IsInstanceOfType(r)).Cast<IRibbonExtension>().ToList();
        }
    }
}

namespace Microsoft.Office.Tools
{
    using Microsoft.Office.Tools.Ribbon;

    /// <summary>The VSTO factory the add-in's Globals hands to its ribbons.</summary>
    public class Factory
    {
        readonly RibbonFactory _ribbonFactory = new RibbonFactory();
        public RibbonFactory GetRibbonFactory() { return _ribbonFactory; }
    }

    /// <summary>
    /// The VSTO add-in runtime: Office creates the add-in over its application (served through the
    /// service provider), initializes and starts it, then creates its ribbons and loads them.
    /// </summary>
    public abstract class AddInBase
    {
        readonly IServiceProvider _host;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _host = serviceProvider;
        }

        public event EventHandler Startup;

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() { if (Startup != null) Startup(this, EventArgs.Empty); }
        protected virtual IRibbonExtension[] CreateRibbonObjects() { return new IRibbonExtension[0]; }

        protected T GetHostItem<T>(Type type, string cookie) { return (T)_host.GetService(type); }

        /// <summary>What Office does when it loads the add-in: returns the ribbons it created.</summary>
        public IList<RibbonBase> Load()
        {
            Initialize();
            FinishInitialization();
            return CreateRibbonObjects().OfType<RibbonBase>().ToList();
        }
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>The VSTO runtime's mark of an add-in's start class (its namespace is imported by ribbon designer files).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }
}
