using DymoAddinUI;
using Tests._016;
using Xunit;

namespace Tests._AddinUI
{
    [Collection(OfficeHost.Collection)]
    public class LabelPrintingTests
    {
        // Printing goes through 022's DymoAddIn to its HighLevelSDKImpl, which needs WPF (absent
        // here, as the label software is on a machine without it): the add-in asked to be told.
        [Fact]
        public void PrintingReachesTheSdkAndTellsWhenTheLabelSoftwareCannotPrint()
        {
            var ui = new global::DymoAddinUI.DymoAddinUI();
            ui.Initialize("DymoExcelAddin", "Labels", new DymoAddinUIInitParams { showNoPrinterError = true });
            ui.AddAddressEntry("Ann Lee\n1 Main St");
            bool printed = true;
            var shown = OfficeHost.RunAnswering(() => printed = ui.PrintAddressList((int)PrintMode.PrintMode_QuickPrint));
            Assert.False(printed);
            Assert.Contains("HighLevelSDKImpl", Assert.Single(shown));
        }
    }
}
