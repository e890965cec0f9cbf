using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class CommandLineParamsTests
    {
        // The switches the host's Main hands to App.Run, and the string a second instance forwards (Serialize).
        [Fact]
        public void SwitchesAreReadAndSerializedBack()
        {
            var p = new CommandLineParams(new[] { "--pnp-printer", "P1", "--pnp-label-file", "a.label" });
            Assert.Equal("P1", p.PnpPrinter);
            Assert.Equal("a.label", p.PnpLabelFile);
            Assert.Null(p.FileToOpen);
            var back = new CommandLineParams(p.Serialize());
            Assert.Equal(("P1", "a.label", false), (back.PnpPrinter, back.PnpLabelFile, back.IsInitializingOnly));

            Assert.True(new CommandLineParams(new[] { "/initialize-only", "x.label" }).IsInitializingOnly);
            Assert.True(new CommandLineParams(new CommandLineParams(new[] { "/initialize-only" }).Serialize()).IsInitializingOnly);
        }

        [Fact]
        public void ALoneArgumentIsTheFileToOpen()
        {
            var p = new CommandLineParams(new[] { @"C:\Labels\My Label.label" });
            Assert.Equal(@"C:\Labels\My Label.label", p.FileToOpen);
            Assert.Equal(p.FileToOpen, new CommandLineParams(p.Serialize()).FileToOpen);
            Assert.Null(new CommandLineParams(new[] { "a.label", "b.label" }).FileToOpen);
        }

        // A lone "--pnp-printer" has no value: it gives "", and the switch itself is then taken as the file to open.
        [Fact]
        public void ALonePnpPrinterSwitchHasNoValue()
        {
            var p = new CommandLineParams(new[] { "--pnp-printer" });
            Assert.Equal("", p.PnpPrinter);
            Assert.Equal("--pnp-printer", p.FileToOpen);
        }
    }
}
