using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace Tests._023
{
    [CollectionDefinition("MacHost", DisableParallelization = true)]
    public class MacHostCollection { }

    /// <summary>The Mac host program under Mono, each run in a home folder of its own.</summary>
    public static class MacHost
    {
        public const string Path_ = "/DYMO/CALROREX/Printing";

        // "/i" once: generating the two RSA-4096 keys takes long
        public static readonly Lazy<string> SetUpHome = new Lazy<string>(() =>
        {
            string home;
            do
            {
                home = NewHome();
                Assert.True(Run(home, "/i").WaitForExit(300000));
            } while (!MonoTlsTakesKey(home));
            return home;
        });

        /// <summary>
        /// Mono's TLS on Linux refuses a private key whose D, DP, DQ or InverseQ starts with a zero byte (a few keys in
        /// a hundred; seen as connections reset): such a set-up is made again. The PVK blob holds, little-endian after
        /// its 44-byte headers, the modulus, P, Q, DP, DQ, InverseQ (half length each) and D.
        /// </summary>
        static bool MonoTlsTakesKey(string home)
        {
            var pvk = File.ReadAllBytes(Path.Combine(CertDir(home), "41951.pvk"));
            int n = BitConverter.ToInt32(pvk, 36) / 8, half = n / 2, end = 44 + n + 2 * half;
            return new[] { half, half, half, n }.All(len => pvk[(end += len) - 1] != 0);
        }

        public static string NewHome()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "t023-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        public static string CertDir(string home)
        {
            return Path.Combine(home, ".config", ".mono", "httplistener");
        }

        public static Process Run(string home, string args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DYMO.CALROREX.Printing.Host.Mac.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            psi.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
            return Process.Start(psi);
        }

        static MacHost()
        {
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
        }

        public static HttpWebResponse Send(string url, string post = null)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Timeout = 10000;
            if (post != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                using (var w = new StreamWriter(req.GetRequestStream())) w.Write(post);
            }
            try { return (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        public static string Body(HttpWebResponse resp)
        {
            using (resp) return new StreamReader(resp.GetResponseStream()).ReadToEnd();
        }
    }

    [Collection("MacHost")]
    public class MacHostTests
    {
        [Fact]
        public void InstallServeUninstall()
        {
            // /i: certificate and key for each of the ten ports
            var home = MacHost.SetUpHome.Value;
            var files = Directory.GetFiles(MacHost.CertDir(home)).Select(Path.GetFileName).ToList();
            foreach (var p in Enumerable.Range(41951, 10))
            {
                Assert.Contains(p + ".cer", files);
                Assert.Contains(p + ".pvk", files);
            }

            // no switch: the tray program starts the service and serves until it ends
            var host = MacHost.Run(home, "");
            try
            {
                string status = null;
                for (int i = 0; i < 60 && status == null; i++)
                {
                    Thread.Sleep(500);
                    try { status = MacHost.Body(MacHost.Send("https://127.0.0.1:41951" + MacHost.Path_ + "/StatusConnected")); }
                    catch (WebException) { }
                }
                Assert.Equal("true", status);
            }
            finally
            {
                host.Kill();
                host.WaitForExit();
            }

            // /u on a copy of the set-up home: the certificates go
            var copy = MacHost.NewHome();
            Directory.CreateDirectory(MacHost.CertDir(copy));
            foreach (var f in Directory.GetFiles(MacHost.CertDir(home)))
                File.Copy(f, Path.Combine(MacHost.CertDir(copy), Path.GetFileName(f)));
            Assert.True(MacHost.Run(copy, "/u").WaitForExit(60000));
            Assert.Empty(Directory.GetFiles(MacHost.CertDir(copy)));
            Directory.Delete(copy, true);
        }

        [Fact]
        public void StatusCheckWhileListingPrinters()
        {
            // StatusConnected reloads the label engine while other requests use it
            var framework = new DYMO.CALROREX.Printing.Host.CalrorexOSXFramework();
            var checks = new Thread(() => { for (int i = 0; i < 20000; i++) framework.CheckServiceStatus(); });
            checks.Start();
            while (checks.IsAlive)
                Assert.Equal("<Printers />", framework.GetPrinters());
            checks.Join();
        }
    }
}
