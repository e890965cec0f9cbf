/*
 * Outlook add-in entry: Initialize fetches the host Application and publishes it through the
 * instance field, the static HostApplication and Globals. FinishInitialization then creates the
 * shared LabelWriterAddin controller before OnStartup runs, and CreateRibbonObjects supplies the
 * explorer and inspector ribbons.
 */
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Outlook07DymoAddIn
{
    /// <summary>
    /// The add-in Outlook loads: it keeps the Outlook application, starts the controller and
    /// creates the explorer and contact ribbons.
    /// </summary>
    public sealed partial class ThisAddIn : AddInBase
    {
        internal Outlook.Application Application;

        public static Outlook.Application HostApplication { get; private set; }

        public ThisAddIn(Factory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // The factory is stored globally in the constructor, before Initialize or any ribbon
            // code runs.
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Outlook.Application>(typeof(Outlook.Application), "Application");
            // Static copy lets code without a ThisAddIn reference reach Outlook.
            HostApplication = Application;
            Globals.ThisAddIn = this;
        }

        protected override void FinishInitialization()
        {
            // The controller must exist before OnStartup so startup and ribbon code can use
            // LabelWriterAddin.Default.
            LabelWriterAddin.Default = new LabelWriterAddin();
            OnStartup();
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new ExplorerRibbon(), new InspectorRibbon() };
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static Factory Factory;
    }
}
