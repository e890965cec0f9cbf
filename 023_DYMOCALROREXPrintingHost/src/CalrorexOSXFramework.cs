/*
 * Implements the macOS platform layer. Label work (listing printers, opening, printing and
 * rendering labels) is forwarded to a native WebAddin object. SSL setup trusts a root certificate
 * and writes per-port certificate and key files for Mono's HttpListener. The native library is
 * loaded in the constructor, so construction throws when the library is absent. Every call into
 * WebAddin is serialized on one lock and wrapped in an autorelease pool. SetupHostSSL,
 * ValidateHostPorts and CleanupHost share one folder and the {port}.cer / {port}.pvk naming, so a
 * port set up by one method is found by the others.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DYMO.CALROREX.Printing.Service;
using Mono.Security.Authenticode;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using WebAddinDll;

using System.Collections.Generic;
using System.Linq;

namespace DYMO.CALROREX.Printing.Host
{
    public class CalrorexOSXFramework : ICalrorexPlatformFramework
    {
        #region private

        /// <summary>
        /// Native label engine, replaced on every LoadWebAddin call and used by all the label
        /// methods.
        /// </summary>
        WebAddin _framework;
        /// <summary>
        /// Single lock for every access to _framework, so native calls never overlap and a reload
        /// cannot swap the object during a call.
        /// </summary>
        readonly object _sync = new object();

        #endregion


        #region Constructor

        public CalrorexOSXFramework()
        {
            // Loading here makes construction fail with an exception when the native library
            // cannot be loaded.
            LoadWebAddin();
        }

        #endregion

        #region Framework


        /// <summary>
        /// Looks for libWebAddin.dylib in the folder of the running assembly; CodeBase is a file
        /// URI, and LocalPath turns it into a file system path. dlopen is called with mode 0, and
        /// only a non-zero handle leads to a WebAddin instance. A missing file or a failed load
        /// leaves _framework null and throws NullReferenceException.
        /// </summary>
        void LoadWebAddin()
        {
            var assemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            var assemblyFolder = Path.GetDirectoryName(assemblyPath);
            var webAddinPath = Path.Combine(assemblyFolder, "libWebAddin.dylib");

            _framework = null;
            if (File.Exists(webAddinPath))
            {
                var handle = Dlfcn.dlopen(webAddinPath, 0);
                if (IntPtr.Zero != handle)
                {
                    _framework = new WebAddin();
                }
            }

            if (_framework == null)
            {
                throw new NullReferenceException();
            }
        }

        #endregion

        #region ICalrorexPlatformFramework impementation

        /// <summary>
        /// Reports health by reloading the native library under the lock; any exception during the
        /// load yields false.
        /// </summary>
        public bool CheckServiceStatus()
        {
            try
            {
                lock (_sync)
                {
                    LoadWebAddin();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        public string GetPrinters()
        {
            lock (_sync)
            {
                // Objective-C objects autoreleased during the native call are released when the
                // pool is disposed at the end of the using block.
                using (var pool = new NSAutoreleasePool())
                {
                    return _framework.GetPrinters();
                }
            }
        }
        public string OpenLabelFile(string fileName)
        {
            string result;
            Uri uriFile;
            // A string that parses as an absolute URI is passed on in its AbsoluteUri form, which
            // percent-escapes characters such as spaces; other strings reach the native call
            // unchanged.
            if(Uri.TryCreate(fileName, UriKind.Absolute, out uriFile))
                fileName = uriFile.AbsoluteUri;
    
            lock (_sync)
            {
                using (var pool = new NSAutoreleasePool())
                {
                    result = _framework.OpenLabelFile(fileName);
                }
            }
    
            // The native call signals an unreadable file with an empty string, which becomes an
            // ArgumentException naming the file.
            if (result.Length == 0)
            {
                throw new System.ArgumentException("File name does not represent valid label file: " + fileName, "fileName");
            }
    
            return result;

        }
        public void PrintLabel(string printerName, string printParamsXml, string labelXml, string labelSetXml)
        {
            lock (_sync)
            {
                using (var pool = new NSAutoreleasePool())
                {
                    _framework.PrintWith(printerName, printParamsXml, labelXml, labelSetXml);
                }
            }
        }
        /// <summary>
        /// Makes the same native PrintWith call as PrintLabel, with the same arguments.
        /// </summary>
        public void PrintLabel2(string printerName, string printParamsXml, string labelXml, string labelSetXml)
        {
            lock (_sync)
            {
                using (var pool = new NSAutoreleasePool())
                {
                    _framework.PrintWith(printerName, printParamsXml, labelXml, labelSetXml);
                }
            }
        }
        public string RenderLabel(string labelXml, string renderParamsXml, string printerName)
        {
            string result;
            lock (_sync)
            {
                using (var pool = new NSAutoreleasePool())
                {
                    result = _framework.RenderLabel(labelXml, renderParamsXml, printerName);
                }
            }
            return result;
        }
        /// <summary>
        /// Downloads the resource through WebRequest, so any scheme it supports works, buffers the
        /// whole response in memory and returns the bytes base64-encoded exactly as received, with
        /// no format conversion.
        /// </summary>
        public string LoadImageAsPngBase64(string imageUri)
        {  
            var req = WebRequest.Create(imageUri);
            using (var resp = req.GetResponse())
            {
                using (var strm = resp.GetResponseStream())
                {
                    byte[] bytes;
                    using (var ms = new MemoryStream())
                    {
                        strm.CopyTo(ms);
                        bytes = ms.ToArray();
                    }
                    return Convert.ToBase64String(bytes);
                }
            }
        }
        /// <summary>
        /// Adds the root certificate to the System keychain and runs Firefox.Setup with it; each
        /// step is best-effort and its errors are ignored. It then writes the exchange certificate
        /// and its RSA private key for each requested port, and every port gets identical files.
        /// X509ContentType.Cert exports only the public certificate in DER form, and the key goes
        /// to a separate .pvk file through Mono's PrivateKey. The input ports are returned
        /// unchanged.
        /// </summary>
        public IEnumerable<int> SetupHostSSL(X509Certificate2 rootCert, X509Certificate2 exchangeCert, string host, string servicePath, IEnumerable<int> inPorts)
        {
            try
            {
                Keychain.AddCertificate(rootCert);
            }
            catch (Exception) { }

            try
            {
                Firefox.Setup(rootCert);
            }
            catch (Exception) { }

            var userFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Folder under the user's application data where Mono's HttpListener looks for
            // {port}.cer and {port}.pvk; CleanupHost and ValidateHostPorts build the same path.
            var monoFolderPath = Path.Combine(Path.Combine(userFolderPath, ".mono"), "httplistener");

            Directory.CreateDirectory(monoFolderPath);

            var certFile = exchangeCert.Export(X509ContentType.Cert);
           
            PrivateKey privateKey = new PrivateKey();
            privateKey.RSA = exchangeCert.PrivateKey as RSA;

            foreach (var port in inPorts)
            {
                var cerPath = Path.Combine(monoFolderPath, string.Format("{0}.cer", port));
                var pvkPath = Path.Combine(monoFolderPath, string.Format("{0}.pvk", port));
                File.WriteAllBytes(cerPath, certFile);
                privateKey.Save(pvkPath);
            }
            return inPorts;
        }
        /// <summary>
        /// Best-effort removal of the root certificate from the keychain, found by its common name
        /// rather than its serial, and of the Firefox setup. It then deletes each port's
        /// certificate and key file where present, skipping missing files, and reports true.
        /// </summary>
        public bool CleanupHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts)
        {
            try
            {
                Keychain.RemoveCertificate("DYMO Root CA (for localhost)");
            }
            catch (Exception) { }

            try
            {
                Firefox.Cleanup();
            }
            catch (Exception) { }

            var userFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var monoFolderPath = Path.Combine(Path.Combine(userFolderPath, ".mono"), "httplistener");

            foreach (var port in inPorts)
            {
                var cerPath = Path.Combine(monoFolderPath, string.Format("{0}.cer", port));
                var pvkPath = Path.Combine(monoFolderPath, string.Format("{0}.pvk", port));
                if (File.Exists(cerPath))
                {
                    File.Delete(cerPath);
                }
                if (File.Exists(pvkPath))
                {
                    File.Delete(pvkPath);
                }
            }
            return true;
        }
        public bool RepairHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts)
        {
            return true;
        }
        public void ValidateHostCertificates(string rootSerial, string exchangeSerial)
        {
        }
        /// <summary>
        /// Keeps, in input order, only the ports for which both the .cer and the .pvk file exist;
        /// for example, ports 1, 2 and 3 with files only for 2 give [2]. An empty result throws
        /// with the localized ErrorNoPorts text.
        /// </summary>
        public IEnumerable<int> ValidateHostPorts(string exchangeSerial, IEnumerable<int> inPorts)
        {
            var userFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var monoFolderPath = Path.Combine(Path.Combine(userFolderPath, ".mono"), "httplistener");

            var ports = new List<int> { };
            foreach (var port in inPorts)
            {
                var cerPath = Path.Combine(monoFolderPath, string.Format("{0}.cer", port));
                var pvkPath = Path.Combine(monoFolderPath, string.Format("{0}.pvk", port));
                if (File.Exists(cerPath) && File.Exists(pvkPath))
                {
                    ports.Add(port);
                }
            }
            if (ports.Count == 0)
            {
                throw new System.Exception(StringsMac.LocalizedString("ErrorNoPorts"));
            }
            return ports;  
        }
        /// <summary>
        /// Returns true when the port is taken, meaning that starting a listener on it throws
        /// SocketException; if the listener starts, the port is free and false is returned. The
        /// finally block stops the listener in either case, so the probe does not keep the port.
        /// </summary>
        public bool IsPortOpen(int port)
        {
            TcpListener serverSocket = null;
            try
            {
                var host = "127.0.0.1";
                var endPoint = Dns.GetHostEntry(host).AddressList[0];
                serverSocket = new TcpListener(endPoint, port);
                serverSocket.Start();
                return false;
            }
            catch (SocketException)
            {
                return true;
            }
            finally
            {
                if (serverSocket != null)
                {
                    serverSocket.Stop();
                }
            }
        }
        /// <summary>
        /// Always true on this platform; MainClass combines it with Settings.Default.AutoStart to
        /// decide whether launch goes on.
        /// </summary>
        public bool IsAutoStarted
        {
            get
            {
                return true;
            }
        }

        #endregion

    }
}
