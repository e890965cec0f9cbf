/*
 * Builds the discovered printer list from the local Windows spooler. Start reads local queues and
 * connections and keeps those whose driver name contains DYMO but not XTL and that are not yet in
 * the list. It turns each kept queue into printers by exact driver name, with the communication
 * class, print decorator and resolution for that model. Each new printer is added to the shared
 * list and announced through PrinterFound during Start. Stop empties the list, so the next Start
 * builds everything anew. The two virtual printers are kept apart and never enter the found list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using DYMO.LabelAPI.Windows.Printers;

namespace DYMO.LabelAPI.Windows
{
    /// <summary>
    /// Finds the printers of the Windows spooler (local queues and connections) whose driver is one
    /// of the maker's models, and creates for each the communication and decorators of its model,
    /// as MacDeviceDiscovery does with the macOS printer list.
    /// </summary>
    [DYMOExport(typeof(IDeviceDiscoveryAgent), true)]
    public class WindowsDeviceDiscovery : IDeviceDiscoveryAgent
    {
        /// <summary>
        /// FoundPrinters hands out this same collection, so callers see later additions and the
        /// clearing done by Stop.
        /// </summary>
        private readonly EnumerableCollection<IPrinter> _printers = new EnumerableCollection<IPrinter>();
        private List<IPrinter> _virtualPrinters;

        public EDiscoveryType DiscoveryType => EDiscoveryType.Windows;

        public IEnumerable<IPrinter> FoundPrinters => _printers;

        /// <summary>
        /// The list is created on first access and kept; these printers use a dummy communication
        /// and are not added by Start.
        /// </summary>
        public List<IPrinter> VirtualPrinters => _virtualPrinters ??= new List<IPrinter>
        {
            PrinterFactory.CreatePrinter(PrinterStatusLoc.MLVirtualName, "DYMO LabelManager Executive 640", new DYMO.LabelAPI.Printers.DummyPrinterCommunication(), 300),
            PrinterFactory.CreatePrinter(PrinterStatusLoc.LWWVirtualName, "DYMO LabelWriter 5XL", new DYMO.LabelAPI.Printers.DummyPrinterCommunication(), 300)
        };

        /// <summary>
        /// The event is raised synchronously inside Start, once for each printer added, after that
        /// printer is already in the list.
        /// </summary>
        public event EventHandler<IPrinter> PrinterFound;

        /// <summary>
        /// Reads the spooler's printer list once; a queue already found keeps its objects.
        /// </summary>
        public void Start()
        {
            using (var server = new LocalPrintServer())
            {
                // Connections are queues shared from other computers; they are listed alongside
                // the local queues.
                var queues = server.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
                foreach (var queue in queues)
                {
                    var driverName = queue.QueueDriver.Name;
                    // A queue is skipped when a found printer already has its name, so a second
                    // Start neither duplicates nor refreshes a queue. A DYMO driver with no
                    // matching model yields no printers and is checked again on the next Start.
                    if (driverName.Contains("XTL") || !driverName.Contains("DYMO") || _printers.Any(p => p.Name == queue.FullName))
                        continue;
                    foreach (var printer in GetPrintersForQueue(queue.FullName, driverName))
                    {
                        _printers.Add(printer);
                        PrinterFound?.Invoke(this, printer);
                    }
                }
            }
        }

        public void Stop()
        {
            // No event is raised for the removed printers.
            _printers.Clear();
        }

        // A Twin Turbo gives one printer per roll under the same queue name.
        private static IEnumerable<IPrinter> GetPrintersForQueue(string name, string driverName)
        {
            var printers = new List<IPrinter>();
            // Driver names are compared exactly and case-sensitively, so an unknown driver name
            // falls through to the empty list.
            if (driverName == "DYMO LabelWriter 450 Twin Turbo")
            {
                foreach (var roll in new[] { ERollSelection.Left, ERollSelection.Right })
                {
                    // Each roll gets its own decorator and communication; the decorator is created
                    // first because the communication takes it, and the decorator is then linked
                    // back through RollSelection.
                    var decorator = new TwinTurboPrintDecorator(name);
                    var communication = new DYMO.LabelAPI.Printers.TwinTurboLegacyPrinterCommunication(name, new PrinterCommunicationDecorator(), decorator, roll);
                    decorator.RollSelection = communication;
                    // Both printers share the queue name, so either one in the list makes Start
                    // skip the queue.
                    printers.Add(PrinterFactory.CreatePrinter(name, driverName, communication, 300));
                }
            }
            else if (driverName == "DYMO LabelWriter 450" || driverName == "DYMO LabelWriter 450 Turbo" ||
                     driverName == "DYMO LabelWriter 4XL" || driverName == "DYMO LabelWriter 450 DUO Label")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName,
                    new DYMO.LabelAPI.Printers.LabelWriterLegacyPrinterCommunication(name, new PrinterCommunicationDecorator(), new LabelWriterPrintDecorator(name)), 300));
            }
            else if (driverName == "DYMO LabelWriter 550")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName,
                    new DYMO.LabelAPI.Printers.LabelWriterRollDetectionPrinterCommunication(name, driverName, new PrinterCommunicationDecorator(), new RollDetectionPrintDecorator(name)), 300));
            }
            else if (driverName == "DYMO LabelWriter 550 Turbo" || driverName == "DYMO LabelWriter 5XL")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName,
                    new DYMO.LabelAPI.Printers.LabelWriterLANConfigPrinterCommunication(name, driverName, new PrinterCommunicationDecorator(), new RollDetectionPrintDecorator(name)), 300));
            }
            else if (driverName == "DYMO LabelWriter 550 Pro" || driverName == "DYMO LabelWriter 5XL Pro")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName,
                    new DYMO.LabelAPI.Printers.LabelWriterWiFiConfigPrinterCommunication(name, driverName, new PrinterCommunicationDecorator(), new RollDetectionPrintDecorator(name)), 300));
            }
            else if (driverName == "DYMO LabelWriter 550 Twin Turbo")
            {
                var decorator = new LabelWriter550TwinTurboPrintDecorator(name);
                // The 550 Twin Turbo gets a single printer, whose communication is created with
                // the Right roll.
                var communication = new DYMO.LabelAPI.Printers.LabelWriter550TwinTurboPrinterCommunication(name, driverName, new PrinterCommunicationDecorator(), decorator, ERollSelection.Right);
                decorator.RollSelection = communication;
                printers.Add(PrinterFactory.CreatePrinter(name, driverName, communication, 300));
            }
            else if (driverName == "DYMO LabelWriter 450 DUO Tape")
            {
                // Tape drivers get 180, while the label drivers get 300.
                printers.Add(PrinterFactory.CreatePrinter(name, driverName, new LabelManagerDUOLegacyPrinterCommunication(name), 180));
            }
            else if (driverName == "DYMO LabelManager 280" || driverName == "DYMO LabelManager PnP" || driverName == "DYMO LabelManager 420P")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName, new LabelManagerLegacyPrinterCommunication(name), 180));
            }
            else if (driverName == "DYMO LabelManager Executive 640" || driverName == "DYMO LabelManager Executive 660")
            {
                printers.Add(PrinterFactory.CreatePrinter(name, driverName, new LabelManagerPrinterCommunication(name, driverName), 180));
            }
            // The list is empty for a driver that matches none of the models.
            return printers;
        }
    }
}
