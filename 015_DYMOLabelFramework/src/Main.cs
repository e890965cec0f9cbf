#define TRACE

namespace DYMO.Label.Framework
{
    using DYMO.Common;
    using DYMO.CALROREX.Runtime;
    using DYMO.Label.Framework.Resources;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Schema;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Strings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("DYMO.Label.Framework.Strings", typeof(Strings).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DefaultJobTitle
        {
            get
            {
                return ResourceManager.GetString("DefaultJobTitle", resourceCulture);
            }
        }

        internal static string ImageObjectNotFound
        {
            get
            {
                return ResourceManager.GetString("ImageObjectNotFound", resourceCulture);
            }
        }

        internal static string InvalidPrintParamsClass
        {
            get
            {
                return ResourceManager.GetString("InvalidPrintParamsClass", resourceCulture);
            }
        }

        internal static string LabelIdIsNotFound
        {
            get
            {
                return ResourceManager.GetString("LabelIdIsNotFound", resourceCulture);
            }
        }

        internal static string ObjectNotFound
        {
            get
            {
                return ResourceManager.GetString("ObjectNotFound", resourceCulture);
            }
        }

        internal static string PrinterAndPrintParamsDoNotMatch
        {
            get
            {
                return ResourceManager.GetString("PrinterAndPrintParamsDoNotMatch", resourceCulture);
            }
        }

        internal static string PrinterNotFound
        {
            get
            {
                return ResourceManager.GetString("PrinterNotFound", resourceCulture);
            }
        }

        internal static string UnableToDetermineDefaultPrinterForRendering
        {
            get
            {
                return ResourceManager.GetString("UnableToDetermineDefaultPrinterForRendering", resourceCulture);
            }
        }

        internal static string UnhandledPrinterType
        {
            get
            {
                return ResourceManager.GetString("UnhandledPrinterType", resourceCulture);
            }
        }

        internal static string UnhandledPrintParams
        {
            get
            {
                return ResourceManager.GetString("UnhandledPrintParams", resourceCulture);
            }
        }

        internal static string UnknownPrinterType
        {
            get
            {
                return ResourceManager.GetString("UnknownPrinterType", resourceCulture);
            }
        }

        internal static string UnsupportedContinuousLabelCellClass
        {
            get
            {
                return ResourceManager.GetString("UnsupportedContinuousLabelCellClass", resourceCulture);
            }
        }

        internal static string UnsupportedLabelClass
        {
            get
            {
                return ResourceManager.GetString("UnsupportedLabelClass", resourceCulture);
            }
        }

        internal static string UnsupportedLabelObjectClass
        {
            get
            {
                return ResourceManager.GetString("UnsupportedLabelObjectClass", resourceCulture);
            }
        }

        internal static string UnsupportedPrinterClass
        {
            get
            {
                return ResourceManager.GetString("UnsupportedPrinterClass", resourceCulture);
            }
        }
    }

    [WrappedType(typeof(DYMO.CALROREX.Runtime.ShapeObject))]
    public class ShapeObject : LabelObject, IShapeObject, ILabelObject
    {
        private readonly DYMO.CALROREX.Runtime.ShapeObject _runtimeShape;

        internal DYMO.CALROREX.Runtime.ShapeObject RuntimeShape
        {
            get
            {
                return this._runtimeShape;
            }
        }

        [NoCoverage]
        internal ShapeObject(DYMO.CALROREX.Runtime.ShapeObject runtimeShape) : base(runtimeShape)
        {
            this._runtimeShape = runtimeShape;
        }

        public ShapeObject() : base(new DYMO.CALROREX.Runtime.ShapeObject("", Colors.Transparent, Colors.Black, DYMO.CALROREX.Runtime.ShapeType.Rectangle))
        {
            this._runtimeShape = base.RuntimeObject as DYMO.CALROREX.Runtime.ShapeObject;
        }

        public ShapeObject(string name, ShapeType shapeType) : base(new DYMO.CALROREX.Runtime.ShapeObject(name, Colors.Transparent, Colors.Black, (DYMO.CALROREX.Runtime.ShapeType) shapeType))
        {
            this._runtimeShape = base.RuntimeObject as DYMO.CALROREX.Runtime.ShapeObject;
        }

