/*
 * Runs as the Word add-in entry object. The constructor stores the factory, and Initialize fetches
 * the Word host application and publishes it to HostApplication and Globals.ThisAddIn, which stay
 * null until then. FinishInitialization then calls OnStartup, and CreateRibbonObjects supplies the
 * ribbon.
 */
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace BeldaRex
{
    /// <summary>
    /// The add-in Office loads: it keeps the Word application for the ribbon and creates the ribbon.
    /// </summary>
    public sealed partial class ThisAddIn : AddInBase
    {
        internal Word.Application Application;

        public static Word.Application HostApplication { get; private set; }

        public ThisAddIn(Factory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // The factory is set at construction, before Initialize runs.
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Word.Application>(typeof(Word.Application), "Application");
            // This static copy gives code with no ThisAddIn reference access to Word.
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
