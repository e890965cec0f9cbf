/*
 * Checks that the managed barcode encoders accept sample data and draw visible bars through the
 * library's Skia drawing context, and that the IMb encoder gives the expected bar letters. The
 * class shares the ServiceLocator collection with the label tests, which seed the same singleton
 * locator, so xUnit does not run them side by side.
 */
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Barcode;
using SkiaSharp;
using Xunit;

namespace Tests._003
{
	/// <summary> Managed barcode encoders drawn onto a bitmap through the library's own drawing context. </summary>
	[Collection("ServiceLocator")]
	public class BarcodeTests
	{
		public BarcodeTests()
		{
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
		}

		/// <summary>
		/// Draws onto a white 600 by 600 bitmap at a resolution of 300, with the barcode box
		/// spanning the whole bitmap and no human-readable text, then counts pixels whose red
		/// channel is under 128 as dark.
		/// </summary>
		private static int DarkPixels(EBarcodeType type, string data)
		{
			var res = new Resolution(300);
			using (var bitmap = new SKBitmap(600, 600))
			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear(SKColors.White);
				var dc = DrawingContextFactory.CreateDrawingContext(canvas, res, false);
				var prms = new BarcodeDrawingParameters(new DYMOSize(600, 600), EHorizAlignment.Center, EVertAlignment.Middle, type,
					EBarcodeSize.Medium, EHRTPosition.None, data, null, new DYMOSolidColorBrush(DYMOColor.Black), new DYMOSolidColorBrush(DYMOColor.White), dc, res);
				// Draw is asynchronous, and Wait blocks until it finishes so the bars are complete
				// before Flush and the count.
				BarcodeFactory.GetBarcode(type).Draw(prms).Wait();
				canvas.Flush();
				return bitmap.Pixels.Count(p => p.Red < 128);
			}
		}

		[Theory]
		[InlineData(EBarcodeType.QRCode, "https://example.org/label")]
		[InlineData(EBarcodeType.Pdf417, "PDF417 made-up value 123")]
		[InlineData(EBarcodeType.DataMatrixSquare, "DM-0042")]
		[InlineData(EBarcodeType.Code128Auto, "ABC-12345")]
		[InlineData(EBarcodeType.Code39, "CODE39")]
		[InlineData(EBarcodeType.Codabar, "A123456B")]
		public void EachFamilyEncodes(EBarcodeType type, string data)
		{
			Assert.Equal(BarcodeError.None, BarcodeFactory.GetBarcode(type).Validate(data));
			Assert.True(DarkPixels(type, data) > 500);
		}

		[Fact] // validation rule
		public void Ean13RefusesLetters()
		{
			Assert.NotEqual(BarcodeError.None, BarcodeFactory.GetBarcode(EBarcodeType.Ean13).Validate("59012341234A"));
		}

		[Fact] // IMb bar letters
		public void ImbGivesBarString()
		{
			var bars = new DYMO.LabelAPI.IMb.ImbEncoder().EncodeRaw("0123456709498765432101234567891");
			// Each letter is one bar: A, D, T or F for ascender, descender, tracker and full bar.
			Assert.Equal("AADTFFDFTDADTAADAATFDTDDAAADDTDTTDAFADADDDTFFFDDTTTADFAAADFTDAADA", bars);
		}
	}
}