        public DYMO.Label.Framework.ShapeType ShapeType
        {
            get
            {
                return (DYMO.Label.Framework.ShapeType) this._runtimeShape.ShapeType;
            }
            set
            {
                this._runtimeShape.ShapeType = (DYMO.CALROREX.Runtime.ShapeType) value;
            }
        }

        public double LineWidth
        {
            get
            {
                return this._runtimeShape.LineWidth;
            }
            set
            {
                this._runtimeShape.LineWidth = value;
            }
        }

        public IColor FillColor
        {
            get
            {
                return new Color(this._runtimeShape.FillColor);
            }
            set
            {
                this._runtimeShape.FillColor = Color.ToColor(value);
            }
        }

        public IColor StrokeColor
        {
            get
            {
                return new Color(this._runtimeShape.ForegroundColor);
            }
            set
            {
                this._runtimeShape.ForegroundColor = Color.ToColor(value);
            }
        }
    }

    [Guid("64DED405-4F2A-4624-BFFC-724356CBAF2D"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class FontInfo : IFontInfo
    {
        private readonly string _fontName;
        private readonly double _fontSize;
        private readonly DYMO.Label.Framework.FontStyle _fontStyle;

        internal FontInfo(DYMO.CALROREX.Runtime.FontInfo fi)
        {
            this._fontName = fi.Name;
            this._fontSize = fi.SizeInPoints;
            this._fontStyle = (DYMO.Label.Framework.FontStyle) fi.CompositStyle;
        }

        internal static DYMO.CALROREX.Runtime.FontInfo ToFontInfo(IFontInfo fi)
        {
            return new DYMO.CALROREX.Runtime.FontInfo(fi.FontName, fi.FontSize, (DYMO.CALROREX.Runtime.FontInfo.Style) fi.FontStyle, true);
        }

        public FontInfo(string fontName, double fontSize, DYMO.Label.Framework.FontStyle fontStyle)
        {
            this._fontName = fontName;
            this._fontSize = fontSize;
            this._fontStyle = fontStyle;
        }

        public string FontName
        {
            get
            {
                return this._fontName;
            }
        }

        public double FontSize
        {
            get
            {
                return this._fontSize;
            }
        }

        public DYMO.Label.Framework.FontStyle FontStyle
        {
            get
            {
                return this._fontStyle;
            }
        }
    }

    public class StyledTextBuilder : IStyledTextBuilder
    {
        private readonly DYMO.CALROREX.Runtime.StyledTextBuilder _builder;

        public StyledTextBuilder()
        {
            this._builder = new DYMO.CALROREX.Runtime.StyledTextBuilder();
        }

        public IStyledTextBuilder Append(IStyledTextBlock block)
        {
            this._builder.Append(block.Text, new TextStyle(FontInfo.ToFontInfo(block.Font), Color.ToColor(block.TextColor)));
            return this;
        }

        public IStyledTextBuilder Append(string text, IFontInfo font, IColor textColor)
        {
            this._builder.Append(text, new TextStyle(FontInfo.ToFontInfo(font), Color.ToColor(textColor)));
            return this;
        }

        public IStyledText StyledText
        {
            get
            {
                return new StyledText(this._builder.StyledText);
            }
        }
    }

    [Guid("10863E07-4747-42dc-8C8E-8C4054719F69"), ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true)]
    public class StyledTextBlock : IStyledTextBlock
    {
        public StyledTextBlock(string text, IFontInfo font, IColor textColor)
        {
            this.Text = text;
            this.Font = font;
            this.TextColor = textColor;
        }

        public string Text
        {
            get;
            private set;
        }

        public IFontInfo Font
        {
            get;
            private set;
        }

        public IColor TextColor
        {
            get;
            private set;
        }
    }

    internal class StyledText : IStyledText, IEnumerable<IStyledTextBlock>, IEnumerable
    {
        private readonly List<IStyledTextBlock> _blocks;

        internal StyledText(IEnumerable<IStyledTextBlock> blocks)
        {
            this._blocks = new List<IStyledTextBlock>(blocks);
        }

        internal StyledText(DYMO.CALROREX.Runtime.StyledText styledText)
        {
            this._blocks = new List<IStyledTextBlock>(styledText.Select(delegate (AttributedStringElement<TextStyle> el) {
                return new StyledTextBlock(el.String, new DYMO.Label.Framework.FontInfo(el.Attributes.FontInfo), new Color(el.Attributes.TextColor));
            }));
        }

        internal static DYMO.CALROREX.Runtime.StyledText ToStyledText(IStyledText styledText)
        {
            DYMO.CALROREX.Runtime.StyledTextBuilder seed = new DYMO.CALROREX.Runtime.StyledTextBuilder();
            styledText.Aggregate<IStyledTextBlock, DYMO.CALROREX.Runtime.StyledTextBuilder>(seed, delegate (DYMO.CALROREX.Runtime.StyledTextBuilder textBuilder, IStyledTextBlock block) {
                textBuilder.Append(block.Text, new TextStyle(FontInfo.ToFontInfo(block.Font), Color.ToColor(block.TextColor)));
                return textBuilder;
            });
            return seed.StyledText;
        }

        public IEnumerator<IStyledTextBlock> GetEnumerator()
        {
            return this._blocks.GetEnumerator();
        }

        [NoCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public string Text
        {
            get
            {
                return this._blocks.Aggregate<IStyledTextBlock, string>("", delegate (string s, IStyledTextBlock b) {
                    return s + b.Text;
                });
            }
        }

        private static XmlElement CreateTextStyleNode(XmlDocument doc, TextStyle textStyle, string text)
        {
            XmlElement textTextStyleNode = doc.CreateElement("font");
            XmlAttribute attr = doc.CreateAttribute("family");
            attr.Value = textStyle.FontInfo.Name;
            textTextStyleNode.Attributes.Append(attr);
            attr = doc.CreateAttribute("size");
            attr.Value = textStyle.FontInfo.SizeInPoints.ToString(new NumberFormatInfo { NumberDecimalSeparator = ".", NumberGroupSeparator = "" });
            textTextStyleNode.Attributes.Append(attr);
            attr = doc.CreateAttribute("color");
            attr.Value = $"{textStyle.TextColor.A:x2}{textStyle.TextColor.R:x2}{textStyle.TextColor.G:x2}{textStyle.TextColor.B:x2}";
            textTextStyleNode.Attributes.Append(attr);
            XmlElement curNode = textTextStyleNode;
            XmlElement node;
            if (textStyle.FontInfo.IsBold)
            {
                node = doc.CreateElement("b");
                curNode.AppendChild(node);
                curNode = node;
            }
            if (textStyle.FontInfo.IsItalic)
            {
                node = doc.CreateElement("i");
                curNode.AppendChild(node);
                curNode = node;
            }
            if (textStyle.FontInfo.IsUnderline)
            {
                node = doc.CreateElement("u");
                curNode.AppendChild(node);
                curNode = node;
            }
            if (textStyle.FontInfo.IsStrikeout)
            {
                node = doc.CreateElement("s");
                curNode.AppendChild(node);
                curNode = node;
            }
            if (!string.IsNullOrEmpty(text))
            {
                List<string> lines = Tools.SeparateStringToLines(text);
                for (int i = 0; i < lines.Count; i++)
                {
                    XmlText textNode = doc.CreateTextNode(lines[i]);
                    curNode.AppendChild(textNode);
                    if (i < (lines.Count - 1))
                    {
                        XmlElement br = doc.CreateElement("br");
                        curNode.AppendChild(br);
                    }
                }
            }
            return textTextStyleNode;
        }

        /// <summary>
        /// Converts StyledText into text markup
        /// </summary>
        /// <param name="styledText"></param>
        /// <returns></returns>
        internal static string ToTextMarkup(DYMO.CALROREX.Runtime.StyledText styledText)
        {
            XmlDocument doc = new XmlDocument();
            TextStyle defaultStyle = new TextStyle(new DYMO.CALROREX.Runtime.FontInfo("Arial", 12.0, DYMO.CALROREX.Runtime.FontInfo.Style.None, true), Colors.Black);
            XmlElement rootNode = CreateTextStyleNode(doc, defaultStyle, "");
            doc.AppendChild(rootNode);
            AttributedStringElement<TextStyle>[] textStyleSections = styledText.Elements.ToArray<AttributedStringElement<TextStyle>>();
            foreach (AttributedStringElement<TextStyle> ctPair in textStyleSections)
            {
                rootNode.AppendChild(CreateTextStyleNode(doc, ctPair.Attributes, ctPair.String));
            }
            return doc.InnerXml;
        }

        internal string ToTextMarkup()
        {
            return StyledText.ToTextMarkup(StyledText.ToStyledText(this));
        }
    }

    [Guid("2CD889AE-BE6D-48ef-A842-49E4F0964D4E"), ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true)]
    public class Thickness : IThickness
    {
        private readonly double _left;
        private readonly double _top;
        private readonly double _right;
        private readonly double _bottom;

        public double Left
        {
            get
            {
                return this._left;
            }
        }

        public double Top
        {
            get
            {
                return this._top;
            }
        }

        public double Right
        {
            get
            {
                return this._right;
            }
        }

        public double Bottom
        {
            get
            {
                return this._bottom;
            }
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
        }

        public Thickness(double value)
        {
            this._left = value;
            this._top = value;
            this._right = value;
            this._bottom = value;
        }

        public static bool operator ==(Thickness t1, Thickness t2)
        {
            if (object.ReferenceEquals(t1, null) || object.ReferenceEquals(t2, null))
            {
                return object.ReferenceEquals(t1, t2);
            }
            return ((((t1.Left == t2.Left) && (t1.Top == t2.Top)) && (t1.Right == t2.Right)) && (t1.Bottom == t2.Bottom));
        }

        public static bool operator !=(Thickness t1, Thickness t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object other)
        {
            return ((other is Thickness) && (this == ((Thickness) other)));
        }

        [NoCoverage]
        public override int GetHashCode()
        {
            return (((this.Left.GetHashCode() ^ this.Top.GetHashCode()) ^ this.Right.GetHashCode()) ^ this.Bottom.GetHashCode());
        }
    }

    [WrappedType(typeof(DYMO.CALROREX.Runtime.TapePrinter))]
    internal class TapePrinter : Printer, ITapePrinter, IPrinter
    {
        private readonly DYMO.CALROREX.Runtime.TapePrinter _tapePrinter;

        internal TapePrinter(DYMO.CALROREX.Runtime.TapePrinter tapePrinter) : base(tapePrinter)
        {
            this._tapePrinter = tapePrinter;
        }

        /// <summary>
        /// Gets a value that indicates whether the printer supports auto cutting.
        /// </summary>
        public bool IsAutoCutSupported
        {
            get
            {
                return this._tapePrinter.IsAutoCutSupported;
            }
        }
    }

    internal static class TextMarkup
    {
        /// <summary>
        /// Parses the text markup into StyledText
        /// </summary>
        /// <param name="textMarkup"></param>
        /// <returns></returns>
        internal static DYMO.CALROREX.Runtime.StyledText Parse(string textMarkup)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement rootElem = xmlDoc.CreateElement("TextMarkup");
            rootElem.InnerXml = textMarkup;
            xmlDoc.AppendChild(rootElem);

            MemoryStream schemaStream = new MemoryStream(Resources.Resources.TextMarkupXsd);
            XmlSchema schema = XmlSchema.Read(schemaStream, null);

            xmlDoc.Schemas.Add(schema);
            xmlDoc.Validate(delegate(object sender, ValidationEventArgs e)
            {
                string message = string.Format("TextMarkup.Parse: xml validation error at {0}, {1}: {2}",
                    e.Exception.LineNumber, e.Exception.LinePosition, e.Message);
                Trace.TraceError(message);
                throw e.Exception;
            });

            return TextMarkup.Parse(rootElem);
        }

        /// <summary>
        /// Parses the XmlElement into StyledText
        /// </summary>
        /// <param name="rootElem"></param>
        /// <returns></returns>
        internal static DYMO.CALROREX.Runtime.StyledText Parse(XmlElement rootElem)
        {
            DYMO.CALROREX.Runtime.StyledTextBuilder builder = new DYMO.CALROREX.Runtime.StyledTextBuilder();
            TextStyle defaultStyle = new TextStyle(new DYMO.CALROREX.Runtime.FontInfo("Arial", 16.0, DYMO.CALROREX.Runtime.FontInfo.Style.None), Colors.Black);

            TextMarkup.Parse(rootElem, defaultStyle, builder);

            return builder.StyledText;
        }

        private static System.Windows.Media.Color ParseColor(string color)
        {
            byte a = byte.Parse(color.Substring(0, 2), NumberStyles.AllowHexSpecifier);
            byte r = byte.Parse(color.Substring(2, 2), NumberStyles.AllowHexSpecifier);
            byte g = byte.Parse(color.Substring(4, 2), NumberStyles.AllowHexSpecifier);
            byte b = byte.Parse(color.Substring(6, 2), NumberStyles.AllowHexSpecifier);
            return System.Windows.Media.Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Parses the XmlElement into StyledText
        /// </summary>
        /// <param name="rootElem"></param>
        /// <param name="textStyle"></param>
        /// <param name="styledTextBuilder"></param>
        private static void Parse(XmlElement rootElem, TextStyle textStyle, DYMO.CALROREX.Runtime.StyledTextBuilder styledTextBuilder)
        {
            string strL = string.Empty;
            foreach (object node in rootElem.ChildNodes)
            {
                XmlElement elem;
                // handle end tag (sequence of chars before it)
                if (node is XmlText)
                {
                    strL = strL + ((XmlText)node).Value;
                    continue;
                }
                if (!(node is XmlElement))
                {
                    continue;
                }
                // handle start tag
                elem = (XmlElement)node;
                switch (elem.Name)
                {
                    // new line
                    case "br":
                        strL = strL + '\n';
                        break;

                    case "b":
                        styledTextBuilder.Append(strL, textStyle);
                        strL = string.Empty;
                        TextMarkup.Parse(elem, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo(textStyle.FontInfo.Name, textStyle.FontInfo.Size, textStyle.FontInfo.CompositStyle | DYMO.CALROREX.Runtime.FontInfo.Style.Bold), textStyle.TextColor), styledTextBuilder);
                        break;

                    case "i":
                        styledTextBuilder.Append(strL, textStyle);
                        strL = string.Empty;
                        TextMarkup.Parse(elem, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo(textStyle.FontInfo.Name, textStyle.FontInfo.Size, textStyle.FontInfo.CompositStyle | DYMO.CALROREX.Runtime.FontInfo.Style.Italic), textStyle.TextColor), styledTextBuilder);
                        break;

                    case "u":
                        styledTextBuilder.Append(strL, textStyle);
                        strL = string.Empty;
                        TextMarkup.Parse(elem, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo(textStyle.FontInfo.Name, textStyle.FontInfo.Size, textStyle.FontInfo.CompositStyle | DYMO.CALROREX.Runtime.FontInfo.Style.Underline), textStyle.TextColor), styledTextBuilder);
                        break;

                    case "s":
                        styledTextBuilder.Append(strL, textStyle);
                        strL = string.Empty;
                        TextMarkup.Parse(elem, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo(textStyle.FontInfo.Name, textStyle.FontInfo.Size, textStyle.FontInfo.CompositStyle | DYMO.CALROREX.Runtime.FontInfo.Style.Strikeout), textStyle.TextColor), styledTextBuilder);
                        break;

                    case "font":
                        {
                            styledTextBuilder.Append(strL, textStyle);
                            strL = string.Empty;
                            XmlAttribute attr = elem.Attributes["family"];
                            string fontName = (attr == null) ? textStyle.FontInfo.Name : attr.Value;
                            attr = elem.Attributes["size"];
                            double fontSize = (attr != null) ? double.Parse(attr.Value, new NumberFormatInfo { NumberDecimalSeparator = "." }) : textStyle.FontInfo.SizeInPoints;
                            attr = elem.Attributes["color"];
                            System.Windows.Media.Color textColor = (attr != null) ? TextMarkup.ParseColor(attr.Value) : textStyle.TextColor;
                            TextMarkup.Parse(elem, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo(fontName, fontSize, textStyle.FontInfo.CompositStyle, true), textColor), styledTextBuilder);
                            break;
                        }
                }
            }
            if (!string.IsNullOrEmpty(strL))
            {
                styledTextBuilder.Append(strL, textStyle);
            }
        }
    }

    [WrappedType(typeof(DYMO.CALROREX.Runtime.TextObject))]
    public class TextObject : LabelObject, ITextObject, ILabelObject
    {
        private readonly DYMO.CALROREX.Runtime.TextObject _runtimeText;

        internal DYMO.CALROREX.Runtime.TextObject RuntimeText
        {
            get
            {
                return this._runtimeText;
            }
        }

        internal TextObject(DYMO.CALROREX.Runtime.TextObject runtimeObject) : base(runtimeObject)
        {
            this._runtimeText = runtimeObject;
        }

        public TextObject() : base(new DYMO.CALROREX.Runtime.TextObject(""))
        {
            this._runtimeText = base.RuntimeObject as DYMO.CALROREX.Runtime.TextObject;
        }

        public TextObject(string name) : base(new DYMO.CALROREX.Runtime.TextObject(name))
        {
            this._runtimeText = base.RuntimeObject as DYMO.CALROREX.Runtime.TextObject;
        }

        public TextObject(string name, string text) : base(new DYMO.CALROREX.Runtime.TextObject(name, new DYMO.CALROREX.Runtime.StyledText(text, new TextStyle(new DYMO.CALROREX.Runtime.FontInfo("Arial", 16.0, DYMO.CALROREX.Runtime.FontInfo.Style.None), Colors.Black))))
        {
            this._runtimeText = base.RuntimeObject as DYMO.CALROREX.Runtime.TextObject;
        }

        public string Text
        {
            get
            {
                return this.RuntimeObject.TextData.Text;
            }
            set
            {
                this.RuntimeObject.TextData = new DYMO.CALROREX.Runtime.TextData(value);
            }
        }

        public string TextMarkup
        {
            get
            {
                return DYMO.Label.Framework.StyledText.ToTextMarkup(this._runtimeText.StyledText);
            }
            set
            {
                this._runtimeText.StyledText = DYMO.Label.Framework.TextMarkup.Parse(value);
            }
        }

        public IStyledText StyledText
        {
            get
            {
                return new DYMO.Label.Framework.StyledText(this._runtimeText.StyledText);
            }
            set
            {
                this._runtimeText.StyledText = DYMO.Label.Framework.StyledText.ToStyledText(value);
            }
        }

        public DYMO.Label.Framework.TextAlignment HorizontalAlignment
        {
            get
            {
                return (DYMO.Label.Framework.TextAlignment) this._runtimeText.HorizontalAlignment;
            }
            set
            {
                this._runtimeText.HorizontalAlignment = (DYMO.CALROREX.Runtime.TextAlignment) value;
            }
        }

        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return (TextVerticalAlignment) this._runtimeText.VerticalAlignment;
            }
            set
            {
                this._runtimeText.VerticalAlignment = (DYMO.CALROREX.Runtime.TextVerticalAlignment) value;
            }
        }

        public TextFitMode FitMode
        {
            get
            {
                return (TextFitMode) this._runtimeText.FitMode;
            }
            set
            {
                this._runtimeText.FitMode = (DYMO.CALROREX.Runtime.TextFitMode) value;
            }
        }

        public bool IsMirrored
        {
            get
            {
                return this._runtimeText.IsMirrored;
            }
            set
            {
                this._runtimeText.IsMirrored = value;
            }
        }

        public bool Verticalized
        {
            get
            {
                return this._runtimeText.Verticalized;
            }
            set
            {
                this._runtimeText.Verticalized = value;
            }
        }

        public DYMO.Label.Framework.ObjectRotation Rotation
        {
            get
            {
                return (DYMO.Label.Framework.ObjectRotation) this._runtimeText.Rotation;
            }
            set
            {
                this._runtimeText.Rotation = (WidgetRotation) value;
            }
        }

        /// <summary>
        /// Sets the line of the text object to conform to the given font
        /// </summary>
        /// <param name="lineNo"></param>
        /// <param name="fontInfo"></param>
        public void SetLineFont(int lineNo, IFontInfo fontInfo)
        {
            this._runtimeText.StyledText = Utils.SetLineFont(this._runtimeText.StyledText, lineNo, fontInfo);
        }

        /// <summary>
        /// Gets the number of lines in the text
        /// </summary>
        public int LineCount
        {
            get
            {
                return Utils.GetLinesCount(this.RuntimeObject.TextData.Text);
            }
        }

        public IColor TextColor
        {
            get
            {
                return new Color(this.RuntimeObject.ForegroundColor);
            }
            set
            {
                this.RuntimeObject.ForegroundColor = Color.ToColor(value);
            }
        }

        public IColor BackgroundColor
        {
            get
            {
                return new Color(this.RuntimeObject.BackgroundColor);
            }
            set
            {
                this.RuntimeObject.BackgroundColor = Color.ToColor(value);
            }
        }
    }
}
