/*
 * Exercises the label model end to end: catalogue lookups, adding, moving and aligning objects,
 * saving against the embedded schema, tape layout and round trips, moving a design to other paper,
 * data mapping and rotated drawing. Each test seeds the shared ServiceLocator with the library
 * assembly and the platform assembly, the latter by name, and Label builds a die-cut label from a
 * catalogue name. The ServiceLocator collection keeps these tests from running in parallel with
 * other users of the same singleton.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;
using Xunit;

namespace Tests._003
{
	/// <summary> The label model as a host uses it: locator seeded with the library, labels made from the catalogue. </summary>
	[Collection("ServiceLocator")]
	public class LabelTests
	{
		public LabelTests()
		{
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
			ServiceLocator.Instance.AddAssemblyToLocator("DYMO.LabelAPI.PlatformSpecific");
		}

		internal static ILabel<IDynamicLayoutManager> Label(string name)
		{
			// The cast fails for a label info that is not die-cut, so the tape tests build their
			// labels through CreateContinuousLabel instead.
			return LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)LabelInfoFactory.GetLabelInfoByName(name));
		}

		[Fact]
		public void LabelForCataloguePaper_UnknownNameRefused()
		{
			var label = Label("30252 Address");
			Assert.Equal("30252 Address", label.LabelInfo.Name);
			Assert.Equal(3.5f, label.LabelSize.Width, 2);
			Assert.Equal(1.125f, label.LabelSize.Height, 2);
			Assert.Null(LabelInfoFactory.GetLabelInfoByName("99999 Unknown"));
			Assert.Throws<InvalidOperationException>(() => PaperInfoFactory.GetPaperInfoByName("99999 Unknown"));
		}

		[Fact]
		public void ObjectsAddedMovedAligned()
		{
			var label = Label("30252 Address");
			var lm = label.LayoutManager;
			var shape = lm.AddLabelObject<IShapeObject>();
			var line = lm.AddLabelObject<ILineObject>();
			Assert.Equal(2, lm.LabelObjects.Count);
			lm.ReSize(shape, new DYMOSize(1, 0.5f));
			// Move's x becomes the object's left edge, as the check that follows shows.
			lm.Move(shape, new DYMOPoint(1.5f, 0.3f));
			Assert.Equal(1.5f, shape.Layout.Rect.Left, 2);
			// Alignment targets the label's LayoutBounds edges, which on the tape below are
			// narrower than LabelSize.
			lm.AlignToLabelHorizontal(new ILabelObject[] { shape }, EHorizAlignment.Left);
			Assert.Equal(label.LayoutBounds.Left, shape.Layout.Rect.Left, 2);
			lm.AlignToLabelHorizontal(new ILabelObject[] { shape }, EHorizAlignment.Right);
			Assert.Equal(label.LayoutBounds.Right, shape.Layout.Rect.Right, 2);
			// Rotating the label does what its layout manager's rotation behaviour says: clears the objects.
			label.Orientation = ELabelOrientation.Portrait;
			Assert.Empty(lm.LabelObjects);
		}

		[Fact]
		public void SaveWritesDocument()
		{
			var label = Label("30252 Address");
			label.LayoutManager.AddLabelObject<IShapeObject>().ShapeType = EShapeType.Ellipse;
			var sb = new StringBuilder();
			using (var w = XmlWriter.Create(sb))
				Assert.True(label.Save(w));
			var doc = new XmlDocument();
			doc.LoadXml(sb.ToString());
			Assert.Equal("30252 Address", doc.SelectSingleNode("/DYMOLabel/LabelName").InnerText);
			Assert.Equal("Ellipse", doc.SelectSingleNode("//ShapeObject/ShapeType").InnerText);
			// the document satisfies the label schema the library embeds for opening
			using (var xsd = typeof(LabelFactory).Assembly.GetManifestResourceStream("DYMO.LabelAPI.Resources.Schemas.SmartMobile.xsd"))
				doc.Schemas.Add(null, XmlReader.Create(xsd));
			// The handler rethrows on every schema event, warnings included, so any mismatch with
			// the embedded schema fails the test.
			doc.Validate((o, e) => throw e.Exception);
		}

		[Fact] // objects on a tape follow one another along it, the tape grows to hold them and opens again as laid out
		public void TapeLaysObjectsAlongAndGrows()
		{
			// The last argument equals the amount by which LabelSize.Width exceeds the layout
			// width in the check below.
			var tape = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)LabelInfoFactory.GetLabelInfoByName("12mm Black on White"), 1f);
			var first = tape.LayoutManager.AddLabelObject<ITextObject>();
			first.FormattedText = new DYMOFormattedText("FIRST", "Arial", 12, new DYMOSolidColorBrush(DYMOColor.Black));
			var second = tape.LayoutManager.AddLabelObject<ITextObject>();
			second.FormattedText = new DYMOFormattedText("SECOND", "Arial", 12, new DYMOSolidColorBrush(DYMOColor.Black));
			Assert.Equal(first.Layout.Rect.Right, second.Layout.Rect.Left, 3);
			Assert.Equal(first.Layout.Rect.Top, second.Layout.Rect.Top, 3);
			Assert.Equal(second.Layout.Rect.Right, tape.LayoutBounds.Right, 3);
			Assert.Equal(tape.LayoutBounds.Size.Width + 1f, tape.LabelSize.Width, 3); // leader and trailer of 0.5 in
			var sb = new StringBuilder();
			using (var w = XmlWriter.Create(sb))
				tape.Save(w);
			// LabelFactory.Create reads the saved XML back into a new label, and the objects' left
			// edges are compared, rounded to three places, in their saved order.
			var opened = LabelFactory.Create(XmlReader.Create(new System.IO.StringReader(sb.ToString())));
			Assert.Equal(tape.LabelSize.Width, opened.LabelSize.Width, 3);
			Assert.Equal(new[] { first.Layout.Rect.Left, second.Layout.Rect.Left }.Select(x => Math.Round(x, 3)), opened.LayoutManager.LabelObjects.Select(o => Math.Round(o.Layout.Rect.Left, 3)));
		}

		[Fact] // a tape written as a host writes it (label.Serialize) under a comma-decimal culture opens again
		public void TapeWrittenUnderCommaCultureOpens()
		{
			var tape = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)LabelInfoFactory.GetLabelInfoByName("12mm Black on White"), 1.5f);
			tape.LayoutManager.AddLabelObject<IShapeObject>();
			var sb = new StringBuilder();
			var culture = Thread.CurrentThread.CurrentCulture;
			// The culture is switched only around writing and restored in finally, so opening runs
			// under the test's own culture and later tests are unaffected.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (var w = XmlWriter.Create(sb))
					tape.Serialize(w);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			var opened = LabelFactory.Create(XmlReader.Create(new System.IO.StringReader(sb.ToString())));
			Assert.Equal(tape.LabelSize.Width, opened.LabelSize.Width, 3);
			// Comparing the shape's height as well as the tape width covers both label-level and
			// object-level numbers.
			Assert.Equal(tape.LayoutManager.LabelObjects.Single().Layout.Size.Height, opened.LayoutManager.LabelObjects.Single().Layout.Size.Height, 3);
		}

		[Fact]
		public void DesignMovedToAnotherPaper()
		{
			var label = Label("30252 Address");
			var shape = label.LayoutManager.AddLabelObject<IShapeObject>();
			label.LayoutManager.ReSize(shape, new DYMOSize(1, 0.5f));
			var target = LabelInfoFactory.GetLabelInfoByName("30256 Shipping");
			// The layout manager comes fresh from LayoutManagerFactory; a copy wider than 1.01
			// shows the 1 by 0.5 shape was scaled for the target paper rather than copied at its
			// old size.
			var moved = LabelFactory.CreateLabelFromExistingLabel(label, LayoutManagerFactory.Create<IDynamicLayoutManager>(), target);
			Assert.Equal("30256 Shipping", moved.LabelInfo.Name);
			var copy = moved.LayoutManager.LabelObjects.OfType<IShapeObject>().Single();
			Assert.True(copy.Layout.Size.Width > 1.01f);
		}

		[Fact]
		public void MappedLabelsOnePerRow()
		{
			var label = Label("30252 Address");
			var text = label.LayoutManager.AddLabelObject<ITextObject>();
			text.AddMapping("Name");
			var table = new DataTable();
			table.Columns.Add(new DataColumn("Name"));
			foreach (var name in new[] { "Ann", "Bob", "Cy" })
			{
				var row = table.NewRow();
				row["Name"] = name;
				table.Rows.Add(row);
			}
			// GetMappedLabels yields one label per table row, in row order, with the mapped text
			// object filled from that row's Name value.
			var labels = DataMappingHelper.GetMappedLabels((ILabel<ILayoutManager>)label, table).ToList();
			Assert.Equal(new[] { "Ann", "Bob", "Cy" }, labels.Select(l => l.LayoutManager.LabelObjects.OfType<ITextObject>().Single().FormattedText.ToString().Trim()));
		}

		[Fact] // a table of column names only, as after opening a data file with no rows
		public void MappingWithoutRowsLeavesTextEmpty()
		{
			var label = Label("30252 Address");
			var text = label.LayoutManager.AddLabelObject<ITextObject>();
			text.AddMapping("Name");
			var table = new DataTable();
			table.Columns.Add(new DataColumn("Name"));
			// Row index 0 does not exist in this table, yet ApplyMappings leaves the text empty
			// instead of throwing.
			DataMappingHelper.ApplyMappings((ILabel<ILayoutManager>)label, table, 0);
			Assert.Equal(string.Empty, text.FormattedText.ToString().Trim());
		}

		[Fact] // a line turned by 90 degrees is drawn along its box
		public void RotatedLineIsDrawn()
		{
			using (var bitmap = new SKBitmap(200, 200))
			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear(SKColors.White);
				var dc = DrawingContextFactory.CreateDrawingContext(canvas, new Resolution(300), false);
				// The rotation is set on the drawing context before the line is drawn, so the line
				// goes through it; more than 1000 dark pixels shows the turned line still lands on
				// the bitmap.
				dc.Rotate(ERotation.Rotation90, 10, 100);
				dc.DrawLine(new LineDrawingParameters(ELineType.Horizontal, new DYMOSolidColorBrush(DYMOColor.Black), 2, new DYMOSize(20, 200), EDashPattern.SolidLine));
				canvas.Flush();
				Assert.True(bitmap.Pixels.Count(p => p.Red < 128) > 1000);
			}
		}
	}
}
