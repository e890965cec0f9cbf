/*
 * Holds print and render settings and their XML forms. PrintParams keeps the settings shared by
 * all printer kinds, and its LoadXml picks LabelWriterPrintParams or TapePrintParams from the root
 * element's name. It reads that kind's own settings first, then the shared ones; any missing
 * element keeps the constructor default. LabelRenderParams.LoadXml follows the same pattern and
 * reuses ReadEnum. PrintJob wraps a runtime print job and converts the stored parameters for its
 * printer as each label is added.
 */
using System;
using System.Xml;
using DYMO.Common;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Print parameters common to all printers. The XML form is the class name as root element,
    /// with one child element per property, for example
    /// &lt;LabelWriterPrintParams&gt;&lt;Copies&gt;2&lt;/Copies&gt;&lt;/LabelWriterPrintParams&gt;.
    /// </summary>
    public abstract class PrintParams : IPrintParams
    {
        /// <summary>
        /// These defaults are what LoadXml keeps for any element the XML omits.
        /// </summary>
        protected PrintParams()
        {
            Copies = 1;
            JobTitle = Strings.DefaultJobTitle;
            FlowDirection = FlowDirection.LeftToRight;
        }

        public int Copies { get; set; }
        public string JobTitle { get; set; }
        public FlowDirection FlowDirection { get; set; }

        /// <summary>
        /// Reads print parameters; null or empty XML gives null (the printer's defaults).
        /// </summary>
        internal static IPrintParams LoadXml(string xml)
        {
            // Null lets Utils.CreateLabelPrintParams build default parameters of whatever kind the
            // printer needs.
            if (string.IsNullOrEmpty(xml))
                return null;

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var root = doc.DocumentElement;
            PrintParams result;
            // The match is case-sensitive. For example,
            // <TapePrintParams><CutMode>…</CutMode></TapePrintParams> gives tape parameters whose
            // Alignment stays Center.
            switch (root.Name)
            {
                case "LabelWriterPrintParams":
                    var labelWriterParams = new LabelWriterPrintParams();
                    labelWriterParams.PrintQuality = ReadEnum(root, "PrintQuality", labelWriterParams.PrintQuality);
                    labelWriterParams.TwinTurboRoll = ReadEnum(root, "TwinTurboRoll", labelWriterParams.TwinTurboRoll);
                    result = labelWriterParams;
                    break;
                case "TapePrintParams":
                    var tapeParams = new TapePrintParams();
                    tapeParams.Alignment = ReadEnum(root, "Alignment", tapeParams.Alignment);
                    tapeParams.CutMode = ReadEnum(root, "CutMode", tapeParams.CutMode);
                    result = tapeParams;
                    break;
                default:
                    // Any other root, LabelRenderParams included, is rejected.
                    throw new ArgumentException(string.Format(Strings.UnhandledPrintParams, root.Name), "xml");
            }

            // The indexer finds only the first direct child with that name; deeper elements are
            // ignored.
            var copies = root["Copies"];
            if (copies != null)
                result.Copies = XmlConvert.ToInt32(copies.InnerText);
            var jobTitle = root["JobTitle"];
            if (jobTitle != null)
                result.JobTitle = jobTitle.InnerText;
            result.FlowDirection = ReadEnum(root, "FlowDirection", result.FlowDirection);
            return result;
        }

        internal static TEnum ReadEnum<TEnum>(XmlElement parent, string name, TEnum defaultValue) where TEnum : struct
        {
            var element = parent[name];
            // Enum.Parse is case-sensitive here and also accepts numeric text such as "1". A
            // missing element returns defaultValue, while an empty one throws.
            return element == null ? defaultValue : (TEnum)Enum.Parse(typeof(TEnum), element.InnerText, false);
        }
    }

    public class LabelWriterPrintParams : PrintParams
    {
        public LabelWriterPrintParams()
        {
            PrintQuality = PrintQuality.Text;
            TwinTurboRoll = RollSelection.Auto;
        }

        public PrintQuality PrintQuality { get; set; }
        public RollSelection TwinTurboRoll { get; set; }
    }

    public class TapePrintParams : PrintParams
    {
        public TapePrintParams()
        {
            Alignment = TapeAlignment.Center;
            CutMode = TapeCutMode.AutoCut;
        }

        public TapeAlignment Alignment { get; set; }
        public TapeCutMode CutMode { get; set; }
    }

    /// <summary>
    /// Parameters of RenderAsPng. XML form: &lt;LabelRenderParams&gt; with the child elements
    /// LabelColor and ShadowColor (aarrggbb hex, as in text markup), ShadowDepth, FlowDirection and
    /// PngUseDisplayResolution.
    /// </summary>
    public class LabelRenderParams : ILabelRenderParams
    {
        public LabelRenderParams()
        {
            // The defaults are a 255,255,255 label colour, a 128,128,128 shadow colour and a
            // shadow depth of 0.
            LabelColor = new Color(255, 255, 255);
            ShadowColor = new Color(128, 128, 128);
            ShadowDepth = 0;
            FlowDirection = FlowDirection.LeftToRight;
            PngUseDisplayResolution = true;
        }

        public IColor LabelColor { get; set; }
        public IColor ShadowColor { get; set; }
        public double ShadowDepth { get; set; }
        public FlowDirection FlowDirection { get; set; }
        public bool PngUseDisplayResolution { get; set; }

        /// <summary>
        /// Reads render parameters; null or empty XML gives the defaults.
        /// </summary>
        internal static ILabelRenderParams LoadXml(string xml)
        {
            // The defaults are built first, so both empty XML and any omitted element yield them;
            // unlike PrintParams.LoadXml, this never returns null.
            var result = new LabelRenderParams();
            if (string.IsNullOrEmpty(xml))
                return result;

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var root = doc.DocumentElement;
            if (root.Name != "LabelRenderParams")
                throw new ArgumentException(string.Format(Strings.UnhandledPrintParams, root.Name), "xml");

            result.LabelColor = ReadColor(root, "LabelColor", result.LabelColor);
            result.ShadowColor = ReadColor(root, "ShadowColor", result.ShadowColor);
            var shadowDepth = root["ShadowDepth"];
            if (shadowDepth != null)
                result.ShadowDepth = XmlConvert.ToDouble(shadowDepth.InnerText);
            result.FlowDirection = PrintParams.ReadEnum(root, "FlowDirection", result.FlowDirection);
            var displayResolution = root["PngUseDisplayResolution"];
            if (displayResolution != null)
                result.PngUseDisplayResolution = XmlConvert.ToBoolean(displayResolution.InnerText);
            return result;
        }

        private static IColor ReadColor(XmlElement parent, string name, IColor defaultValue)
        {
            var element = parent[name];
            if (element == null)
                return defaultValue;
            // The text is hex with no "0x" prefix. For example, "FF808080" gives argb 0xFF808080;
            // the shifts and byte casts then pass 0xFF, 0x80, 0x80 and 0x80 in that order. Six
            // digits such as "808080" give a top byte of 0, and more than eight digits throw
            // OverflowException.
            var argb = uint.Parse(element.InnerText, System.Globalization.NumberStyles.AllowHexSpecifier);
            return new Color((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }

    /// <summary>
    /// Labels printed on one printer as one spooler job.
    /// </summary>
    public class PrintJob : IPrintJob
    {
        private readonly Printer _printer;
        private readonly IPrintParams _printParams;
        private readonly CALROREX.Runtime.PrintJob _printJob;

        internal PrintJob(Printer printer, IPrintParams printParams)
        {
            _printer = printer;
            _printParams = printParams;
            // One runtime job is created per PrintJob, bound to the printer given here.
            _printJob = new CALROREX.Runtime.PrintJob(printer.RuntimePrinter);
        }

        public void AddLabel(ILabel label)
        {
            // A null label throws ArgumentNullException before the class check.
            Utils.CheckParamForNull(label, "label");
            var runtimeLabel = Utils.VerifyLabel(label).RuntimeLabel;
            // Parameters are converted per label with no text set. A params class that does not
            // match the printer therefore throws here, in AddLabel, not in Print.
            _printJob.Add(runtimeLabel, Utils.CreateLabelPrintParams(runtimeLabel, _printer.RuntimePrinter, _printParams, null));
        }

        public void Print()
        {
            // Prints every label added so far as one runtime job.
            _printJob.Print();
        }
    }
}
