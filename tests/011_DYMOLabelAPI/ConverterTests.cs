/*
 * Builds desktop-designer label XML from small string helpers and runs it through
 * CALROREXLabelConverter. The tests check paper name, orientation, object names and types, text,
 * bold fonts, fit mode, bounds, rotation, tape border and counter formatting. Die-cut bounds are
 * written in twips, where 1440 twips are one inch, and read back in inches: X 720 becomes 0.5.
 * Other tests reuse one converter for tape and then die-cut, parse decimal bounds under a comma
 * culture, and load a file with an XML declaration through the locator's IDLSLabelConverter.
 */
using System.IO;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace Tests._011
{
    /// <summary> Desktop-designer .label files written here and converted into the label model. </summary>
    [Collection("ServiceLocator")]
    public class ConverterTests
    {
        /// <summary>
        /// Opaque black foreground and transparent white background, used both on each object and
        /// inside each styled text element.
        /// </summary>
        const string Colors = "<ForeColor Alpha=\"255\" Red=\"0\" Green=\"0\" Blue=\"0\" /><BackColor Alpha=\"0\" Red=\"255\" Green=\"255\" Blue=\"255\" />";
        /// <summary>
        /// Bold is True here, which is what the IsBold assertions on titles and counters rely on.
        /// </summary>
        const string Font = "<Font Family=\"Arial\" Size=\"12\" Bold=\"True\" Italic=\"False\" Underline=\"False\" Strikeout=\"False\" />";

        /// <summary>
        /// The element name is a parameter so the same body serves TextObject and AddressObject;
        /// extra is placed just before the closing tag, for example an address's BarcodePosition.
        /// </summary>
        static string Text(string element, string name, string text, string extra = "") =>
            $"<{element}><Name>{name}</Name>{Colors}<Rotation>Rotation0</Rotation><HorizontalAlignment>Left</HorizontalAlignment>" +
            $"<VerticalAlignment>Middle</VerticalAlignment><TextFitMode>ShrinkToFit</TextFitMode><Verticalized>False</Verticalized>" +
            $"<StyledText><Element><String>{text}</String><Attributes>{Font}{Colors}</Attributes></Element></StyledText>{extra}</{element}>";

        /// <summary>
        /// Written with Rotation90, which the die-cut test expects back as Rotation270; the QR
        /// variant is made by replacing the name and the Code128Auto type in this string.
        /// </summary>
        static string Barcode =>
            $"<BarcodeObject><Name>Code</Name>{Colors}<Rotation>Rotation90</Rotation><Text>12345</Text><Type>Code128Auto</Type><Size>Medium</Size>" +
            $"<TextPosition>Bottom</TextPosition><TextFont Family=\"Arial\" Size=\"8\" Bold=\"False\" Italic=\"False\" Underline=\"False\" />" +
            $"<CheckSumFont Family=\"Arial\" Size=\"8\" Bold=\"False\" Italic=\"False\" Underline=\"False\" /><HorizontalAlignment>Center</HorizontalAlignment></BarcodeObject>";

        /// <summary>
        /// Bounds follow the object inside ObjectInfo, in the label's units (twips in these die-cut
        /// files).
        /// </summary>
        static string Object(string obj, int x, int y, int w, int h) =>
            $"<ObjectInfo>{obj}<Bounds X=\"{x}\" Y=\"{y}\" Width=\"{w}\" Height=\"{h}\" /></ObjectInfo>";

        /// <summary>
        /// Each call registers both assemblies before converting; the XmlReader is disposed once
        /// Convert returns, so the label must be fully read by then.
        /// </summary>
        static ILabel<ILayoutManager> Convert(string xml)
        {
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(CALROREXLabelConverter).Assembly);
            using (var reader = XmlReader.Create(new StringReader(xml)))
                return new CALROREXLabelConverter().Convert(reader);
        }

        [Fact]
        public void DieCutAddressLabelKeepsPaperObjectsAndBounds()
        {
            // The title at 720, 144 with width 2880 twips is expected at 0.5, 0.1 and 2 inches in
            // the asserts below.
            var label = Convert("<DieCutLabel Version=\"8.0\" Units=\"twips\"><PaperOrientation>Landscape</PaperOrientation><PaperName>30252 Address</PaperName>" +
                Object(Text("TextObject", "Title", "Hello"), 720, 144, 2880, 360) +
                Object(Text("AddressObject", "Address", "1 Main St", "<BarcodePosition>AboveAddress</BarcodePosition>"), 720, 576, 2880, 720) +
                Object(Barcode, 3744, 216, 1008, 1152) +
                Object(Barcode.Replace("<Name>Code</Name>", "<Name>QR</Name>").Replace("Code128Auto", "QRCode"), 72, 144, 576, 576) + "</DieCutLabel>");

            Assert.Equal("30252 Address", label.PaperInfo.Name);
            Assert.Equal(ELabelOrientation.Landscape, label.Orientation);
            var objects = label.LayoutManager.LabelObjects.ToList();
            Assert.Equal(new[] { "Title", "Address", "Code", "QR" }, objects.Select(o => o.Name));
            var title = (ITextObject)objects[0];
            Assert.Equal("Hello", title.FormattedText.ToString());
            Assert.True(title.FormattedText.AllTextSpans[0].FontInformation.IsBold);
            // The file's ShrinkToFit is expected as AlwaysFit in the model.
            Assert.Equal(ETextFitMode.AlwaysFit, title.FitMode);
            Assert.IsAssignableFrom<IAddressObject>(objects[1]);
            Assert.Equal(0.5f, objects[0].Layout.Rect.X, 3);
            Assert.Equal(0.1f, objects[0].Layout.Rect.Y, 3);
            Assert.Equal(2f, objects[0].Layout.Size.Width, 3);
            var code = (IBarcodeObject)objects[2];
            Assert.Equal("12345", code.Data.Text);
            Assert.Equal(EBarcodeType.Code128Auto, code.BarcodeType);
            Assert.Equal(ERotation.Rotation270, code.Rotation); // the old format turns the other way
            Assert.Equal("12345", ((IQRCodeObject)objects[3]).Data.Text);
        }

        [Fact]
        public void ContinuousTapeTakesCellsAndBorder()
        {
            // Two cells of 1440 and 720 twips (1 and 0.5 inch) under a root cell with border width
            // 2 and a black border colour.
            var label = Convert("<ContinuousLabel Version=\"8.0\"><PaperOrientation>Landscape</PaperOrientation><PaperName>12mm</PaperName>" +
                "<RootCell><BorderWidth>2</BorderWidth><BorderColor Alpha=\"255\" Red=\"0\" Green=\"0\" Blue=\"0\" /><Subcells>" +
                "<Cell>" + Text("TextObject", "A", "Tape") + "<Length>1440</Length></Cell>" +
                "<Cell>" + Text("TextObject", "B", "Two") + "<Length>720</Length></Cell>" +
                "</Subcells></RootCell></ContinuousLabel>");

            // Only the prefix of the converted paper name is checked.
            Assert.StartsWith("12mm", label.PaperInfo.Name);
            Assert.Equal(ELabelOrientation.Landscape, label.Orientation);
            var objects = label.LayoutManager.LabelObjects.ToList();
            Assert.Equal(new[] { "A", "B" }, objects.Select(o => o.Name));
            Assert.True(((ILabel<IContinuousLayoutManager>)label).ShowBorder);
            // The file's border width of 2 is expected as a thickness of 0.1.
            Assert.Equal(0.1f, ((ILabel<IContinuousLayoutManager>)label).BorderThickness, 3);
        }

        [Fact]
        public void CounterKeepsItsFontAndAlignment()
        {
            // Start 7 with FormatWidth 3 and leading zeros gives "007", and PreText "No. " comes
            // before it, giving "No. 007".
            var counter = (ICounterObject)Convert("<DieCutLabel Version=\"8.0\" Units=\"twips\"><PaperOrientation>Landscape</PaperOrientation><PaperName>30252 Address</PaperName>" +
                Object($"<CounterObject><Name>N</Name>{Colors}<Rotation>Rotation0</Rotation>{Font}<PreText>No. </PreText><PostText /><Start>7</Start><Increment>1</Increment>" +
                "<FormatWidth>3</FormatWidth><UseLeadingZeros>True</UseLeadingZeros><HorizontalAlignment>Right</HorizontalAlignment><VerticalAlignment>Top</VerticalAlignment>" +
                "<TextFitMode>None</TextFitMode><Verticalized>False</Verticalized></CounterObject>", 720, 144, 2880, 360) + "</DieCutLabel>").LayoutManager.LabelObjects.Single();

            Assert.Equal("No. 007", counter.FormattedText.ToString());
            // The pre-text span must be bold as well, since one Font element covers the whole
            // counter.
            Assert.All(counter.FormattedText.AllTextSpans, span => Assert.True(span.FontInformation.IsBold));
            Assert.Equal(EHorizAlignment.Right, counter.HorizontalAlignment);
            Assert.Equal(EVertAlignment.Top, counter.VerticalAlignment);
        }

        [Fact]
        public void OneConverterReadsTapeThenDieCut()
        {
            // Registers here because this test builds its converter directly instead of calling
            // Convert.
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(CALROREXLabelConverter).Assembly);
            var converter = new CALROREXLabelConverter();
            // This tape has no Subcells: the text object sits straight in the root cell with its
            // length.
            using (var reader = XmlReader.Create(new StringReader("<ContinuousLabel Version=\"8.0\"><PaperOrientation>Landscape</PaperOrientation><PaperName>12mm</PaperName>" +
                "<RootCell><BorderWidth>0</BorderWidth>" + Text("TextObject", "A", "Tape") + "<Length>1440</Length></RootCell></ContinuousLabel>")))
                converter.Convert(reader);
            // The second file is die-cut, so the reused converter must not keep the tape's kind or
            // paper from the first call.
            using (var reader = XmlReader.Create(new StringReader("<DieCutLabel Version=\"8.0\" Units=\"twips\"><PaperOrientation>Landscape</PaperOrientation><PaperName>30252 Address</PaperName>" +
                Object(Text("TextObject", "Title", "Hello"), 720, 144, 2880, 360) + "</DieCutLabel>")))
                Assert.Equal("30252 Address", converter.Convert(reader).PaperInfo.Name);
        }

        [Fact]
        public void DecimalBoundsReadAlikeInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator, so the dotted Y value must still parse, not
            // fail or scale.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var label = Convert("<DieCutLabel Version=\"8.0\" Units=\"twips\"><PaperOrientation>Landscape</PaperOrientation><PaperName>30252 Address</PaperName>" +
                    $"<ObjectInfo>{Text("TextObject", "Title", "Hello")}<Bounds X=\"720\" Y=\"143.9999999999999\" Width=\"2880\" Height=\"360\" /></ObjectInfo></DieCutLabel>");
                // 143.9999999999999 / 1440 is about 0.1 inch, equal to 0.1 within 3 decimals.
                Assert.Equal(0.1f, label.LayoutManager.LabelObjects.Single().Layout.Rect.Y, 3);
            }
            finally
            {
                // Restores the thread's culture even if conversion throws, so later tests on this
                // thread see the old one.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DesignerFileWithDeclarationConverts()
        {
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(CALROREXLabelConverter).Assembly);
            var file = Path.Combine(Path.GetTempPath(), "j11.label");
            // The XML declaration and a newline come before the root element, as in a saved
            // designer file.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<DieCutLabel Version=\"8.0\" Units=\"twips\"><PaperOrientation>Portrait</PaperOrientation>" +
                "<PaperName>30252 Address</PaperName>" + Object(Text("TextObject", "Title", "Hello"), 720, 144, 2880, 360) + "</DieCutLabel>");
            // This converter is resolved through the locator and takes a file path rather than an
            // XmlReader.
            var label = ServiceLocator.Instance.CreateTypeFromInterface<IDLSLabelConverter>().Convert(file);
            File.Delete(file);
            Assert.Equal("30252 Address", label.PaperInfo.Name);
            Assert.Equal("Title", label.LayoutManager.LabelObjects.Single().Name);
        }
    }
}
