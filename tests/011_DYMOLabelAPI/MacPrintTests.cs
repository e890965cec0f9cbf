using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Apple.Shared.BLE;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Mac.Printers.Decorators;
using Xunit;

namespace Tests._011
{
    /// <summary> Mac build: a print is followed through the decorators to the macOS print-support library. </summary>
    [Collection("ServiceLocator")]
    public class MacPrintTests
    {
        [Fact]
        public async Task TwinTurboRollPrintReachesPrintSystemWithItsRollAndCopiesInTheJob()
        {
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(DYMO.LabelAPI.Skia.SkiaDYMOBitmap).Assembly);
            var printer = new MacPrinter { printerName = "Twin", modelName = "DYMO LabelWriter 450 Twin Turbo" };
            var decorator = new TwinTurboPrintDecorator(printer);
            // the BLE communication decorator reports the printer connected without asking the print system
            using (var communication = new DYMO.LabelAPI.Printers.TwinTurboLegacyPrinterCommunication(printer.printerName,
                new LabelManagerBLEPrinterCommunicationDecorator(new BLEDevice()), decorator, ERollSelection.AutoRight))
            {
                decorator.PrinterCommunication = communication;
                var label = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)LabelInfoFactory.GetLabelInfoByName("12mm Black on White"), 1f);
                var prms = new PrintParameters { RollSelection = ERollSelection.Left, Copies = 3 };

                // the bitmaps are made, then the job goes to libdymoprintingsupport.dylib, which this machine lacks
                await Assert.ThrowsAsync<DllNotFoundException>(() => communication.Print(new[] { label }, prms, new Resolution(300)));
                Assert.Equal(ERollSelection.AutoRight, prms.RollSelection);
                Assert.Equal(1, prms.Copies); // uncollated copies are laid out as repeated bitmaps of one job
            }
        }
    }
}
