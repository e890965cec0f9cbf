/*
 * Checks how DYMO.Label.Framework parses print parameters, render parameters, label sets and text
 * markup from literal XML. It also checks the argument checks that Framework.Print makes before
 * printing. Each test calls a static LoadXml, Parse or Print entry point directly and compares the
 * resulting objects or the exception type and parameter name.
 */
using System;
using System.Linq;
using System.Xml;
using DYMO.Common;
using DYMO.Label.Framework;
using Xunit;

namespace Tests._015
{
    // The XML that the web service hands to the Label Framework (print params, render params,
    // label sets) and the checks in front of printing. Printing and rendering themselves need WPF.
    public class LabelFrameworkTests
    {
        [Fact]
        public void PrintParamsXmlGivesParamsOfThePrinterKind()
        {
            // The root element name picks the params type; fields absent from the XML keep their
            // defaults, so JobTitle is non-empty although the XML sets none.
            var labelWriter = (LabelWriterPrintParams)PrintParams.LoadXml(
                "<LabelWriterPrintParams><Copies>3</Copies><TwinTurboRoll>Right</TwinTurboRoll></LabelWriterPrintParams>");
            Assert.Equal(3, labelWriter.Copies);
            Assert.Equal(RollSelection.Right, labelWriter.TwinTurboRoll);
            Assert.False(string.IsNullOrEmpty(labelWriter.JobTitle));

            var tape = (TapePrintParams)PrintParams.LoadXml(
                "<TapePrintParams><JobTitle>Job</JobTitle><FlowDirection>RightToLeft</FlowDirection><CutMode>ChainMarks</CutMode></TapePrintParams>");
            // Copies is absent here and defaults to 1.
            Assert.Equal(new object[] { 1, "Job", DYMO.Label.Framework.FlowDirection.RightToLeft, TapeCutMode.ChainMarks },
                new object[] { tape.Copies, tape.JobTitle, tape.FlowDirection, tape.CutMode });

            // An empty string yields null rather than an exception, unlike the refused inputs in
            // the next test.
            Assert.Null(PrintParams.LoadXml(""));
        }

        [Fact]
        public void UnknownOrMalformedPrintParamsAreRefused()
        {
            // The base element name PrintParams is not accepted as a printer kind and gives
            // ArgumentException, while truncated XML fails in the XML reader with XmlException.
            Assert.Throws<ArgumentException>(() => PrintParams.LoadXml("<PrintParams />"));
            Assert.Throws<XmlException>(() => PrintParams.LoadXml("<LabelWriterPrintParams><Copies>"));
        }

        [Fact]
        public void RenderParamsXmlReadsColorsAndDefaults()
        {
            var renderParams = LabelRenderParams.LoadXml(
                "<LabelRenderParams><LabelColor>80ff0010</LabelColor><PngUseDisplayResolution>false</PngUseDisplayResolution></LabelRenderParams>");
            // LabelColor is eight hex digits read as ARGB: 80ff0010 gives A=0x80, R=0xff, G=0x00,
            // B=0x10.
            Assert.Equal(new byte[] { 0x80, 0xff, 0x00, 0x10 },
                new[] { renderParams.LabelColor.A, renderParams.LabelColor.R, renderParams.LabelColor.G, renderParams.LabelColor.B });
            Assert.False(renderParams.PngUseDisplayResolution);
            // FlowDirection is not in the XML and defaults to LeftToRight; a null document gives
            // all defaults, in which PngUseDisplayResolution is true.
            Assert.Equal(DYMO.Label.Framework.FlowDirection.LeftToRight, renderParams.FlowDirection);
            Assert.True(LabelRenderParams.LoadXml(null).PngUseDisplayResolution);
        }

        [Fact]
        public void LabelSetBuiltIsReadBackAsOneTextRecordPerLabel()
        {
            // through the COM builder, as a script builds it
            var builder = new DYMO.Label.Framework.Com.LabelSetBuilder();
            // The text holds <, & and >, so it only reads back unchanged if the builder escapes it
            // in the generated XML.
            builder.AddRecord().AddText("Name", "Ann <&> Bob");
            var second = builder.AddRecord();
            second.AddText("Name", "Carl");
            second.AddImagePngBase64("Logo", "AQID");

            var records = LabelSetLoader.LoadXml(builder.Xml).ToList();

            Assert.Equal(2, records.Count);
            Assert.Equal("Ann <&> Bob", records[0].Single().Value.Text);
            // Fields come back in the order they were added, and an image field's Text holds its
            // base64 string.
            Assert.Equal(new[] { "Name=Carl", "Logo=AQID" }, records[1].Select(f => f.Key + "=" + f.Value.Text));
            Assert.Null(LabelSetLoader.LoadXml(null));
        }

        [Fact]
        public void LabelSetWithEmptyObjectDataIsRefused()
        {
            // An ObjectData element with a name but no content is rejected with XmlException.
            Assert.Throws<XmlException>(() => LabelSetLoader.LoadXml("<LabelSet><LabelRecord><ObjectData Name='A' /></LabelRecord></LabelSet>"));
        }

        [Fact]
        public void PrintWithoutPrinterOrLabelIsRefusedFirst()
        {
            // The printer name is checked before the label XML: with both null the error names
            // printerName, and with a printer given an empty label XML names labelXml.
            Assert.Equal("printerName", Assert.Throws<ArgumentNullException>(() => DYMO.Label.Framework.Framework.Print(null, null, "<x/>", null)).ParamName);
            Assert.Equal("labelXml", Assert.Throws<ArgumentNullException>(() => DYMO.Label.Framework.Framework.Print("P", null, "", null)).ParamName);
        }

        [Fact]
        public void TextMarkupOutsideTheSchemaIsRefused()
        {
            // Markup is validated against a schema: an attribute value or element that the schema
            // does not allow throws XmlSchemaValidationException.
            Assert.Throws<System.Xml.Schema.XmlSchemaValidationException>(() => TextMarkup.Parse("<font size='big'>a</font>"));
            Assert.Throws<System.Xml.Schema.XmlSchemaValidationException>(() => TextMarkup.Parse("<p>a</p>"));
        }
    }
}
