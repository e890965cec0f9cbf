/*
 * Tracks DYMO printers reported by the macOS printing gateway and turns each one into one or more
 * IPrinter objects with model-specific communication and print decorators. Start clears both lists
 * and registers a status callback with the gateway. Each change event for an unseen printer name
 * adds its printers and raises PrinterFound, and every event also records an SdkPrinter. Stop
 * unregisters through the gateway and clears the printer list but leaves the SDK list.
 * VirtualPrinters is a separate, lazily built pair of dummy printers that never joins
 * FoundPrinters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Mac.Printers.Decorators;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI.Mac
{
    // This class is used to discover printers on MacOS X platform.
    [DYMOExport(typeof (IDeviceDiscoveryAgent), true)]
    public class MacDeviceDiscovery : IDeviceDiscoveryAgent, ISdkDeviceDiscoveryAgent
    {
        private List<string> _macPrinterNames = new List<string>();
        private List<SdkPrinter> _sdkPrinters = new List<SdkPrinter>();
        private List<IPrinter> _virtualPrinters;

        /// <summary>
        /// Found printers can hold two entries with the same name, for Twin Turbo rolls A and B.
        /// Only Start and Stop remove entries.
        /// </summary>
        private EnumerableCollection<IPrinter> _printers = new EnumerableCollection<IPrinter>();
        /// <summary>
        /// The callback is held in a readonly field, so every Start passes the same delegate
        /// instance to the gateway.
        /// </summary>
        private readonly MacPrinterStatusChangedCallback _callback;

        public MacDeviceDiscovery() {
            _callback = PrinterStatusChanged;
        }

        public EDiscoveryType DiscoveryType {
            get { return EDiscoveryType.Mac; }
        }

        public IEnumerable<IPrinter> FoundPrinters {
            get { return _printers; }
        }

        public List<IPrinter> VirtualPrinters {
            get {
                // Built on first access and cached. Both use dummy communication, so they come
                // from no discovered hardware.
                if (_virtualPrinters == null) {
                    _virtualPrinters = new List<IPrinter>
                    {
                        PrinterFactory.CreatePrinter(PrinterStatusLoc.MLVirtualName, "DYMO LabelManager Executive 640", new DYMO.LabelAPI.Printers.DummyPrinterCommunication(), 300),
                        PrinterFactory.CreatePrinter(PrinterStatusLoc.LWWVirtualName, "DYMO LabelWriter 5XL", new DYMO.LabelAPI.Printers.DummyPrinterCommunication(), 300)
                    };
                }
                return _virtualPrinters;
            }
        }

        public event EventHandler<IPrinter> PrinterFound;

        /// <summary>
        /// Both lists are emptied before the gateway starts, so printers reported again after a
        /// restart are treated as new and PrinterFound fires again.
        /// </summary>
        public void Start() {
            _printers.Clear();
            _sdkPrinters.Clear();
            PrintingSupportGateway.Start(_callback);
        }

        /// <summary>
        /// SdkPrinters survives Stop and is cleared only by the next Start.
        /// </summary>
        public void Stop() {
            PrintingSupportGateway.Stop();
            _printers.Clear();
        }

        public List<SdkPrinter> SdkPrinters => _sdkPrinters;

        private void UpdateSdkPrinters(MacPrinter printer)
        {
            // Deduplicated by printer name, so repeated change events for one printer add a single
            // SdkPrinter.
            if (!SdkPrinters.Any(sp => sp.PrinterName == printer.printerName))
                SdkPrinters.Add(NewSdkPrintersFromMacPrinter(printer));
        }

        private SdkPrinter NewSdkPrintersFromMacPrinter(MacPrinter printer)
        {
            return new SdkPrinter()
            {
                PrinterName = printer.printerName,
                ModelName = printer.modelName,
                DeviceName = printer.deviceName,
                Uri = printer.uri,
                ConnectionType = printer.connectionType.ToString()
            };
        }

        private void PrinterStatusChanged(MacEventType eventType, MacPrinter printer)
        {
            // The model must contain "DYMO" and must not contain "XTL". Other printers are dropped
            // before any list changes.
            if (!IsDYMOModelName(printer.modelName)) return;
            // Only MacPrinterChanged events are handled; other event types are ignored.
            if (eventType == MacEventType.MacPrinterChanged) {
                // The name check stops later events from adding the same printer twice. A Twin
                // Turbo adds both roll entries at once on its first event, and later events skip
                // both.
                if (!_printers.Select(p => p.Name).Contains(printer.printerName)) {
                    foreach (var newPrinter in GetPrintersForMacPrinter(printer)) {
                        _printers.Add(newPrinter);
                        PrinterFound?.Invoke(this, newPrinter);
                    }
                }
                // Runs even when the printer was already known or its model produced no IPrinter,
                // so a DYMO model missing from the list below still appears in SdkPrinters.
                UpdateSdkPrinters(printer);
            }
        }

        /// <summary>
        /// For example, "DYMO LabelWriter 450" passes, while any name containing "XTL" fails even
        /// with "DYMO" in it.
        /// </summary>
        private bool IsDYMOModelName(string modelName)
            => !modelName.Contains("XTL") && modelName.Contains("DYMO");

        // This method can return several printers, since macOS can't distinguish printers with the same name (RollA and RollB cases).
        private IEnumerable<IPrinter> GetPrintersForMacPrinter(MacPrinter printer) {
            var printers = new List<IPrinter>();
            // One communication decorator is shared by every communication object created for this
            // macOS printer.
            var communicationDecorator = new PrinterCommunicationDecorator(printer);
            if (printer.modelName == "DYMO LabelWriter Wireless") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelWriterWirelessPrinterCommunication(printer, communicationDecorator, new LabelWriterPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 450 Twin Turbo") {
                // Each roll has its own decorator and communication. The communication needs the
                // decorator at construction, so the decorator's back-reference is set afterwards.
                // Roll A uses AutoLeft and roll B uses AutoRight.
                var rollADecorator = new TwinTurboPrintDecorator(printer);
                var rollBDecorator = new TwinTurboPrintDecorator(printer);
                var printRollA = new DYMO.LabelAPI.Printers.TwinTurboLegacyPrinterCommunication(printer.printerName, communicationDecorator, rollADecorator, ERollSelection.AutoLeft);
                var printRollB = new DYMO.LabelAPI.Printers.TwinTurboLegacyPrinterCommunication(printer.printerName, communicationDecorator, rollBDecorator, ERollSelection.AutoRight);
                rollADecorator.PrinterCommunication = printRollA;
                rollBDecorator.PrinterCommunication = printRollB;
                // Both entries carry the same printer name and model; only their communication and
                // roll selection differ.
                printers.Add(PrinterFactory.CreatePrinter(printer.printerName, printer.modelName, printRollA, 300));
                printers.Add(PrinterFactory.CreatePrinter(printer.printerName, printer.modelName, printRollB, 300));
            } else if (printer.modelName == "DYMO LabelWriter 450" ||
                       printer.modelName == "DYMO LabelWriter 450 Turbo" ||
                       printer.modelName == "DYMO LabelWriter 4XL" ||
                       printer.modelName == "DYMO LabelWriter 450 DUO Label") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new DYMO.LabelAPI.Printers.LabelWriterLegacyPrinterCommunication(printer.printerName, communicationDecorator, new LabelWriterPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 550") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelWriter550RollDetectionPrinterCommunication(printer, communicationDecorator, new LabelWriterPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 550 Turbo" ||
                       printer.modelName == "DYMO LabelWriter 5XL") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelWriter550LANConfigPrinterCommunication(
                        printer, communicationDecorator, new LabelWriterPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 550 Pro" ||
                       printer.modelName == "DYMO LabelWriter 5XL Pro") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelWriter550ProLANConfigPrinterCommunication(printer, communicationDecorator,
                        new LabelWriterPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 550 Twin Turbo") {
                // The 550 Twin Turbo yields a single printer entry fixed to the Right roll, with
                // the same decorator back-reference set after construction.
                var rollDecorator = new LabelWriter550TwinTurboPrintDecorator(printer);
                var communication = new LabelWriter550TwinTurboMacPrinterCommunication(printer, communicationDecorator,
                    rollDecorator, ERollSelection.Right);
                rollDecorator.PrinterCommunication = communication;
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    communication,
                    300));
            } else if (printer.modelName == "DYMO MobileLabeler") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new MLPrinterCommunication(printer, communicationDecorator, new LabelManagerPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelWriter 450 DUO Tape") {
                // The DUO tape side, the smaller LabelManager models and the Executive models pass
                // 180 instead of 300 to the factory, and all of them use the label-manager
                // decorator.
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelManagerDuoPrinterCommunication(printer, communicationDecorator, new LabelManagerPrintDecorator(printer)),
                    180));
            } else if (printer.modelName == "DYMO LabelManager 280" ||
                       printer.modelName == "DYMO LabelManager PnP" ||
                       printer.modelName == "DYMO LabelManager 420P") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LabelManagerLegacyPrinterCommunication(printer, communicationDecorator, new LabelManagerPrintDecorator(printer)),
                    180));
            } else if (printer.modelName == "DYMO LabelManager 500TS") {
                printers.Add(PrinterFactory.CreatePrinter(
                    printer.printerName, printer.modelName,
                    new LM500TSPrinterCommunication(printer, communicationDecorator, new LabelManagerPrintDecorator(printer)),
                    300));
            } else if (printer.modelName == "DYMO LabelManager Executive 640" ||
                       printer.modelName == "DYMO LabelManager Executive 660") {
                printers.Add(PrinterFactory.CreatePrinter(printer.printerName, printer.modelName,
                    new LabelManagerPrinterCommunication(printer, communicationDecorator, new LabelManagerPrintDecorator(printer)),
                    180));
            }
            // A DYMO model name matching none of the cases returns an empty list, so nothing is
            // added and PrinterFound is not raised.
            return printers;
        }
    }
}
