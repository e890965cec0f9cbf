/*
 * Finds Bluetooth LE label printers by alternating scan windows and pauses, driven by two one-shot
 * 5-second timers, while subclasses supply the platform-specific scan start and stop. Start opens
 * the first scan and arms the scan timer. When that timer fires, scanning stops and the wait timer
 * is armed, and when the wait timer fires, scanning restarts, so the cycle repeats for as long as
 * the object lives. Subclasses report each advertisement through DeviceFound, which under a lock
 * creates and announces a printer the first time an accepted name appears and forwards
 * manufacturer data to that printer's communication object on every report.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace DYMO.LabelAPI
{
    public abstract class BaseBLEDeviceDiscoveryAgent : IDeviceDiscoveryAgent
    {
        /// <summary>
        /// Makes Start launch the scan cycle only once; nothing in this class sets it back to
        /// false.
        /// </summary>
        private Boolean _hasStarted = false;
        /// <summary>
        /// Tells which phase the cycle is in, so each timer handler acts only in its own phase.
        /// </summary>
        private Boolean _isScanning = false;

        /// <summary>
        /// Makes the name lookup and the add in DeviceFound one step, so overlapping reports for
        /// the same device cannot add it twice.
        /// </summary>
        private Object _deviceFoundLock = new object();

        /// <summary>
        /// AutoReset is false, so the timer fires once per Start and must be re-armed on each
        /// cycle.
        /// </summary>
        private Timer _scanTimer = new Timer(5000d)
        {
            AutoReset = false
        };

        private Timer _waitTimer = new Timer(5000d)
        {
            AutoReset = false
        };

        /// <summary>
        /// Maps a service UUID to a driver name; the constructor seeds one entry for subclasses to
        /// use when filtering scans.
        /// </summary>
        protected readonly Dictionary<string, string> PrinterServiceUUIDs = new Dictionary<string, string>();

        private EnumerableCollection<IPrinter> _printers = new EnumerableCollection<IPrinter>();
        public event EventHandler<IPrinter> PrinterFound;

        public EDiscoveryType DiscoveryType => EDiscoveryType.Bluetooth;

        public IEnumerable<IPrinter> FoundPrinters => _printers;
        private List<IPrinter> _virtualPrinters = new List<IPrinter>();
        public List<IPrinter> VirtualPrinters => _virtualPrinters;

        public BaseBLEDeviceDiscoveryAgent()
        {
            _scanTimer.Elapsed += _scanTimer_Elapsed;
            _waitTimer.Elapsed += _waitTimer_Elapsed;

            PrinterServiceUUIDs.Add("be3dd650-2b3e-42f1-99c1-f0f749dd0678", "DYMO LabelManager Executive 640");
        }

        public void Start()
        {
            if (!_hasStarted)
            {
                _hasStarted = true;
                _isScanning = true;
                StartScanForDevices();
                _scanTimer.Start();
            }
        }

        public void Stop()
        {

        }

        /// <summary>
        /// Printers are matched by device name alone. A name already in the list is updated
        /// whatever driverName says, and generateCommunication is invoked only when a new printer
        /// is created.
        /// </summary>
        protected void DeviceFound(string driverName, string deviceName, byte[] manufacturerData, Func<IPrinterCommunication> generateCommunication)
        {
            lock (_deviceFoundLock)
            {
                // Check if it is already found
                var printer = _printers.FirstOrDefault(p => p?.Name == deviceName);

                if (printer == null)
                {
                    // An unknown device with another driver returns here, before its manufacturer
                    // data would be forwarded.
                    if (driverName != "DYMO LabelManager Executive 640")
                    {
                        return;
                    }

                    // We need to create a new printer object
                    printer = PrinterFactory.CreatePrinter(deviceName, "DYMO LabelManager Executive 640", generateCommunication(), 180);
                    _printers.Add(printer);
                    PrinterFound?.Invoke(this, printer);
                }


                // Check if we have manufacturer data. This is optional in the BLE spec so we need to check for null.
                if (manufacturerData != null)
                {
                    //Send the manufacturerData to the printer so that it can update things like "PrintInProgress" or printer status
                    (printer.PrinterCommunication as IBLEConnectionStatus)?.AdvertisementReceived(manufacturerData);
                }
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this and the wait handler
        /// run outside the caller's thread.
        /// </summary>
        private void _scanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_isScanning)
            {
                _scanTimer.Stop();
                // The phase flag flips only after the platform scan is told to stop, then the
                // pause begins.
                StopScanForDevices();
                _isScanning = false;
                _waitTimer.Start();
            }
        }

        /// <summary>
        /// Mirrors the scan handler: it restarts scanning only while in the pause phase.
        /// </summary>
        private void _waitTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!_isScanning)
            {
                _waitTimer.Stop();
                _isScanning = true;
                StartScanForDevices();
                _scanTimer.Start();
            }
        }
        protected abstract Task StartScanForDevices();
        protected abstract void StopScanForDevices();
    }
}
