/*
 * Hosts the printing service over HTTP or HTTPS on the first usable port of a range, and manages
 * the certificates and port setup behind it through the platform framework. StartHost creates one
 * WebServiceHost per candidate port until one opens. It keeps that host, its port and its URI
 * until StopHost closes the host and clears that state. SetupHost generates a fresh root and
 * server certificate and hands them to the framework. ValidateService, CleanupHost and RepairHost
 * identify those certificates only by their fixed serial numbers from Crypto. Each method that
 * takes a range swaps a reversed start and end before building the inclusive port list.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace DYMO.CALROREX.Printing.Service
{
    public class DymoWcfHost
    {
        /// <summary>
        /// Non-null only while a host is open; StartHost uses it to detect that the service is
        /// already running.
        /// </summary>
        private WebServiceHost _serviceHost;
        private ICalrorexPlatformFramework _framework;
        
        private const int DefaultStartPort = 41951;
        private const int DefaultEndPort = 41960;
        
        static DymoWcfHost()
        {
        }

        private string _serviceUri = string.Empty;
        private int _servicePort = 0;

        /// <summary>
        /// When true, the host uses https with transport security and the certificate and port
        /// checks run; when false, it uses plain http.
        /// </summary>
        private bool _useSSL = true;

        public DymoWcfHost(ICalrorexPlatformFramework framework)
        {
            if (framework == null)
            {
                throw new ArgumentNullException("framework");
            }

            _framework = framework;
        }

        public int ServicePort
        {
            get
            {
                return _servicePort;
            }
        }

        public string ServiceUri
        {
            get
            {
                return _serviceUri;
            }
        }

        public bool IsUseSSL
        {
            get { return _useSSL; }
        }

        /// <summary>
        /// A single port becomes a one-port range.
        /// </summary>
        public int StartHost(string host, string path, int port)
        {
            return StartHost(host, path, port, port);
        }

        public int StartHost(string host, string path, int startPort, int endPort)
        {
            // A second call while running returns the current port without checking host, path or
            // range.
            if (_serviceHost != null)
            {
                return _servicePort;
            }

            if (startPort > endPort)
            {
                Utils.Swap(ref startPort, ref endPort);
            }

            // The range is inclusive: 41951 to 41960 gives end - start + 1 = 10 ports.
            var ports = Enumerable.Range(startPort, endPort - startPort + 1);
            if (_useSSL)
            {
                try
                {
                    // The framework may narrow or replace the candidate ports for the server
                    // certificate; if it throws, a warning is traced and the full range is tried.
                    ports = _framework.ValidateHostPorts(Crypto.ExchangeSerial, ports);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning("Host setup failed: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }

            foreach (var p in ports)
            {
                WebServiceHost svcHost = null;
                try 
                {
                    var uriStr = string.Format("{0}://{1}:{2}{3}", _useSSL ? "https" : "http", host, p, path);
                    // Each attempt gets a new service instance around the same framework.
                    svcHost = new WebServiceHost(new DymoPrintingService(_framework), new Uri(uriStr));

                    // Metadata is offered over HTTPS GET only, and fault messages include
                    // exception details, reusing a debug behavior if one is already present.
                    svcHost.Description.Behaviors.Add(new ServiceMetadataBehavior { HttpGetEnabled = false, HttpsGetEnabled = true });
                    var debugBehavior = svcHost.Description.Behaviors.Find<ServiceDebugBehavior>();

                    if (debugBehavior != null)
                    {
                        debugBehavior.IncludeExceptionDetailInFaults = true;
                    }
                    else
                    {
                        svcHost.Description.Behaviors.Add(new ServiceDebugBehavior { IncludeExceptionDetailInFaults = true });
                    }

                    // Exact host name matching means requests must use the host string given here.
                    // The size limit is 4 * 1024 * 1024 = 4194304 bytes, and streamed transfer
                    // hands request bodies to the Stream parameters without buffering them whole.
                    var httpBinding = new WebHttpBinding(_useSSL ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None)
                    {
                        HostNameComparisonMode = HostNameComparisonMode.Exact,
                        MaxReceivedMessageSize = 4 * 1024 * 1024,
                        TransferMode = TransferMode.Streamed,
                        CrossDomainScriptAccessEnabled = true
                    };

                    var endpoint = svcHost.AddServiceEndpoint(typeof(IDymoPrintingService), httpBinding, uriStr);

                    // WebHttpBehavior makes the endpoint answer plain HTTP verbs, CorsBehavior
                    // adds the cross-origin headers to each reply, and MessageInspectorBehavior is
                    // attached only in verbose mode.
                    endpoint.Behaviors.Add(new WebHttpBehavior());
                    endpoint.Behaviors.Add(new CorsBehavior());
                    if (Settings.Default.Verbose)
                        endpoint.Behaviors.Add(new MessageInspectorBehavior());
                    
                    svcHost.Open();
                    
                    // State is recorded only after Open succeeds, so a failed port leaves the
                    // fields unchanged.
                    _serviceHost = svcHost;
                    _serviceUri = uriStr;
                    _servicePort = p;

                    System.Diagnostics.Trace.TraceInformation("StartHost: {0}", uriStr);
                    return p;
                }
                catch (Exception ex) when (ex is AddressAlreadyInUseException || ex is System.Net.Sockets.SocketException)
                {
                    // move to next port (Mono raises SocketException for a port in use)
                    svcHost.Abort();
                    // Only these two exception types move on to the next port; any other failure
                    // leaves StartHost at once.
                    continue;
                }
            }

            // Reached when every candidate port was in use or the filtered list was empty; the
            // message shows the swapped range.
            throw new AddressAlreadyInUseException(string.Format(Resources.Strings.ErrorServiceStartFailed, startPort, endPort));
        }

        public int ValidateService(string host, string path, int startPort, int endPort)
        {
            // Unlike in StartHost, failures from the certificate and port checks here propagate to
            // the caller.
            _framework.ValidateHostCertificates(Crypto.RootSerial, Crypto.ExchangeSerial);

            if (startPort > endPort)
            {
                Utils.Swap(ref startPort, ref endPort);
            }

            var ports = Enumerable.Range(startPort, endPort - startPort + 1);
            if (_useSSL)
            {
                ports = _framework.ValidateHostPorts(Crypto.ExchangeSerial, ports);
            }

            foreach (var p in ports)
            {
                // Ports with nothing listening are skipped without sending a request.
                if (!_framework.IsPortOpen(p))
                {
                    continue;
                }

                // Asks each listening port for its StatusConnected resource under the same path.
                var uriStr = string.Format("{0}://{1}:{2}{3}/StatusConnected", _useSSL ? "https" : "http", host, p, path);
                var connReq = WebRequest.Create(uriStr);
                var response = connReq.GetResponse();
                var stream = response.GetResponseStream();
                var webResponse = new StreamReader(response.GetResponseStream()).ReadToEnd();

                // The body is lower-cased and stripped of quotes, so a reply of "True" with quotes
                // or a bare true both count; the first port that answers this way is returned.
                if (webResponse.ToLower().Replace("\"", "") == "true")
                {
                    return p;
                }
            }

            // Thrown when no port in the list answered true.
            throw new Exception(Resources.Strings.ErrorNotListening);
        }

        public bool SetupHost(string host, string path, int startPort, int endPort)
        {
            if (_useSSL)
            {
                if (startPort > endPort)
                {
                    Utils.Swap(ref startPort, ref endPort);
                }

                try
                {
                    // Every call creates new key pairs and certificates, but the fixed serials
                    // stay the same, which is how the other methods find them.
                    var rootCert = Crypto.GenerateRootCert();
                    var exchCert = Crypto.GenerateExchangeCert(rootCert);

                    // The root goes to the framework without its private key. The server
                    // certificate keeps its key in the machine key store, persisted beyond the
                    // lifetime of this object.
                    var rootNetCert = rootCert.ToNetCertificate2(false, X509KeyStorageFlags.DefaultKeySet, "DYMO Web Service Root CA");
                    var exchNetCert = exchCert.ToNetCertificate2(true, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet, "DYMO Web Service Certificate");

                    _framework.SetupHostSSL(rootNetCert, exchNetCert, host, path, Enumerable.Range(startPort, endPort - startPort + 1));
                }
                catch (Exception ex)
                {
                    // A failed SSL setup is traced and reported as false instead of being thrown.
                    System.Diagnostics.Trace.TraceWarning("SSL setup failed: " + ex.Message + "\r\n" + ex.StackTrace);
                    // don't care
                    return false;
                }
            }

            return true;
        }

        public bool CleanupHost(string host, string path, int startPort, int endPort)
        {
            if (startPort > endPort)
            {
                Utils.Swap(ref startPort, ref endPort);
            }

            try 
            {
                // Certificates are named to the framework by serial number only.
                _framework.CleanupHost(Crypto.RootSerial, Crypto.ExchangeSerial, host, path, Enumerable.Range(startPort, endPort - startPort + 1));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Host cleanup failed: " + ex.Message + "\r\n" + ex.StackTrace);
                // don't care  
                return false;
            }

            return true;
        }

        public bool RepairHost(string host, string path, int startPort, int endPort)
        {
            if (startPort > endPort)
            {
                Utils.Swap(ref startPort, ref endPort);
            }

            try 
            { 
                // Same contract as CleanupHost: failures are traced and turned into false.
                _framework.RepairHost(Crypto.RootSerial, Crypto.ExchangeSerial, host, path, Enumerable.Range(startPort, endPort - startPort + 1));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Host repair failed: " + ex.Message + "\r\n" + ex.StackTrace);
                // don't care
                return false;
            }

            return true;
        }

        public void StopHost()
        {
            // When no host is open, only the fields are reset; afterwards StartHost can open a new
            // host.
            if (_serviceHost != null)
            {
                _serviceHost.Close();
            }

            _servicePort = 0;
            _serviceUri = string.Empty;
            _serviceHost = null;
        }
    }
}
