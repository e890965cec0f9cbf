/*
 * Gives subclasses one helper that turns a discovered printer's name, driver name and protocol
 * into a printer object whose communication is activated before it is returned.
 */
using System.Collections.Concurrent;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public abstract class BaseBLEDiscovery : BaseDeviceDiscoveryAgent
    {
        #region Constructors

        public BaseBLEDiscovery()
        {
        }

        #endregion

        protected IPrinter CreateDiscoveredPrinter(string printerName, string driverName, ICommunicationsProtocol commProt)
        {
            // Every printer made here gets this fixed 300 DPI, whatever name, driver or protocol
            // is passed in.
            int printerDPI = 300;

            var communication = PrinterCommunicationFactory.GetPrinterCommunication(printerName, driverName, commProt);
            var printer = PrinterFactory.CreatePrinter(printerName, driverName, communication, printerDPI);
            printer.PrinterCommunication.Activate(false);
            return printer;
        }
    }
    }
