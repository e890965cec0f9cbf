/*
 * Implements the platform interface on Windows. Label and printer calls are forwarded to the Label
 * Framework COM object. For HTTPS, the root certificate goes into the LocalMachine Root store and
 * the exchange certificate into My; then, for each port, http.sys gets an SSL binding of the
 * exchange certificate's hash and a URL reservation. Cleanup deletes the per-port entries first
 * and the certificates after. Repair finds both certificates by serial number and runs setup
 * again. Each HttpServer is disposed at the end of its operation.
 */
using DYMO.CALROREX.Printing.Service;
using DYMO.CALROREX.Printing.Service.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// The label engine of the service on Windows: the Label Framework, with the SSL set-up of
	/// http.sys (certificate binding and URL reservation per port) and the machine certificate stores.
	/// </summary>
	public class CalrorexWindowsFramework : ICalrorexPlatformFramework
	{
		/// <summary>
		/// Application id stored with every SSL binding created here; deletes pass Guid.Empty
		/// instead.
		/// </summary>
		static readonly Guid AppId = new Guid("6F1E0C5A-3B7D-4C21-9A0E-2D4B8C7F5E13");
		/// <summary>
		/// SDDL security descriptor used for every URL reservation made or deleted here.
		/// </summary>
		const string UrlAclSddl = "D:(A;;GX;;;WD)";

		readonly DYMO.Label.Framework.Com.Framework _framework;

		public CalrorexWindowsFramework()
		{
			// If creation fails, the error is logged and rethrown, so no instance exists without a
			// framework object.
			try
			{
				_framework = new DYMO.Label.Framework.Com.Framework();
			}
			catch (Exception ex)
			{
				Logger.LogException("Label framework failed", ex);
				throw new Exception(Strings.ErrorNoPlatformBridge, ex);
			}
		}

		#region labels and printers
		public bool CheckServiceStatus()
		{
			// _framework is set whenever the constructor returned, so this is true for any
			// constructed instance.
			return _framework != null;
		}

		public string GetPrinters()
		{
			return _framework.GetPrintersInfo();
		}

		public string OpenLabelFile(string fileName)
		{
			return _framework.LoadLabelXml(fileName);
		}

		public void PrintLabel(string printerName, string printParamsXml, string labelXml, string labelSetXml)
		{
			_framework.PrintLabel(printerName, printParamsXml, labelXml, labelSetXml);
		}

		public void PrintLabel2(string printerName, string printParamsXml, string labelXml, string labelSetXml)
		{
			_framework.PrintLabel(printerName, printParamsXml, labelXml, labelSetXml);
		}

		public string RenderLabel(string labelXml, string renderParamsXml, string printerName)
		{
			return _framework.RenderLabel(labelXml, renderParamsXml, printerName);
		}

		public string LoadImageAsPngBase64(string imageUri)
		{
			return _framework.LoadImageAsPngBase64(imageUri);
		}
		#endregion

		#region host SSL set-up
		/// <summary>
		/// Certificates are added before any port. Each port is handled on its own, so a failure on
		/// one port does not stop the others. The returned list holds only ports where both the
		/// binding and the reservation succeeded.
		/// </summary>
		public IEnumerable<int> SetupHostSSL(X509Certificate2 rootCert, X509Certificate2 exchangeCert, string host, string servicePath, IEnumerable<int> inPorts)
		{
			AddCertificate(StoreName.Root, rootCert);
			AddCertificate(StoreName.My, exchangeCert);

			var ports = new List<int>();
			using (var http = new HttpServer())
			{
				foreach (var port in inPorts)
				{
					var endpoint = new IPEndPoint(IPAddress.Parse(host), port);
					// an older binding of the port is replaced
					using (var old = new SslConfig(endpoint, null, Guid.Empty))
						http.DeleteSslConfig(old);

					// GetCertHash gives the thumbprint bytes that http.sys uses to find the
					// certificate in the MY store.
					using (var ssl = new SslConfig(endpoint, exchangeCert.GetCertHash(), AppId))
					using (var acl = new UrlAclConfig(UrlPrefix(host, servicePath, port), UrlAclSddl))
					{
						// The reservation is deleted first so that adding it does not fail with
						// ERROR_ALREADY_EXISTS. The result of the delete is ignored.
						http.DeleteUrlAclConfig(acl);
						// With &&, the reservation is attempted only after the binding succeeds;
						// if the reservation fails, the binding stays but the port is not
						// reported.
						if (http.SetSslConfig(ssl) == WinError.NO_ERROR && http.SetUrlAclConfig(acl) == WinError.NO_ERROR)
							ports.Add(port);
					}
				}
			}
			return ports;
		}

		/// <summary>
		/// Delete results are ignored, so ports or certificates that are already gone cause no
		/// error, and the method returns true.
		/// </summary>
		public bool CleanupHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts)
		{
			using (var http = new HttpServer())
			{
				foreach (var port in inPorts)
				{
					using (var ssl = new SslConfig(new IPEndPoint(IPAddress.Parse(host), port), null, Guid.Empty))
						http.DeleteSslConfig(ssl);
					using (var acl = new UrlAclConfig(UrlPrefix(host, servicePath, port), UrlAclSddl))
						http.DeleteUrlAclConfig(acl);
				}
			}

			RemoveCertificate(StoreName.My, exchangeSerial);
			RemoveCertificate(StoreName.Root, rootSerial);
			return true;
		}

		public bool RepairHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts)
		{
			// Repair needs both certificates still in the stores. It reports success when at least
			// one port is configured again.
			var root = FindCertificate(StoreName.Root, rootSerial);
			var exchange = FindCertificate(StoreName.My, exchangeSerial);
			if (root == null || exchange == null)
				return false;

			return SetupHostSSL(root, exchange, host, servicePath, inPorts).Any();
		}

		public void ValidateHostCertificates(string rootSerial, string exchangeSerial)
		{
			if (FindCertificate(StoreName.Root, rootSerial) == null)
				throw new Exception(string.Format(Strings.ErrorNoRootCert, rootSerial));
			if (FindCertificate(StoreName.My, exchangeSerial) == null)
				throw new Exception(string.Format(Strings.ErrorNoExchangeCert, exchangeSerial));
		}

		/// <summary>
		/// Each port is looked up at 127.0.0.1. A port is kept only when it has a binding whose
		/// hash equals the exchange certificate's hash. If no port matches, the method throws.
		/// </summary>
		public IEnumerable<int> ValidateHostPorts(string exchangeSerial, IEnumerable<int> inPorts)
		{
			var exchange = FindCertificate(StoreName.My, exchangeSerial);
			if (exchange == null)
				throw new Exception(string.Format(Strings.ErrorNoExchangeCert, exchangeSerial));

			var hash = exchange.GetCertHash();
			List<int> ports;
			using (var http = new HttpServer())
			{
				// ToList runs the lazy filter while the HttpServer is still open; without it the
				// queries would run after disposal.
				ports = inPorts.Where(p =>
				{
					var set = http.GetSslSet(new IPEndPoint(IPAddress.Loopback, p));
					return set.Hash != null && set.Hash.SequenceEqual(hash);
				}).ToList();
			}

			if (ports.Count == 0)
				throw new Exception(Strings.ErrorNoPorts);
			return ports;
		}

		public bool IsPortOpen(int port)
		{
			// True when any active TCP listener, on any local address, uses the port.
			return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port);
		}

		/// <summary>
		/// Started at logon, like the Mac host.
		/// </summary>
		public bool IsAutoStarted
		{
			get { return true; }
		}
		#endregion

		#region helpers
		static string UrlPrefix(string host, string servicePath, int port)
		{
			return string.Format("https://{0}:{1}{2}/", host, port, servicePath);
		}

		static X509Certificate2 FindCertificate(StoreName storeName, string serial)
		{
			var store = new X509Store(storeName, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				// validOnly is false, so expired or untrusted certificates are still found. The
				// first match is returned, or null if there is none.
				return store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false).OfType<X509Certificate2>().FirstOrDefault();
			}
			finally
			{
				store.Close();
			}
		}

		static void AddCertificate(StoreName storeName, X509Certificate2 cert)
		{
			var store = new X509Store(storeName, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			store.Add(cert);
			store.Close();
		}

		static void RemoveCertificate(StoreName storeName, string serial)
		{
			var store = new X509Store(storeName, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			// Removes every certificate with that serial number; when none matches, nothing is
			// removed.
			store.RemoveRange(store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false));
			store.Close();
		}
		#endregion
	}
}
