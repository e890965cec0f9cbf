using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DYMO.CALROREX.Printing.Host;
using DYMO.CALROREX.Printing.Service;
using Tests._023;
using Xunit;

namespace Tests._002
{
    /// <summary>The service hosted in this process over the Mac framework, with the certificates of the Mac host's /i.</summary>
    [Collection("MacHost")]
    public class ServiceTests : IDisposable
    {
        readonly string _xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly DymoWcfHost _host;
        readonly string _base;

        public ServiceTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(MacHost.SetUpHome.Value, ".config"));
            _host = new DymoWcfHost(new CalrorexOSXFramework());
            // StartHost returns the port it bound, which goes into the base address together with
            // the service path.
            _base = "https://127.0.0.1:" + _host.StartHost("127.0.0.1", MacHost.Path_, 41951, 41960) + MacHost.Path_ + "/";
        }

        public void Dispose()
        {
            _host.StopHost();
            // Restoring a variable that was unset passes null, which removes it again.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _xdg);
        }

        [Fact]
        public void StatusCheckAndFaults()
        {
            using (var resp = MacHost.Send(_base + "StatusConnected"))
            {
                Assert.Equal("*", resp.Headers["Access-Control-Allow-Origin"]);
                Assert.Equal("true", MacHost.Body(resp));
            }
            var check = MacHost.Send(_base + "Check");
            Assert.StartsWith("text/html", check.ContentType);
            Assert.Contains("<b>OK</b>", MacHost.Body(check));

            // a POST without labelSetXml
            var print = MacHost.Send(_base + "PrintLabel", "printerName=P&printParamsXml=&labelXml=x");
            Assert.Equal(HttpStatusCode.InternalServerError, print.StatusCode);
            // The missing form field surfaces as a 500 whose body names the failed dictionary
            // lookup.
            Assert.Contains("KeyNotFoundException", MacHost.Body(print));
        }

        [Fact]
        public void FormBodyPlusIsSpaceAndTrailingAmpersandIsIgnored()
        {
            var print = MacHost.Send(_base + "PrintLabel", "printerName=My+Printer&printParamsXml=&labelXml=x&labelSetXml=&");
            // WebAddin.PrintWith throws with the printer name in its message for every printer, so
            // this text shows that "+" was decoded to a space and the trailing "&" did not break
            // the parse.
            Assert.Contains("Printer not found: My Printer", MacHost.Body(print));
        }

        [Fact]
        public void BusyPortFallsBackToNext()
        {
            var busy = new TcpListener(IPAddress.Loopback, 41958);
            busy.Start();
            var second = new DymoWcfHost(new CalrorexOSXFramework());
            try
            {
                // With 41958 held by the listener, the host moves on to 41959 within the range
                // 41958 to 41960.
                Assert.Equal(41959, second.StartHost("127.0.0.1", MacHost.Path_, 41958, 41960));
                Assert.Equal("true", MacHost.Body(MacHost.Send(second.ServiceUri + "/StatusConnected")));
            }
            finally
            {
                second.StopHost();
                busy.Stop();
            }
        }

        [Fact]
        public void ImageAndLabelFiles()
        {
            var png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new Bitmap(3, 2)) bmp.Save(png, ImageFormat.Png);
            var b64 = MacHost.Body(MacHost.Send(_base + "LoadImageAsPngBase64?imageUri=" + Uri.EscapeDataString(new Uri(png).AbsoluteUri)));
            // The body is a JSON string, so the quotes are trimmed and escaped slashes restored
            // before the Base64 is decoded and compared byte for byte with the file.
            Assert.Equal(File.ReadAllBytes(png), Convert.FromBase64String(b64.Trim('"').Replace("\\/", "/")));

            var missing = MacHost.Send(_base + "OpenLabelFile?fileName=" + Uri.EscapeDataString(png + ".label"));
            Assert.Equal(HttpStatusCode.InternalServerError, missing.StatusCode);
            // WebAddin.OpenLabelFile returns an empty string for a path that does not exist, and
            // the service answers that with a 500 and this message.
            Assert.Contains("does not represent valid label file", MacHost.Body(missing));
        }
    }
}
