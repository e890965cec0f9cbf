using System;
using System.Linq;
using DYMO.Label.Framework.Com;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// COM-visible class registered under this ProgId and exposed through late-bound dispatch.
    /// Scripting hosts bind to its public member names and parameter order, so renaming or
    /// reordering them changes the scripting contract.
    /// </summary>
    [ComVisible(true)]
    [ProgId("DYMO.Label.Framework")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("6B940161-91A3-4dbe-AD3E-EC098D0A88D5")]
    public class Framework : IFramework, IObjectSafety
    {
        /// <summary>
        /// Following are declarations for IObjectSafety interface implementation (for making DLF ActiveX safe for scripting).
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        /// <summary>
        /// These option bits are ORed together in GetInterfaceSafetyOptions. Their values follow
        /// the IObjectSafety option flags, so they must keep these numbers.
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        private const int S_OK = 0;

        /// <summary>
        /// The three collections are created once in the constructor and shared by every read of
        /// the matching property. The getters never rebuild them.
        /// </summary>
        private readonly Printers _printers ;
        private readonly Printers _labelWriterPrinters;
        private readonly Printers _tapePrinters;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Framework()
        {
            _printers = new Printers();
            // These collections are filtered by runtime printer type. A printer that is neither a
            // LabelWriter nor a tape printer is reachable only through _printers.
            _labelWriterPrinters = new Printers(DYMO.Label.Framework.Framework.LabelWritersPrinters);
            _tapePrinters = new Printers(DYMO.Label.Framework.Framework.TapePrinters);
        }

        #region IPrinters

        /// <summary>
        /// Returns the <see cref="IPrinters"/> collection object that provides
        /// the access to all available printers.
        /// </summary>
        public IPrinters Printers { get { return _printers; } }

        /// <summary>
        /// Returns the <see cref="IPrinters"/> collection object that provides
        /// the access only to the available label writer printers.
        /// </summary>
        public IPrinters LabelWriterPrinters { get { return _labelWriterPrinters; } }

        /// <summary>
        /// Returns the <see cref="IPrinters"/> collection object that provides
        /// the access only to the available tape printers.
        /// </summary>
        public IPrinters TapePrinters { get { return _tapePrinters; } }
        #endregion

        /// <summary>
        /// Gets an instance of the printer that is installed on the computer. This function will return non empty
        /// string only if the printer with the provided name is installed in the system.
        /// </summary>
        /// <param name="printerName">Printer name as it appears in the Printers and Faxes window.
        /// Use the value of the Printer.ModelName property to browse the list of printers supported by the framework.
        /// </param>
        public IPrinter GetPrinterByName(string printerName)
        {
            // Lookup goes through the unfiltered collection, so a name taken from either filtered
            // list also resolves here.
            return _printers.GetPrinterByName(printerName);
        }

        /// <summary>
        /// Prints a label on a printer.
        /// </summary>
        /// <param name="printerName"> Name of the printer to print to. This name can be retrieved from Pritner.Name property.</param>
        /// <param name="printParamsXml"> An xml document that contains print parameters.</param>
        /// <param name="labelXml"> An xml document that contains label.</param>
        /// <param name="labelSetXml"> An xml document that contains label objects to print.</param>
        public void PrintLabel(string printerName, string printParamsXml, string labelXml, string labelSetXml)
        {
            // The static Print checks printerName and labelXml before it looks up the printer or
            // parses anything.
            DYMO.Label.Framework.Framework.Print(printerName, printParamsXml, labelXml, labelSetXml);
        }

        ///<summary>
        ///Renders label to the bitmap in PNG format and returns bitmap data as base 64 string.
        ///</summary>
        ///<param name="labelXml"> Label xml document: content of a valid .dymo file.</param>
        ///<param name="renderParamsXml"> An optional parameter that specifies various rendering parameters.</param>
        ///<param name="printerName"> An optional parameter that specifies the name of the printer this label should be rendered for.</param>
        /// 
        public string RenderLabel(string labelXml, string renderParamsXml, string printerName)
        {
            // printerName may be null or empty; the static RenderLabel then renders without a
            // printer.
            return DYMO.Label.Framework.Framework.RenderLabel(labelXml, renderParamsXml, printerName);
        }

        ///<summary>
        ///Collects information about the available label printers. The method returns xml document that contains collected information. 
        ///Schema of the document is described in PrintersInfo.xsd file.
        ///</summary>
        public string GetPrintersInfo()
        {
            // The XML is checked against the embedded PrintersInfo schema before it is returned. A
            // schema error comes back as an exception, never as partial XML.
            return DYMO.Label.Framework.Framework.GetPrintersInfo();
        }

        /// <summary>
        /// Produces an instance of <see cref="IRect"/> interface, which represents a rectangular object.
        /// </summary>
        public IRect CreateRect(double x, double y, double width, double height)
        {
            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Produces an instance of <see cref="IFontInfo"/>: information about font.
        /// </summary>
        public IFontInfo CreateFont(string fontName, double fontSize, FontStyle fontStyle)
        {
            return new FontInfo(fontName, fontSize, fontStyle);
        }

        /// <summary>
        /// Produces an instance of <see cref="IColor"/>: information about color.
        /// </summary>
        public IColor CreateColor(byte r, byte g, byte b)
        {
            return new Color(r, g, b);
        }

        /// <summary>
        /// Produces an instance of <see cref="IColor"/>: information about color, with provided alpha channel in the first byte of uint representation.
        /// </summary>
        public IColor CreateColorArgb(byte a, byte r, byte g, byte b)
        {
            // Alpha comes first here, matching the argument order of CreateColorArgb.
            return new Color(a, r, g, b);
        }

        /// <summary>
        /// Returns a black color.
        /// </summary>
        public IColor BlackColor()
        {
            return Colors.Black;
        }

        /// <summary>
        /// Returns a white color.
        /// </summary>
        public IColor WhiteColor()
        {
            return Colors.White;
        }

        /// <summary>
        /// Returns a light gray colors.
        /// </summary>
        public IColor LightGrayColor()
        {
            return Colors.LightGray;
        }

        /// <summary>
        /// Returns a gray color.
        /// </summary>
        public IColor GrayColor()
        {
            return Colors.Gray;
        }

        /// <summary>
        /// Returns a dark gray colors
        /// </summary>
        public IColor DarkGrayColor()
        {
            return Colors.DarkGray;
        }

        /// <summary>
        /// Returns transparent color.
        /// </summary>
        public IColor TransparentColor()
        {
            return Colors.Transparent;
        }

        ///<summary>
        /// Produces an instance of <see cref="IThickness"/> interface: represents a width of an entities around a rectangle.
        ///</summary>
        ///<param name="left">Left size of a rectangle.</param>
        ///<param name="top">Top size of a rectangle.</param>
        ///<param name="right">Right end of a rectangle.</param>
        ///<param name="bottom">Bottom end of a rectangle.</param>
        public IThickness CreateThickness(double left, double top, double right, double bottom)
        {
            return new Thickness(left, top, right, bottom);
        }

        /// <summary>
        /// Produces an instance of <see cref="IDieCutLabel"/>  interface.
        /// </summary>
        /// <param name="labelId">The If of a label.</param>
        /// <param name="paperOrientation">Paper orientation: portrait or landscape.</param>
        public IDieCutLabel CreateDieCutLabel(string labelId, PaperOrientation paperOrientation)
        {
            // The inner constructor throws ArgumentException when labelId matches no known die-cut
            // label info. The outer object only wraps the result for COM.
            return new DieCutLabel(new DYMO.Label.Framework.DieCutLabel(labelId, paperOrientation));
        }


        /// <summary>
        /// Produces an instance of <see cref="IContinuousLabel"/>  interface.
        /// </summary>
        /// <param name="labelId">The If of a label.</param>
        /// <param name="paperOrientation">Paper orientation: portrait or landscape.</param>
        /// <param name="lengthMode">Continuous label length mode: fixed length or variable length.</param>
        /// <param name="labelLength">Label length. Ignored if variable length mode is chosen.</param>
        public IContinuousLabel CreateContinuousLabel(string labelId, PaperOrientation paperOrientation, ContinuousLabelLengthMode lengthMode, double labelLength)
        {
            return new ContinuousLabel(new DYMO.Label.Framework.ContinuousLabel(labelId, paperOrientation, lengthMode, labelLength));
        }

        /// <summary>
        ///Sets web proxy configuration that will be used for all connections made by the framework.
        /// </summary>
        /// <remarks>
        ///Pass null reference to this method to clear instance of <see cref="IWebProxy"/> interface that is currently in use by the framework.
        ///</remarks>
        public void SetWebProxy(DYMO.Label.Framework.Com.IWebProxy webProxy)
        {
            // Globals.WebProxy is process-wide, so clearing or setting it here affects every
            // Framework instance and ImageObject.LoadFromUri.
            if (webProxy == null)
            {
                Globals.WebProxy = null;
            }
            else
            {
                // BypassList arrives as a COM collection. Cast<string> throws InvalidCastException
                // if any entry is not a string, and a null list stays null. Credentials are always
                // attached, even when the user name is empty.
                Globals.WebProxy = new System.Net.WebProxy(
                    webProxy.Address, webProxy.BypassOnLocal, webProxy.BypassList == null ? null : webProxy.BypassList.Cast<string>().ToArray(),
                    new System.Net.NetworkCredential(webProxy.UserName, webProxy.Password, webProxy.Domain));
            }
        }

        /// <summary>
        /// Loads label from the Uri. Returns an instance of ILabel interface that represents instance of <see cref="IDieCutLabel"/> or <see cref="IContinuousLabel"/> interface.
        /// </summary>
        /// <param name="uri"> A uri of label that must be opened.</param>
        public ILabel OpenLabel(string uri)
        {
            // The result is declared as ILabel; callers test it for IDieCutLabel or
            // IContinuousLabel.
            return WrapperFactory<Label>.Create(DYMO.Label.Framework.Label.Open(uri));
        }

        /// <summary>
        /// Loads label from the Uri and returns its Xml as string.
        /// </summary>
        /// <param name="uri"> A uri of label that must be opened.</param>
        public string LoadLabelXml(string uri)
        {
            // The label is fully parsed and then serialized again, so the returned XML is the
            // framework's own output rather than the raw resource text.
            return OpenLabel(uri).SaveToXml();
        }

        /// <summary>
        /// Opens a label from Xml. Returns an instance of ILabel interface that represents instance of <see cref="IDieCutLabel"/> or <see cref="IContinuousLabel"/> interface.
        /// </summary>
        /// <param name="xml"> An xml document that cointains label definition.</param>
        public ILabel OpenLabelXml(string xml)
        {
            return WrapperFactory<Label>.Create(DYMO.Label.Framework.Label.OpenXml(xml));
        }

        /// <summary>
        /// Loads an image from URI and returns it as Base64 encoded PNG.
        /// </summary>
        /// <param name="imageUri"> A uri of image.</param>
        public string LoadImageAsPngBase64(string imageUri)
        {
            // Uses the process-wide proxy last set through SetWebProxy.
            var img = CALROREX.Runtime.ImageObject.LoadImageFromUri(imageUri, false, Globals.WebProxy);
            return CALROREX.Runtime.ImageObject.EncodeAsPngBase64(img);
        }

        #region Implementation of IObjectSafety in .NET. Helps to make DLF ActiveX safe for scripting.

        /// <summary>
        /// Both safety bits are reported as supported and enabled for every riid, whichever
        /// interface is asked about.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            return S_OK;
        }      

        /// <summary>
        /// The requested mask and options are not stored. S_OK is always returned, and later
        /// GetInterfaceSafetyOptions calls answer the same as before.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return S_OK;
        }
        #endregion
    }
}
