/*
 * Checks which installed printers Printers and DZPrinters accept, and the capability flags that
 * PrinterInfoDictionary holds for each model name.
 */
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.PrinterSupport;
using DYMO.Common.PrinterSupport;
using Xunit;

namespace Tests._019
{
    // The printing-support list that decides which installed drivers the designer lists, and as what.
    public class PrintingSupportTests
    {
        [Fact]
        public void ModelsTheCodeNamesAreListedWithTheirAttributes()
        {
            var printers = new Printers();
            // Printers accepts the LabelWriter and LabelManager models but not XTL, which only
            // DZPrinters accepts; a non-DYMO PostScript driver is refused.
            Assert.True(printers.DoesPrinterMatchCategories(new InstalledPrinter("LW", "DYMO LabelWriter 4XL")));
            Assert.True(printers.DoesPrinterMatchCategories(new InstalledPrinter("TS", "DYMO LabelManager 500TS")));
            Assert.False(printers.DoesPrinterMatchCategories(new InstalledPrinter("XTL", "DYMO XTL")));
            Assert.True(new DZPrinters().DoesPrinterMatchCategories(new InstalledPrinter("XTL", "DYMO XTL")));
            Assert.False(printers.DoesPrinterMatchCategories(new InstalledPrinter("Office", "Generic PostScript")));

            var info = PrinterInfoDictionary.Instance;
            // Lookups use the full model name as the key; the 500TS is not PnP, while the 420P is
            // PnP and supports auto cut.
            Assert.False(info["DYMO LabelManager 500TS"].IsPnp);
            Assert.True(info["DYMO LabelManager 420P"].IsPnp && info["DYMO LabelManager 420P"].SupportsAutoCut);
            Assert.Equal(DYMO.Common.PrinterCategory.Tape, info["DYMO LabelWriter 450 DUO Tape"].Category);
            Assert.True(info["DYMO LabelWriter 450 Twin Turbo"].SupportsRollSwitching);
        }
    }
}
