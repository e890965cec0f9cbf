using System;
using System.Globalization;
using System.Threading;

namespace DymoAddinUI
{
    /// <summary>What the hosting add-in lets the UI offer.</summary>
    public struct DymoAddinUIInitParams
    {
        public bool useDataFormats;
        public bool showPasteBtn;
        public bool allowQuickPrintConfig;
        public bool showNoPrinterError;
    }

    public class DymoAddinUIConfiguration
    {
        public bool EnableQuickPrint { get; set; } = true;
    }

    public delegate void ConfigChangedEventHandler(DymoAddinUIConfiguration config);

    public delegate void AddinUIHelpEventHandler(AddinUIHelpEventSource helpEventSource, out int helpContextID);

    public enum PrintMode
    {
        PrintMode_Print = 0,
        PrintMode_QuickPrint = 1
    }

    /// <summary>The UI page asking for help; the add-in answers with its help context id.</summary>
    public enum AddinUIHelpEventSource
    {
        IDH_ADDINUI_OPTIONS,
        IDH_ADDINUI_QUICKPRINTOPTIONS,
        IDH_ADDINUI_PRINTPREVIEW,
        IDH_ADDINUI_PRINT
    }

    /// <summary>
    /// Scope of add-in UI work inside the host: the UI may switch the thread's UI language for its
    /// resources; leaving the scope gives the host its own language back.
    /// </summary>
    public sealed class LanguageSelector : IDisposable
    {
        readonly CultureInfo _hostCulture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = _hostCulture;
        }
    }

    public static class LocalizationSupport
    {
        /// <summary>US-only features (the address fixer) are offered in the US region only.</summary>
        public static bool IsUSMarketRegion
        {
            get { return RegionInfo.CurrentRegion.TwoLetterISORegionName == "US"; }
        }
    }
}
