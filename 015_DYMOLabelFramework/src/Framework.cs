using System;
using System.Linq;

namespace DYMO.Label.Framework
{
    ///<summary>
    ///Main class of DYMO Label Framework. Contains static methods that can be used to do some of the most common operations with the framework.
    ///</summary>
    public static class Framework
    {
        #region API

        /// <summary>
        /// Returns an instance of ILabel interface that represents an instance of <see cref="Label"/> class.
        /// </summary>
        /// <param name="uri"> A uri of label that must be opened.</param>
        public static ILabel Open(string uri)
        {
            return Label.Open(uri);
        }

        /// <summary>
        /// Returns an instance of <see cref="IPrinters"/> interface that provides access to all printers, including
        /// virtual printers that are needed by the applications for conviniet label printing.
        /// </summary>
        public static IPrinters GetPrinters()
        {
            // Each call builds a new collection; nothing is cached between calls.
            return new Printers();
        }

        internal static Printers LabelWritersPrinters
        {
            get
            {
                // Each read builds a new filtered collection. Printers matching neither runtime
                // type appear only in GetPrinters.
                return new Printers(new CALROREX.Runtime.Printers().Where(p => p is CALROREX.Runtime.LabelWriterPrinter));
            }
        }

        /// <summary>
        /// Returns an instance of <see cref="IPrinters"/> interface that provides access to all label writer printers.
        /// </summary>
        public static IPrinters GetLabelWriterPrinters()
        {
            return LabelWritersPrinters;
        }

        internal static Printers TapePrinters
        {
            get
            {
                return new Printers(new CALROREX.Runtime.Printers().Where(p => p is CALROREX.Runtime.TapePrinter));
            }
        }

        /// <summary>
        /// Returns an instance of <see cref="IPrinters"/> interface that provides access to all tape printers.
        /// </summary>
        public static IPrinters GetTapePrinters()
        {
            return TapePrinters;
        }

        /// <summary>
        /// Saves label to the disk.
        /// </summary>
        /// <param name="label"> Label that should be saved.</param>
        /// <param name="fileName"> File name of the file in which the label must be saved. Usually with DYMO label file extension (label.dymo).</param>
        /// <remarks> To save a file as Xml, set file extension to xml.</remarks>
        public static void SaveAs(ILabel label, string fileName)
        {
            label.SaveToFile(fileName);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Warning: for internal use only
        /// </summary>
        [Common.AcceptanceTestAttribute]
        internal static void Print(string printerName, string printParamsXml, string labelXml, string labelSetXml)
        {
            Utils.CheckParamForNull(printerName, "printerName");
            Utils.CheckStringForNull(labelXml, "labelXml");
            // Steps run in this order: printer lookup, then label parse, then print parameters. A
            // bad printer name is reported before malformed XML.
            IPrinter printer = new Printers()[printerName];
            ILabel label = Label.OpenXml(labelXml);
            IPrintParams printParams = PrintParams.LoadXml(printParamsXml);
            label.Print(printer, printParams, labelSetXml);
        }

        /// <summary>
        /// Warning: for internal use only
        /// </summary>
        internal static string RenderLabel(string labelXml, string renderParamsXml, string printerName)
        {
            // Only labelXml is required; renderParamsXml and printerName may be null.
            Utils.CheckParamForNull(labelXml, "labelXml");
            IPrinter printer = null;
            if (!string.IsNullOrEmpty(printerName))
            {
                printer = new Printers()[printerName];
            }
            var renderParams = LabelRenderParams.LoadXml(renderParamsXml);
            var label = Label.OpenXml(labelXml);
            var bytes = label.RenderAsPng(printer, renderParams);
            // PNG bytes become Base64, with every 3 bytes turning into 4 characters; for example,
            // 300 bytes give 400 characters.
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Warning: for internal use only
        /// </summary>
        internal static string GetPrintersInfo()
        {
            var doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement eRoot = doc.CreateElement("Printers");
            doc.AppendChild(eRoot);
            // Invariant culture keeps booleans and numbers in the XML independent of the machine's
            // regional settings.
            CALROREX.Runtime.XmlComposer docComposer = new CALROREX.Runtime.XmlComposer("", eRoot, System.Globalization.CultureInfo.InvariantCulture);

            var printers = new Printers();
            foreach (IPrinter printer in printers)
            {
                // A printer implementing both interfaces is written as LabelWriterPrinter, yet it
                // receives both IsTwinTurbo and IsAutoCutSupported children below.
                ILabelWriterPrinter lwp = printer as ILabelWriterPrinter;
                ITapePrinter tp = printer as ITapePrinter;
                System.Xml.XmlElement eNode;
                if (lwp != null)
                    eNode = docComposer.Add("LabelWriterPrinter");
                else if (tp != null)
                    eNode = docComposer.Add("TapePrinter");
                else
                {
                    // One unrecognized printer type aborts the whole report; no partial document
                    // is returned.
                    System.Diagnostics.Trace.TraceInformation("Framework.GetPrintersInfo(): unhandled printer type '{0}': {1}", printer.GetType(), Environment.StackTrace);
                    throw new InvalidOperationException(string.Format(Strings.UnhandledPrinterType, printer.GetType()));
                }

                CALROREX.Runtime.XmlComposer composer = new CALROREX.Runtime.XmlComposer(eNode, docComposer);
                composer.Add("Name", printer.Name);
                composer.Add("ModelName", printer.ModelName);
                composer.Add("IsConnected", printer.IsConnected);
                composer.Add("IsLocal", printer.IsLocal);
                if (lwp != null)
                    composer.Add("IsTwinTurbo", lwp.IsTwinTurbo);
                if (tp != null)
                    composer.Add("IsAutoCutSupported", tp.IsAutoCutSupported);
            }

            // The schema is read from the embedded resource on every call.
            var schema = System.Xml.Schema.XmlSchema.Read(new System.IO.MemoryStream(Resources.Resources.PrintersInfoXsd), null);
            doc.Schemas.Add(schema);
            doc.Validate((sender, eventArgs) =>
            {
                var message = string.Format("{0}, {1}: {2}", eventArgs.Exception.LineNumber, eventArgs.Exception.LinePosition, eventArgs.Message);
                System.Diagnostics.Trace.TraceError(message);
                // Rethrowing inside the handler stops validation at the first problem, after its
                // line and position have been traced.
                throw eventArgs.Exception;
            });

            // The document was built without an XML declaration, so none appears in the returned
            // string.
            return doc.InnerXml;
        }

        #endregion
    }
}
