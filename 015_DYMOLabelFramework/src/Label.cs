using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DrawingContext = System.Windows.Media.DrawingContext;
using CellLayoutManager = DYMO.CALROREX.Runtime.CellLayoutManager;

namespace DYMO.Label.Framework
{
	/// <summary>
	/// Represents a label.
	/// </summary>
	public class Label : ILabel
	{
		/// <summary>
		/// Every public member delegates to this runtime label. It is set once in the constructor,
		/// and subclasses read it back through RuntimeLabel.
		/// </summary>
		private readonly DYMO.CALROREX.Runtime.Label _label;

		internal DYMO.CALROREX.Runtime.Label RuntimeLabel
		{
			get { return _label; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected Label(DYMO.CALROREX.Runtime.Label label)
		{
			_label = label;
		}

		/// <summary>
		/// Opens label.
		/// </summary>
		/// <param name="uri">URI where label is located.</param>
		public static ILabel Open(string uri)
		{
			// URI loads go through the global proxy settings. The stream and XML overloads take
			// none.
			var calrorexLabel = DYMO.CALROREX.Runtime.Label.Load(uri, Globals.WebProxy);
			return WrapperFactory<Label>.Create(calrorexLabel);
		}

		/// <summary>
		/// Opens label from stream.
		/// </summary>
		/// <param name="stream">Stream that contains reference to label file as a source.</param>
		public static ILabel Open(Stream stream)
		{
			var calrorexLabel = DYMO.CALROREX.Runtime.Label.Load(stream);
			return WrapperFactory<Label>.Create(calrorexLabel);
		}

		/// <summary>
		/// Sets full label xml.
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static ILabel OpenXml(string xml)
		{
			var calrorexLabel = DYMO.CALROREX.Runtime.Label.LoadXml(xml);
			return WrapperFactory<Label>.Create(calrorexLabel);
		}

		/// <summary>
		/// Prints label using the default label print parameters.
		/// </summary>
		/// <param name="printer">The printer used to print label.</param>
		[AcceptanceTest]
		public void Print(IPrinter printer)
		{
			Print(printer, null);
		}

		/// <summary>
		/// Prints label using the default label print parameters.
		/// </summary>
		/// <param name="printerName">Name of printer to use for printing</param>
		[AcceptanceTest]
		public void Print(string printerName)
		{
			Print(printerName, null);
		}

		/// <summary>
		/// Prints label.
		/// </summary>
		/// <param name="printer">The printer used to print label.</param>
		/// <param name="printParams">Printing params.</param>
		[AcceptanceTest]
		public void Print(IPrinter printer, IPrintParams printParams)
		{
			// The cast picks the private overload. A bare null would be ambiguous between it and
			// the string labelSetXml overload and would not compile.
			Print(printer, printParams, (IEnumerable<DYMO.CALROREX.Runtime.ITextRecord>)null);
		}

		private static IPrinter GetPrinterByName(string printerName)
		{
			// A new Printers collection is built for every lookup. If the name yields null, the
			// private Print reports ArgumentNullException for "printer".
			return new Printers()[printerName];
		}

		/// <summary>
		/// Prints label. Using default label printing parameters.
		/// </summary>
		/// <param name="printerName">Name of printer to use for printing</param>
		/// <param name="printParams">Printing params.</param>
		[AcceptanceTest]
		public void Print(string printerName, IPrintParams printParams)
		{
			Print(GetPrinterByName(printerName), printParams);
		}

		[AcceptanceTest]
		private void Print(IPrinter printer, IPrintParams printParams, IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> textSet)
		{
			// Rejected here so the IPrinter overloads and the name overloads report a missing
			// printer the same way.
			if (printer == null)
			{
				Trace.TraceError("Label.Print(): printer == null: {0}", Environment.StackTrace);
				throw new ArgumentNullException("printer");
			}

			var calrorexPrinter = Utils.VerifyPrinter(printer);

			_label.Print(calrorexPrinter, Utils.CreateLabelPrintParams(_label, calrorexPrinter, printParams, textSet));
		}
		/// <summary>
		/// Prints label.
		/// </summary>
		/// <param name="printer">The printer used to print label.</param>
		/// <param name="printParams">Printing params.</param>
		/// <param name="labelSetXml">XML representation of string array containing the new values for label objects.</param>
		[AcceptanceTest]
		public void Print(IPrinter printer, IPrintParams printParams, string labelSetXml)
		{
			Print(printer, printParams, LabelSetLoader.LoadXml(labelSetXml));
		}

		/// <summary>
		/// Prints label. Using default label printing parameters.
		/// </summary>
		/// <param name="printerName">Name of printer to use for printing</param>
		/// <param name="printParams">Printing params.</param>
		/// <param name="labelSetXml">XML representation of string array containing the new values for label objects.</param>
		[AcceptanceTest]
		public void Print(string printerName, IPrintParams printParams, string labelSetXml)
		{
			Print(GetPrinterByName(printerName), printParams, labelSetXml);
		}

		/// <summary>
		/// Saves label to the given file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public void SaveToFile(string fileName)
		{
			_label.Save(fileName);
		}

		/// <summary>
		/// Saves label to the given stream.
		/// </summary>
		/// <param name="stream">Stream instance.</param>
		public void SaveToStream(Stream stream)
		{
			_label.Save(stream);
		}

		/// <summary>
		/// Gets full xml of the label.
		/// </summary>
		/// <returns></returns>
		public string SaveToXml()
		{
			return _label.Save();
		}

		/// <summary>
		/// Gets label objects.
		/// </summary>
		public IEnumerable<ILabelObject> Objects
		{
			get
			{
				// Lazy: each enumeration calls WrapperFactory again for every runtime object, in
				// the runtime label's order.
				return _label.LabelObjects.Select(obj => WrapperFactory<LabelObject>.Create(obj));
			}
		}

		/// <summary>
		/// Gets label object names.
		/// </summary>
		/// <value></value>
		public IEnumerable<string> ObjectNames
		{
			get { return _label.LabelObjects.Select(o => o.Name); }
		}

		private DYMO.CALROREX.Runtime.LabelObject GetRuntimeObjectByName(string objectName)
		{
			// The lookup can yield null for an unknown name. It becomes
			// ArgumentOutOfRangeException, so GetObjectByName, GetObjectText and SetObjectText
			// never work on null.
			var runtimeObject = _label[objectName];
			if (runtimeObject == null)
			{
				Trace.TraceError("Label.GetRuntimeObjectByName(): object with name '{0}' is not found: {1}", objectName,
								 Environment.StackTrace);
				throw new ArgumentOutOfRangeException(string.Format(Strings.ObjectNotFound, objectName));
			}
			return runtimeObject;
		}

		/// <summary>
		/// Gets text object by name.
		/// </summary>
		///	<param name="objectName">Object name.</param>
		public ILabelObject GetObjectByName(string objectName)
		{
			return WrapperFactory<LabelObject>.Create(GetRuntimeObjectByName(objectName));
		}

		/// <summary>
		/// Gets object text.
		/// </summary>
		///	<param name="objectName">The object name.</param>
		public string GetObjectText(string objectName)
		{
			return GetRuntimeObjectByName(objectName).TextData.Text;
		}

		/// <summary>
		/// Sets object text.
		/// </summary>
		///	<param name="objectName">The object name.</param>
		///	<param name="text">New object text.</param>
		public void SetObjectText(string objectName, string text)
		{
			// Replaces the object's text data with a new SimpleText. Address objects get TextData
			// instead, see SetAddressText.
			GetRuntimeObjectByName(objectName).TextData = new DYMO.CALROREX.Runtime.SimpleText(text, null);
		}

		private IEnumerable<DYMO.CALROREX.Runtime.AddressObject> AddressObjects
		{
			// Lazy query, re-run on every use. Index positions count address objects only, in
			// LabelObjects order. Example: objects [Text, Address, Image, Address] make address
			// index 1 the fourth object.
			get { return _label.LabelObjects.Where(o => o is DYMO.CALROREX.Runtime.AddressObject).Cast<DYMO.CALROREX.Runtime.AddressObject>(); }
		}

		private DYMO.CALROREX.Runtime.AddressObject NthAddressObject(int index)
		{
			// Valid range is 0..count-1. The filter runs twice (Count, then Skip), so the label
			// must not change in between.
			if (index < 0 || index >= AddressObjects.Count())
			{
				Trace.TraceError("Label.NthAddressObject(): index {0} is out of range: {1}", index, Environment.StackTrace);
				throw new IndexOutOfRangeException();
			}

			return AddressObjects.Skip(index).First();
		}

		/// <summary>
		/// Gets number of address objects within the label.
		/// </summary>
		public int AddressObjectCount
		{
			get { return AddressObjects.Count(); }
		}

		/// <summary>
		/// Sets text for address object at specified index.
		/// </summary>
		/// <param name="index">Address object index.</param>
		/// <param name="text">Text value.</param>
		public void SetAddressText(int index, string text)
		{
			NthAddressObject(index).TextData = new DYMO.CALROREX.Runtime.TextData(text);
		}

		/// <summary>
		/// Sets postnet barcode position for address object at specified index. Could be one of the following: <see cref="DYMO.Common.PostnetBarcodePosition"/>.
		/// </summary>
		/// <param name="index">Address object index.</param>
		/// <param name="position">Postnet barcode position.</param>
		public void SetPostnetBarcodePosition(int index, PostnetBarcodePosition position)
		{
			NthAddressObject(index).BarcodePosition = position;
		}

		private DYMO.CALROREX.Runtime.ImageObject GetImageObject(string imageName)
		{
			// An object that exists but is not an ImageObject is treated the same as a missing
			// name.
			DYMO.CALROREX.Runtime.ImageObject imageObject = _label[imageName] as DYMO.CALROREX.Runtime.ImageObject;
			if (imageObject == null)
			{
				Trace.TraceError("Label.GetImageObject: image object with name '{0}' is not found: {1}", imageName,
								 Environment.StackTrace);
				throw new ArgumentOutOfRangeException(string.Format(Strings.ImageObjectNotFound, imageName));
			}
			return imageObject;
		}

		/// <summary>
		/// Sets image originating from URI to specified image object.
		/// </summary>
		/// <param name="imageName">Name of image object.</param>
		/// <param name="uri">Image URI.</param>
		public void SetImageUri(string imageName, string uri)
		{
			// Image URIs are fetched with the global proxy settings, like Open(uri).
			GetImageObject(imageName).Image = DYMO.CALROREX.Runtime.ImageObject.LoadImageFromUri(uri, false, Globals.WebProxy);
		}

		/// <summary>
		/// Sets image originating from PNG stream to specified image object.
		/// </summary>
		/// <param name="imageName">Name of image object.</param>
		/// <param name="pngStream">Image PNG data.</param>
		public void SetImagePngData(string imageName, Stream pngStream)
		{
			GetImageObject(imageName).Image = DYMO.CALROREX.Runtime.ImageObject.LoadImageFromStream(pngStream);
		}

		private DYMO.CALROREX.Runtime.LabelRenderParams CreateRuntimeLabelRenderParams(IPrinter printer,
			ILabelRenderParams renderParams, DrawingContext dc)
		{
			// With no printer, the first runtime printer that supports this label's type is used.
			// If none does, calrorexPrinter is null and the visitor falls back on built-in defaults.
			var calrorexPrinter = printer == null
				// в случае, если parinter не указан, пытаемся создать
				// LabelRenderParams для любого поддерживаемого файлом принтера
				? new DYMO.CALROREX.Runtime.Printers().FirstOrDefault(
					p => p.IsLabelTypeSupported(_label.Info))
				: Utils.VerifyPrinter(printer);

			// The visitor dispatches on the label kind, because die-cut and continuous labels need
			// different render parameter types.
			var visitor = new CreateLabelRenderParamsVisitor(calrorexPrinter, renderParams, dc);
			_label.Visit(visitor);
			return visitor.Result;
		}

		/// <summary>
		/// Renders a bitmap image of a label.
		/// </summary>
		/// <param name="printer">Specifies custom renderer context wich simulates various printers internal behavior. You can specify a null to use
		/// default context values.</param>
		/// <param name="renderParams">Specifies custom rendering parameters. You can specify null to use default parameters.</param>
		/// <returns>Encoded PNG image.</returns>
		public byte[] RenderAsPng(IPrinter printer, ILabelRenderParams renderParams)
		{
			// Defaults are filled in first because colors, shadow, flow direction and PNG mode are
			// all read from renderParams below.
			if (renderParams == null)
				renderParams = new LabelRenderParams();

			DYMO.CALROREX.Runtime.LabelRenderParams runtimeRenderParams;
			DrawingVisual visual = new DrawingVisual();
			// The using block must close the context before visual.Drawing is read, since WPF
			// keeps the recorded content only once the context is closed.
			using (DrawingContext context = visual.RenderOpen())
			{
				// The render params hold the open context, so they are created inside the using
				// block.
				runtimeRenderParams = CreateRuntimeLabelRenderParams(printer, renderParams, context);
				_label.Draw(runtimeRenderParams,
				            Color.ToColor(renderParams.LabelColor), Color.ToColor(renderParams.ShadowColor),
				            renderParams.ShadowDepth);
			}

			DrawingGroup drawing = visual.Drawing;

			// Если надо - инвертируем
			if (renderParams.FlowDirection == FlowDirection.RightToLeft)
			{
				var transformGroup = new TransformGroup();

				// Order matters: mirror first, then shift by the width, so x maps to Width - x and
				// the image stays in view. Example: with width 200, x = 0 goes to 200 and x = 200
				// goes to 0.
				transformGroup.Children.Add(new ScaleTransform(-1, 1));
				transformGroup.Children.Add(new TranslateTransform(drawing.Bounds.Width, 0));

				visual.Transform = transformGroup;
			}

			// Pixel size is the drawing size truncated, plus one. At display resolution, 100.6
			// DIPs gives 101 pixels. Otherwise DIPs are scaled to printer dots: 100.6 * 300 / 96 =
			// 314.375, truncated to 314, plus one is 315. The bitmap DPI matches that resolution
			// so the visual fills it.
			RenderTargetBitmap bitmap;
			// Если надо то получаем оригинальные размеры картинки (в пикселях). Это немного хак.
			// Непонятно почему но нам надо округлять _вниз_ при рисовании (и плюс единичку добавить)
			if (renderParams.PngUseDisplayResolution)
				bitmap = new RenderTargetBitmap(
					(int)drawing.Bounds.Width + 1,
					(int)drawing.Bounds.Height + 1, Constants.DIP, Constants.DIP, PixelFormats.Pbgra32);
			else
				bitmap = new RenderTargetBitmap(
					(int)(drawing.Bounds.Width * runtimeRenderParams.PrinterResolution.X / Constants.DIP) + 1,
					(int)(drawing.Bounds.Height * runtimeRenderParams.PrinterResolution.Y / Constants.DIP) + 1,
					runtimeRenderParams.PrinterResolution.X, runtimeRenderParams.PrinterResolution.Y, PixelFormats.Pbgra32);

			// Rendered after the transform is set, so the mirrored form is what gets encoded.
			bitmap.Render(visual);

			var encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmap));

			using (var ms = new MemoryStream())
			{
				encoder.Save(ms);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Builds Result for a single label. Result stays null until the label calls one of the
		/// Visit methods.
		/// </summary>
		private class CreateLabelRenderParamsVisitor : DYMO.CALROREX.Runtime.ILabelVisitor
		{

			internal CreateLabelRenderParamsVisitor(DYMO.CALROREX.Runtime.Printer printer, ILabelRenderParams renderParams, DrawingContext dc)
			{
				_printer = printer;
				_renderParams = renderParams;
				_dc = dc;
			}

			private readonly DYMO.CALROREX.Runtime.Printer _printer;
			private readonly ILabelRenderParams _renderParams;
			private readonly DrawingContext _dc;

			internal DYMO.CALROREX.Runtime.LabelRenderParams Result;

			#region ILabelVisitor Members

			public void VisitDieCutLabel(DYMO.CALROREX.Runtime.DieCutLabel label)
			{
				// 300x300 applies only when no printer is known. Otherwise the printer's first
				// listed resolution is used.
				Resolution resolution = new Resolution(300,300);

				if (_printer != null)
				{
					resolution = _printer.Resolutions.First();
				}

				Result = new DYMO.CALROREX.Runtime.LabelRenderParams(_dc,
				                                                false,
				                                                null, 
																 resolution,
				                                                (System.Windows.FlowDirection) _renderParams.FlowDirection);
			}

			public void VisitContinuousLabel(DYMO.CALROREX.Runtime.ContinuousLabel label)
			{
				ContinuousMetricsVisitor visitor;

				// With a printer, metrics come from that printer and the method returns early. The
				// table below is used only when no printer was found.
				if (_printer != null)
				{
					visitor = new ContinuousMetricsVisitor(label);
					_printer.Visit(visitor);
					Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						false,
						visitor.Result,
						null,
						_printer.Resolutions.First(),
						(System.Windows.FlowDirection)_renderParams.FlowDirection,
						_printer.MinContinuousLength,
						_printer.MaxContinuousLength);
					return;
				}

				// Fallback metrics and resolution for each built-in label id. Tape ids render at
				// 180x180 and Continuous at 300x300. The last two arguments take the places of the
				// printer's minimum and maximum continuous length.
				switch (label.LabelInfo.Id)
				{
					case "Tape6mm":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(40, 40, 23.466, 19.2),
						                                                           null,
						                                                           new Resolution(180, 180),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           151.18,
						                                                           12288);
						break;
					case "Tape9mm":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(40, 40, 34.133, 26.666),
						                                                           null, new Resolution(180, 180),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           151.18,
						                                                           12288);
						break;
					case "Tape12mm":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(40, 40, 45.866, 34.133),
						                                                           null, new Resolution(180, 180),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           151.18,
						                                                           12288);
						break;
					case "Tape19mm":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(40, 40, 72.533, 53.333),
						                                                           null, new Resolution(180, 180),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           151.18,
						                                                           12288);
						break;
					case "Tape24mm":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(40, 40, 90.666, 68.266),
						                                                           null, new Resolution(180, 180),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           151.18,
						                                                           12288);
						break;
					case "Continuous":
						Result = new DYMO.CALROREX.Runtime.ContinuousLabel.RenderParams(_dc,
						                                                           false,
						                                                           new DYMO.CALROREX.Runtime.ContinuousLabel.
						                                                           	ContinuousLabelMetrics(35.6, 35.6, 234.26, 311.73),
						                                                           null, new Resolution(300, 300),
						                                                           (System.Windows.FlowDirection) _renderParams.FlowDirection,
						                                                           153.60000000000002,
						                                                           10240);
						break;
					// Any other id has no fallback, so rendering without a supporting printer
					// fails here with InvalidOperationException.
					default:
						Trace.TraceError("ContinuousMetricsVisitor.VisitContinuousLabel: no printer found to support continuous label '{0}': {1}", label.LabelInfo.Id, Environment.StackTrace);
						throw new InvalidOperationException(String.Format(Strings.UnableToDetermineDefaultPrinterForRendering));
				}
			}

			/// <summary>
			/// Picks the metrics constructor by printer kind. LabelWriter printers use the label
			/// info; tape printers use the paper name with TapeAlignment.Left.
			/// </summary>
			private class ContinuousMetricsVisitor : DYMO.CALROREX.Runtime.IPrinterVisitor
			{
				private readonly DYMO.CALROREX.Runtime.ContinuousLabel _label;

				internal DYMO.CALROREX.Runtime.ContinuousLabel.ContinuousLabelMetrics Result;

				public ContinuousMetricsVisitor(DYMO.CALROREX.Runtime.ContinuousLabel label)
				{
					_label = label;
				}

				public void VisitLabelWriterPrinter(DYMO.CALROREX.Runtime.LabelWriterPrinter printer)
				{
					Result = new DYMO.CALROREX.Runtime.ContinuousLabel.ContinuousLabelMetrics(printer, _label.LabelInfo);
				}

				public void VisitTapePrinter(DYMO.CALROREX.Runtime.TapePrinter printer)
				{
					Result = new DYMO.CALROREX.Runtime.ContinuousLabel.ContinuousLabelMetrics(printer,
					                                                                     _label.LabelInfo.PaperName,
					                                                                     TapeAlignment.Left);
				}

				public void VisitDZPrinter(DYMO.CALROREX.Runtime.DZPrinter printer)
				{
					Result = new DYMO.CALROREX.Runtime.ContinuousLabel.ContinuousLabelMetrics(printer,
					                                                                     _label.LabelInfo.PaperName,
					                                                                     TapeAlignment.Left);
				}
			}

			#endregion
		}
	}

	#region ContinuousLabel class

	/// <summary>
	/// Represents special type of <see cref="ILabel"/> which can be scalled.
	/// </summary>
	[WrappedType(typeof(DYMO.CALROREX.Runtime.ContinuousLabel))]
	public class ContinuousLabel : DYMO.Label.Framework.Label, IContinuousLabel
	{
		/// <summary>
		/// Typed reference to the base label's runtime object, so continuous-only members need no
		/// cast on each call.
		/// </summary>
		private readonly DYMO.CALROREX.Runtime.ContinuousLabel _runtimeLabel;

		internal ContinuousLabel(DYMO.CALROREX.Runtime.ContinuousLabel label)
			: base(label)
		{
			_runtimeLabel = label;
		}

		private static DYMO.CALROREX.Runtime.ContinuousLabel CreateRuntimeLabel(string labelId, PaperOrientation paperOrientation,
		                                                                   ContinuousLabelLengthMode lengthMode,
		                                                                   double labelLength)
		{
			DYMO.CALROREX.Runtime.LabelInfos labelInfos = new DYMO.CALROREX.Runtime.LabelInfos();

			// An unknown id yields null from the lookup and is rejected with ArgumentException
			// before any label is built.
			var continuousLabelInfo = labelInfos.GetContinuousLabelInfoById(labelId);
			if (continuousLabelInfo == null)
				throw new ArgumentException(string.Format("labelId '{0}' is unsupported", labelId), "labelId");

			return new DYMO.CALROREX.Runtime.ContinuousLabel(paperOrientation, continuousLabelInfo, lengthMode, labelLength);
		}

		/// <summary>
		/// Constructs new continuous label compatible with the printers that supports such label types.
		/// </summary>
		/// <param name="labelId">Is an ID of one of the following continuous labels:
		/// <list type="Bullet">
		/// <item>
		/// <description>a label for 6mm tape - "Tape6mm",</description>
		/// </item>
		/// <item>
		/// <description>label for 9mm tape - "Tape9mm",</description>
		/// </item>
		/// <item>
		/// <description>label for 12mm tape - "Tape12mm",</description>
		/// </item>
		/// <item>
		/// <description>label for 19mm tape - "Tape19mm",</description>
		/// </item>
		/// <item>
		/// <description>label for 24mm tape - "Tape24mm",</description>
		/// </item>
		/// <item>
		/// <description>wide-mouth continuous label - "Continuous".</description>
		/// </item>
		/// </list>
		/// </param>
		/// <param name="paperOrientation">Label paper orientation.</param>
		/// <param name="lengthMode">Label scale mode.</param>
		/// <param name="labelLength">Label length.</param>
		public ContinuousLabel(string labelId, PaperOrientation paperOrientation, ContinuousLabelLengthMode lengthMode,
		                       double labelLength)
			: base(CreateRuntimeLabel(labelId, paperOrientation, lengthMode, labelLength))
		{
			// The created label can only be handed to base, so it is read back here. The cast
			// cannot fail because CreateRuntimeLabel always returns a ContinuousLabel.
			_runtimeLabel = RuntimeLabel as DYMO.CALROREX.Runtime.ContinuousLabel;
		}

		/// <summary>
		/// Gets <see cref="ContinuousLabelLengthMode"/> of this instance.
		/// </summary>
		public ContinuousLabelLengthMode LengthMode
		{
			get
			{
				return _runtimeLabel.ContinuousLabelMode;
			}
		}

		/// <summary>
		/// Sets label auto length mode.
		/// </summary>
		public void SetAutoLengthMode()
		{
			// Auto mode resets the stored length to 0. GetFixedLength throws in this mode instead
			// of returning it.
			_runtimeLabel.ContinuousLabelMode = DYMO.Common.LabelLengthMode.Auto;
			_runtimeLabel.ContinuousLabelLength = 0;
		}

		/// <summary>
		/// Sets label fixed length mode.
		/// </summary>
		/// <param name="fixedLength">Fixed value.</param>
		public void SetFixedLengthMode(double fixedLength)
		{
			_runtimeLabel.ContinuousLabelMode = DYMO.Common.LabelLengthMode.Fixed;
			_runtimeLabel.ContinuousLabelLength = fixedLength;
		}
		
		/// <summary>
		/// Gets fixed label scale value.
		/// </summary>
		public double GetFixedLength()
		{
			// Length has meaning only in fixed mode. In any other mode this throws rather than
			// return the stored value.
			if (_runtimeLabel.ContinuousLabelMode != DYMO.Common.LabelLengthMode.Fixed)
				throw new InvalidOperationException(@"SizeMode != ContinuousLabelLengthMode.Fixed");
			return _runtimeLabel.ContinuousLabelLength;
		}

		/// <summary>
		/// Gets root <see cref="IContinuousLabelCell"/> object.
		/// </summary>
		public IContinuousLabelCell RootCell
		{
			get
			{
				// A new wrapper on each call. All wrappers share the same runtime cell, so edits
				// through any of them change the label.
				return new ContinuousLabelCell(_runtimeLabel.RootCell);
			}
		}
	}
	#endregion

	#region ContinuousLabelCellList class
	/// <summary>
	/// Live view over a runtime cell's subcell list: changes made here go straight into the cell
	/// layout. Items are wrapped on the way out and unwrapped on the way in.
	/// </summary>
	internal class ContinuousLabelCellList: IList<IContinuousLabelCell>
	{
		private IList<CellLayoutManager.Cell> _list;

		public ContinuousLabelCellList(IList<CellLayoutManager.Cell> list)
		{
			_list = list;
		}

		#region IEnumerable<ContinuousLabelCell> Members

		[NoCoverage]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IContinuousLabelCell> GetEnumerator()
		{
			// Each enumeration yields fresh ContinuousLabelCell wrappers over the same runtime
			// cells.
			foreach (CellLayoutManager.Cell cell in _list)
				yield return new ContinuousLabelCell(cell);
		}

		#endregion

		#region ICollection<ContinuousLabelCell> Members

		public void Add(IContinuousLabelCell value)
		{
			// Add, Remove and the indexer setter accept only ContinuousLabelCell. Any other
			// IContinuousLabelCell fails the cast.
			_list.Add(((ContinuousLabelCell)value).RuntimeCell);
		}

		public void Clear()
		{
			_list.Clear();
		}

		public bool Contains(IContinuousLabelCell value)
		{
			return _list.Contains(Utils.VerifyContinuousLabelCell2(value));
		}

		public int IndexOf(IContinuousLabelCell value)
		{
			return _list.IndexOf(Utils.VerifyContinuousLabelCell2(value));
		}

		public void Insert(int index, IContinuousLabelCell value)
		{
			_list.Insert(index, Utils.VerifyContinuousLabelCell2(value));
		}

		public bool IsFixedSize
		{
			get { return ((System.Collections.IList) _list).IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return ((System.Collections.IList) _list).IsReadOnly; }
		}

		public bool Remove(IContinuousLabelCell value)
		{
			return _list.Remove(((ContinuousLabelCell)value).RuntimeCell);
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		public IContinuousLabelCell this[int index] {
			// Each read wraps a new object, so two reads of one index are not reference-equal.
			get{return new ContinuousLabelCell(_list[index]);}
			set{_list[index] = ((ContinuousLabelCell)value).RuntimeCell;}
		}

		public void CopyTo(IContinuousLabelCell[] array, int index)
		{
			CellLayoutManager.Cell[] cellArray = new CellLayoutManager.Cell[array.Length];
			_list.CopyTo(cellArray, index);
			for (int i = index; i < index + _list.Count; i++)
			    array[i] = new ContinuousLabelCell(cellArray[i]);
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public bool IsSynchronized
		{
			get { return ((System.Collections.ICollection) _list).IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		#endregion
	}
	#endregion

	#region ContinuousLabelCell class

	/// <summary>
	/// Represents and manages properties of a continuous label cell.
	/// </summary>
	public class ContinuousLabelCell : IContinuousLabelCell
	{
		private CellLayoutManager.Cell _cell;

		internal ContinuousLabelCell(CellLayoutManager.Cell cell)
		{
			_cell = cell;
		}

		[NoCoverage]
		internal DYMO.CALROREX.Runtime.CellLayoutManager.Cell RuntimeCell
		{
			get { return _cell; }
		}

		/// <summary>
		/// Constructs an empty instance.
		/// </summary>
		public ContinuousLabelCell()
		{
			_cell = new CellLayoutManager.Cell();
		}

		/// <summary>
		/// Gets a collection of this cell subcells.
		/// </summary>
		public IList<IContinuousLabelCell> Subcells
		{
			get { return new ContinuousLabelCellList(_cell.Subcells); }
		}

		/// <summary>
		/// Sets or gets subcells orientation.
		/// </summary>
		public ContinuousSubcellsOrientation SubcellsOrientation
		{
			get { return _cell.SubcellsOrientation; }
			set { _cell.SubcellsOrientation = value; }
		}

		/// <summary>
		/// Gets size mode of this instance.
		/// Size of label could be automatic, fixed - the size value set in  the <see cref="DYMO.CALROREX.Runtime.CellLayoutManager.Cell.Length"/> property in points,
		/// or proportional - the value is percentage and stored in the  <see cref="DYMO.CALROREX.Runtime.CellLayoutManager.Cell.Length"/> property.
		/// </summary>
		public ContinuousLabelCellSizeMode SizeMode
		{
			// Direct enum cast: ContinuousLabelCellSizeMode values must stay numerically matched
			// to CellLayoutManager.LengthMode.
			get { return (ContinuousLabelCellSizeMode)_cell.LengthMode; }
		}

		/// <summary>
		/// Sets size of label automatically.
		/// </summary>
		public void SetAutoSize()
		{
			_cell.LengthMode = CellLayoutManager.LengthMode.Auto;
		}

		/// <summary>
		/// Sets fixed cell size.
		/// </summary>
		/// <param name="fixedSize">Length in points.</param>
		public void SetFixedSize(Double fixedSize)
		{
			// Fixed and proportional sizes share one Length field. The mode set alongside it tells
			// which unit it holds: points or a ratio.
			_cell.LengthMode = CellLayoutManager.LengthMode.Fixed;
			_cell.Length = fixedSize;
		}

		/// <summary>
		/// Sets proportional cell size.
		/// </summary>
		/// <param name="ratio">Proportional ratio. 0..1</param>
		public void SetProportionalSize(Double ratio)
		{
			_cell.LengthMode = CellLayoutManager.LengthMode.Star;
			// No range check here; the ratio is stored as given.
			_cell.Length = ratio;
		}

		/// <summary>
		/// Gets fixed length for label cell. Throws <see cref="InvalidOperationException"/> if label cell <see cref="SizeMode"/> property is not equal to <see cref="ContinuousLabelCellSizeMode.FixedSize"/>.
		/// </summary>
		/// <returns>Fixed length in points</returns>
		public double GetFixedSize()
		{
			// Reading Length is refused in other modes, since the same field then holds a ratio or
			// an unused value.
			if (_cell.LengthMode == CellLayoutManager.LengthMode.Fixed)
				return _cell.Length;
			throw new InvalidOperationException(string.Format(@"GetFixedSize() method is invalid for the cell current mode '{0}'", _cell.LengthMode));
		}

		/// <summary>
		/// Gets proportional ratio for label cell. Throws <see cref="InvalidOperationException"/> if label cell <see cref="SizeMode"/> property is not equal to <see cref="ContinuousLabelCellSizeMode.ProportionalSize"/>.
		/// </summary>
		/// <returns>Proportional ratio</returns>
		public double GetProportionalRatio()
		{
			if (_cell.LengthMode == CellLayoutManager.LengthMode.Star)
				return _cell.Length;
			throw new InvalidOperationException(string.Format(@"GetProportionalRatio() method is invalid for the cell current mode '{0}'", _cell.LengthMode));
		}

		/// <summary>
		/// Gets or sets label object for this label cell.
		/// </summary>
		public ILabelObject LabelObject
		{
			get
			{
				// A cell without an object gives null instead of a wrapper.
				return _cell.LabelObject == null ? null : WrapperFactory<LabelObject>.Create(_cell.LabelObject);
			}
			set
			{
				var calrorexLabelObject = Utils.VerifyLabelObject(value);
				_cell.LabelObject = calrorexLabelObject.RuntimeObject;
			}
		}

		/// <summary>
		/// Gets or sets object margin of this label cell.
		/// </summary>
		public IThickness ObjectMargin
		{
			get
			{
				var thickness = _cell.ObjectMargin;
				return new Thickness(thickness.Left, _cell.ObjectMargin.Top,
					_cell.ObjectMargin.Right, _cell.ObjectMargin.Bottom);
			}
			set
			{
				// Each side is passed through as given. A null value throws before the runtime
				// cell changes.
				_cell.ObjectMargin = new DYMO.CALROREX.Runtime.Thickness(value.Left, value.Top, value.Right, value.Bottom);
			}
		}

		/// <summary>
		/// Border width of this label cell.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				return _cell.BorderWidth;
			}
			set
			{
				_cell.BorderWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets border line style.
		/// </summary>
		public DashStyle BorderStyle
		{
			get
			{
				return _cell.BorderStyle;
			}
			set
			{
				_cell.BorderStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets border color.
		/// </summary>
		public IColor BorderColor
		{
			get
			{
				return new Color(_cell.BorderColor);
			}
			set
			{
				// Converted through the framework Color type in both directions. The getter builds
				// a new Color each time.
				_cell.BorderColor = DYMO.Label.Framework.Color.ToColor(value);
			}
		}
	}
	#endregion
}
