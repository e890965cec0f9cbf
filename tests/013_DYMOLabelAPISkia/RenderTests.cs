/*
 * Builds a dynamic label holding a text, a line and an image object, renders it through
 * SkiaBitmapFactory at 300 dpi and checks the bitmap that comes back. The checks are its size,
 * dark ink inside the text box, a QR code that decodes to its value, and that the mirrored render
 * is the plain one flipped left to right. The constructor registers both label assemblies with the
 * process-wide ServiceLocator.Instance, so the class sits in the ServiceLocator collection and
 * does not run in parallel with other tests sharing it.
 */
using System;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Skia;
using SkiaSharp;
using Xunit;

namespace Tests._013
{
	/// <summary> A label of 003 rendered by 013's bitmap factory, as the locator hands it out once a host adds 013. </summary>
	[Collection("ServiceLocator")]
	public class RenderTests
	{
		public RenderTests()
		{
			// Registration runs for each test instance, before MakeLabel builds anything through
			// LabelFactory.
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(SkiaDYMOBitmap).Assembly);
		}

		internal static ILabel<ILayoutManager> MakeLabel()
		{
			var label = (ILabel<ILayoutManager>)LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)LabelInfoFactory.GetLabelInfoByName("30252 Address"));
			var lm = (IDynamicLayoutManager)label.LayoutManager;
			var text = lm.AddLabelObject<ITextObject>();
			text.FormattedText = new DYMOFormattedText("HELLO", "Arial", 24, new DYMOSolidColorBrush(DYMOColor.Black));
			// The text box is 1.5 x 0.5 inches at the top-left of the layout bounds; the
			// dark-pixel count below is taken inside exactly this rect.
			lm.ReSize(text, new DYMOSize(1.5f, 0.5f));
			lm.Move(text, new DYMOPoint(label.LayoutBounds.Left, label.LayoutBounds.Top));
			var line = lm.AddLabelObject<ILineObject>();
			lm.Move(line, new DYMOPoint(label.LayoutBounds.Left, label.LayoutBounds.Bottom - 0.1f));
			var image = lm.AddLabelObject<IImageObject>();
			// An 8x8 blank bitmap is encoded to PNG and stored as base64, because the image
			// object's Data is set from a string.
			using (var bmp = new SKBitmap(8, 8))
			using (var data = SKImage.FromBitmap(bmp).Encode(SKEncodedImageFormat.Png, 100))
				image.Data = Convert.ToBase64String(data.ToArray());
			// The image is placed at x = 1.5 inches, beside the 1.5-inch-wide text box.
			lm.Move(image, new DYMOPoint(1.5f, label.LayoutBounds.Top));
			return label;
		}

		private static SKBitmap Render(ILabel<ILayoutManager> label, bool mirrored)
		{
			var factory = new SkiaBitmapFactory();
			// Going through PNG encode and decode makes the returned SKBitmap independent of the
			// factory's bitmap, which is disposed when this using block ends.
			using (var bmp = (SkiaDYMOBitmap)factory.Create(label, new Resolution(300), mirrored, false))
			using (var png = SKImage.FromBitmap(bmp.SkiaBitmap).Encode(SKEncodedImageFormat.Png, 100))
				return SKBitmap.Decode(png.ToArray());
		}

		[Fact]
		public void LabelRendersToPng_TextDark_QrDecodes_MirrorIsMirror()
		{
			var label = MakeLabel();
			var plain = Render(label, false);
			// At 300 dpi a label W inches wide should be about W*300 pixels; the tolerance of 2
			// pixels allows for rounding.
			Assert.InRange(plain.Width, label.LabelSize.Width * 300 - 2, label.LabelSize.Width * 300 + 2);
			Assert.InRange(plain.Height, label.LabelSize.Height * 300 - 2, label.LabelSize.Height * 300 + 2);

			// The text rect is converted from inches to 300-dpi pixels, so a 1.5 x 0.5 inch box
			// becomes about 450 x 150 pixels, and pixels with red below 100 are counted inside it.
			var text = ResolutionHelper.ToPixelFromInches(label.LayoutManager.LabelObjects.OfType<ITextObject>().First().Layout.Rect, new Resolution(300));
			int dark = 0;
			for (int x = (int)text.Left; x < (int)text.Right; x++)
				for (int y = (int)text.Top; y < (int)text.Bottom; y++)
					if (plain.GetPixel(x, y).Red < 100) dark++;
			Assert.True(dark > 200, "dark pixels in the text box: " + dark);

			// The QR object is added to the same label after the first render, as a 0.9-inch
			// square at x = 2.5 inches, and the label is then rendered again.
			var qr = label.LayoutManager.AddLabelObject<IQRCodeObject>();
			((TextDataHolder)qr.DataHolder).Value = "https://example.org/013";
			((IDynamicLayoutManager)label.LayoutManager).ReSize(qr, new DYMOSize(0.9f, 0.9f));
			((IDynamicLayoutManager)label.LayoutManager).Move(qr, new DYMOPoint(2.5f, label.LayoutBounds.Top));
			plain = Render(label, false);
			// Each pixel is thresholded on red at 128 into one gray byte, matching the Gray8
			// format given to RGBLuminanceSource, so the reader sees a pure black and white image.
			var pixels = plain.Pixels.Select(p => (byte)(p.Red < 128 ? 0 : 255)).ToArray();
			var result = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(
				new ZXing.RGBLuminanceSource(pixels, plain.Width, plain.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8))));
			Assert.Equal("https://example.org/013", result?.Text);

			// Both renders include the QR code, so the mirror check also covers it.
			plain = Render(label, false);
			var mirrored = Render(label, true);
			int differ = 0;
			// Every third pixel in each direction is compared with its horizontal mirror; a red
			// difference over 128 counts as off.
			for (int y = 0; y < plain.Height; y += 3)
				for (int x = 0; x < plain.Width; x += 3)
					if (Math.Abs(plain.GetPixel(x, y).Red - mirrored.GetPixel(plain.Width - 1 - x, y).Red) > 128) differ++;
			// About W*H/9 pixels are sampled, and the bound allows 1/200 of them, i.e. W*H/1800; a
			// 900 x 300 render would allow at most 149 off pixels.
			Assert.True(differ < plain.Width * plain.Height / 9 / 200, "pixels off the mirror: " + differ);
		}
	}
}
