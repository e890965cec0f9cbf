/*
 * Implements the web service operations by handing each request to the platform framework supplied
 * at construction. Each operation writes a trace line and runs its framework call inside
 * WebUtils.ExecuteWrapped. String arguments taken from the URL are unescaped first, and POST
 * bodies are parsed into named parameters by WebUtils.ParseParametersStream. Check alone does not
 * touch the framework; it returns a fixed HTML page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;

namespace DYMO.CALROREX.Printing.Service
{
    /// <summary>
    /// InstanceContextMode.Single lets DymoWcfHost hand an already constructed instance to
    /// WebServiceHost, which WCF allows only in single-instance mode, so one object serves every
    /// call and shares _framework. UseSynchronizationContext = false keeps calls from being
    /// marshaled onto the opening thread's synchronization context.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class DymoPrintingService : IDymoPrintingService
    {
        private ICalrorexPlatformFramework _framework;

        public DymoPrintingService(ICalrorexPlatformFramework framework)
        {
            if (framework == null)
            {
                throw new ArgumentNullException("framework");
            }

            _framework = framework;
        }

        public Stream Check()
        {
            // The status text comes from resources and is wrapped in a minimal UTF-8 HTML page;
            // the content type is set on the current response because the returned Stream is sent
            // as raw bytes.
            string html = @"<html><meta http-equiv=""Content-Type"" content=""text/html; charset=UTF-8""/><body style=""text-align:center;color:DarkGreen;font-size:2em;""><b>" + Resources.Strings.ServiceCheckOkResponse + "</b></body></html>";
            byte[] resultBytes = Encoding.UTF8.GetBytes(html);
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            return new MemoryStream(resultBytes);
        }

        public bool CheckServiceStatus()
        {
            Trace.TraceInformation("CheckServiceStatus");

            return WebUtils.ExecuteWrapped(() =>
            {
                return _framework.CheckServiceStatus();
            });
        }

        public string GetPrinters()
        {
            Trace.TraceInformation("GetPrinters");

            return WebUtils.ExecuteWrapped<string>(() =>
            {
                return _framework.GetPrinters();
            });
        }

        public string OpenLabelFile(string fileName)
        {
            // Percent-decoding turns, for example, C%3A%5Clabels%5Ca.label into C:\labels\a.label
            // before it is logged and passed on.
            fileName = Uri.UnescapeDataString(fileName);

            Trace.TraceInformation("OpenLabelFile: " + fileName);

            return WebUtils.ExecuteWrapped<string>(() =>
            {
                return _framework.OpenLabelFile(fileName);
            });
        }

        public bool PrintLabel(Stream data)
        {
            // Parsing and the trace line run before ExecuteWrapped, so anything they throw does
            // not pass through that wrapper.
            var param = WebUtils.ParseParametersStream(data);

            Trace.TraceInformation("PrintLabel: " + param["printerName"]);

            return WebUtils.ExecuteWrapped<bool>(() =>
            {
                // The framework call returns nothing; reaching the next line is what yields true.
                _framework.PrintLabel(param["printerName"], param["printParamsXml"], param["labelXml"], param["labelSetXml"]);
                return true;
            });
        }

        public bool PrintLabel2(Stream data)
        {
            var param = WebUtils.ParseParametersStream(data);

            Trace.TraceInformation("PrintLabel2: " + param["printerName"]);

            return WebUtils.ExecuteWrapped<bool>(() =>
            {
                _framework.PrintLabel2(param["printerName"], param["printParamsXml"], param["labelXml"], param["labelSetXml"]);
                return true;
            });
        }

        public string RenderLabel(Stream data)
        {
            var param = WebUtils.ParseParametersStream(data);

            Trace.TraceInformation("RenderLabel: " + param["printerName"]);

            return WebUtils.ExecuteWrapped<string>(() =>
            {
                // The render call runs through Utils.RunTaskSTA, and .Result blocks this request
                // thread until that task finishes.
                return Utils.RunTaskSTA<string>(() =>
                {
                    return _framework.RenderLabel(param["labelXml"], param["renderParamsXml"], param["printerName"]);
                }).Result;
            });
        }

        public string LoadImageAsPngBase64(string imageUri)
        {
            // Unescaped the same way as the file name in OpenLabelFile.
            imageUri = Uri.UnescapeDataString(imageUri);

            Trace.TraceInformation("LoadImageAsPngBase64: " + imageUri);

            return WebUtils.ExecuteWrapped<string>(() =>
            {
                return _framework.LoadImageAsPngBase64(imageUri);
            });
        }
    }
}
