/*
 * Runs as the Excel add-in entry object. The constructor stores the factory, and Initialize
 * fetches the Excel host application and publishes it to HostApplication and Globals.ThisAddIn,
 * which stay null until then. FinishInitialization then calls OnStartup, and CreateRibbonObjects
 * supplies the ribbon.
 */
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace RenvoRix
{
    /// <summary>
    /// The add-in Office loads: it keeps the Excel application for the ribbon and creates the ribbon.
    /// </summary>
    public sealed partial class ThisAddIn : AddInBase
    {
        internal Excel.Application Application;

        public static Excel.Application HostApplication { get; private set; }

        public ThisAddIn(Factory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // The factory is set at construction, before Initialize runs.
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            // This static copy gives code with no ThisAddIn reference access to Excel.
            HostApplication = Application;
            Globals.ThisAddIn = this;
        }

        protected override void FinishInitialization()
        {
            // OnStartup runs only after Initialize has set Application.
            OnStartup();
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new Ribbon1() };
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static Factory Factory;
    }
}
