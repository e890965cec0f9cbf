/*
 * Finds network printers through Bonjour DNS-SD and lets the user pick one. Start restarts the
 * Bonjour Windows service on a worker thread and then browses for _pdl-datastream._tcp. Each
 * service found is resolved, and a resolved one whose TXT records pass PrinterListFilter is added
 * to Printers. The DNSSD callbacks are marshalled through the Dispatcher, so _services, _resolvers
 * and Printers are touched only on the UI thread. Finish cancels and joins the worker, copies the
 * selection into the shared PrinterData and closes the browse and resolve handles.
 */
namespace DrameMex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Controls;
    using DYMO.Interop.Bonjour;

    /// <summary>
    /// Interaction logic for PrinterSelectPage.xaml
    /// </summary>
    public partial class PrinterSelectPage : WizardPageBase
    {
        private string _customName = string.Empty;
        private PrinterData _printerData;
        /// <summary>
        /// Finish signals this to stop the worker's service waits, and Start resets it so the page
        /// can be started again.
        /// </summary>
        private ManualResetEvent _cancelEvent = new ManualResetEvent(false);
        private DnsBrowseService _browser;
        /// <summary>
        /// Holds services waiting to be resolved; an entry leaves once it is resolved or when the
        /// service disappears.
        /// </summary>
        private List<DnsServiceData> _services = new List<DnsServiceData>();
        private List<DnsResolveService> _resolvers = new List<DnsResolveService>();
        /// <summary>
        /// Non-null while the page is started; Start and Finish check it so that repeated calls do
        /// nothing.
        /// </summary>
        private Thread _restartThread;
        private static string[] _supportedModels = new string[] { "LabelManager Wireless PnP", "LabelWriter Wireless" };

        public ObservableCollection<PrinterData> Printers { get; private set; }

        public string CustomName
        {
            get
            {
                return _customName;
            }
            set
            {
                _customName = value;
                NotifyPropertyChanged("CustomName");
            }
        }

        public PrinterSelectPage(PrinterData data)
        {
            _printerData = data;
            this.Printers = new ObservableCollection<PrinterData>();
            this.InitializeComponent();

            this.CanGoBack = true;
            this.CustomName = _printerData.CustomName;
        }

        public override bool Start()
        {
            // The page is already started, and a second worker would also attach the DNSSD
            // handlers twice.
            if (_restartThread != null)
                return true;

            _restartThread = new Thread(threadParam =>
            {
                var cancelEvent = threadParam as ManualResetEvent;
                try
                {
                    // Errors while stopping or starting the service are ignored and browsing still
                    // goes ahead; only a cancel during a wait ends the thread early.
                    var serviceController = new ServiceController("Bonjour Service");
                    if (serviceController.Status != ServiceControllerStatus.Stopped && serviceController.Status != ServiceControllerStatus.StopPending)
                    {
                        serviceController.Stop();
                        if (!serviceController.WaitForStatus(ServiceControllerStatus.Stopped, cancelEvent))
                            return;
                    }

                    // start Bonjour service
                    serviceController.Start();
                    if (!serviceController.WaitForStatus(ServiceControllerStatus.Running, cancelEvent))
                        return;
                }
                catch (Exception)
                {  }

                // The browse runs only if Finish has not yet signalled cancel.
                if (cancelEvent.WaitOne(0))
                    return;

                _browser = DNSSD.Browse(default(DnsServiceFlags), 0, "_pdl-datastream._tcp", null);
            });

            // The handlers are attached before the worker starts, so they are in place before the
            // browse begins.
            DNSSD.ServiceAdded += OnServiceAdded;
            DNSSD.ServiceRemoved += OnServiceRemoved;
            DNSSD.ServiceResolved += OnServiceResolved;

            _cancelEvent.Reset();
            _restartThread.Start(_cancelEvent);

            return true;
        }

        public override bool Finish()
        {
            if (_restartThread == null)
                return true;

            _cancelEvent.Set();
            // After the join the worker has either given up or assigned _browser, so the close
            // below sees its final value.
            _restartThread.Join();

            PrinterData selectedPrinter = this.printersList.SelectedItem as PrinterData;
            _printerData.UseHostName = true;

            if (selectedPrinter != null)
            {
                _printerData.ServiceData = selectedPrinter.ServiceData;
                _printerData.ResolveData = selectedPrinter.ResolveData;
                _printerData.CustomName = this.CustomName;
                // An empty custom name falls back to the service name that the printer advertises.
                if (String.IsNullOrEmpty(_printerData.CustomName))
                {
                    _printerData.CustomName = selectedPrinter.ServiceData.ServiceName;
                }
            }

            if (_browser != null)
                _browser.Close();

            foreach (var resolver in _resolvers)
                resolver.Close();

            DNSSD.ServiceAdded -= OnServiceAdded;
            DNSSD.ServiceRemoved -= OnServiceRemoved;
            DNSSD.ServiceResolved -= OnServiceResolved;

            _restartThread = null;

            return true;
        }

        private void OnServiceAdded(DnsServiceData serviceData)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                _services.Add(serviceData);
                _resolvers.Add(DNSSD.Resolve(serviceData));
            }));
        }

        private void OnServiceRemoved(DnsServiceData serviceData)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The service leaves the pending list, and a listed printer with the same
                // ServiceData leaves Printers. The loop breaks right after Remove because a
                // collection changed during foreach cannot go on being enumerated.
                _services.Remove(_services.Find(s => s == serviceData));

                foreach (PrinterData printer in this.Printers)
                {
                    if (printer.ServiceData == serviceData)
                    {
                        this.Printers.Remove(printer);
                        break;
                    }
                }
            }));
        }

        private void OnServiceResolved(IntPtr svcRef, DnsResolveData resolveData)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The callback is matched to its resolver by the native service reference that it
                // reports.
                DnsResolveService resolver = _resolvers.Find(r => r.Ref == svcRef);
                if (resolver != null && resolver.Ref == svcRef)
                {
                    DnsServiceData serviceData = _services.Find(s => s == resolver.Source);
                    if (serviceData != null)
                    {
                        if (PrinterListFilter(resolveData))
                            this.Printers.Add(new PrinterData(serviceData, resolveData));

                        // The service is dropped and its resolver closed even when the filter
                        // rejects it, so a rejected service leaves no pending work.
                        _services.Remove(serviceData);
                    }
                    resolver.Close();
                    _resolvers.Remove(resolver);
                }
            }));
        }

        private void PrintersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Advancing is allowed only while some printer is selected.
            this.CanAdvance = e.AddedItems.Count > 0;
        }

        private bool PrinterListFilter(DnsResolveData resolveData)
        {
            string manufacturer = resolveData.TxtRecords.GetValue("usb_MFG");
            string model = resolveData.TxtRecords.GetValue("usb_MDL");
            // Both TXT records must be present. The manufacturer must equal a fixed name and the
            // model one of _supportedModels, each compared ignoring case, so a usb_MDL of
            // "labelwriter wireless" passes while a record without usb_MDL is rejected.
            return manufacturer != null && String.Compare(manufacturer, "DYMO", true) == 0 && model != null && _supportedModels.Any(m => String.Compare(m, model, true) == 0);
        }
    }

    /// <summary>
    /// Holds one discovered printer's service and resolve results; the window's shared instance
    /// also carries CustomName and UseHostName for the next page.
    /// </summary>
    public class PrinterData
    {
        public DnsServiceData ServiceData { get; set; }
        public DnsResolveData ResolveData { get; set; }
        public string CustomName { get; set; }
        public bool UseHostName { get; set; }

        public PrinterData(DnsServiceData serviceData, DnsResolveData resolveData)
        {
            this.ServiceData = serviceData;
            this.ResolveData = resolveData;
        }
    }
}
