/*
 * Turns an image into a gray 24-bit RGB bitmap. Process redraws the source into a new bitmap,
 * locks its pixel memory and has AssemblyGrayLine rewrite one row at a time; the width, height and
 * stride fields that Process sets are the state the row routine reads.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace DYMO.Common
{
	public class GrayScaleHalftoning
	{
		private readonly Image _imageToHalftone;

		private int _width;
		private int _height;

		private int _resultStride;

		public GrayScaleHalftoning(Image imageToHalftone)
		{
			_imageToHalftone = imageToHalftone;
		}

		public Image Process()
		{
			if (_imageToHalftone == null)
				return null;

			// A 1-bit image is already two-tone, so the same instance is returned without
			// conversion.
			if (_imageToHalftone.PixelFormat == PixelFormat.Format1bppIndexed)
				return _imageToHalftone;
			
			_width = _imageToHalftone.Width;
			_height = _imageToHalftone.Height;

			var resultBitmap = new Bitmap(_width, _height, PixelFormat.Format24bppRgb);
			using (var graphics = Graphics.FromImage(resultBitmap))
			{
				graphics.DrawImage(_imageToHalftone, 0, 0, _width, _height);
			}

			var resultBitmapData = resultBitmap.LockBits(new Rectangle(0, 0, resultBitmap.Width, _height), ImageLockMode.ReadWrite, resultBitmap.PixelFormat);
			_resultStride = resultBitmapData.Stride;

			for (var lineNo = 0; lineNo < _height; lineNo++)
			{
				ProcessLine(lineNo, resultBitmapData);
			}

			resultBitmap.UnlockBits(resultBitmapData);
			return resultBitmap;
		}

		private void ProcessLine(int lineNo, BitmapData resultData)
		{
			AssemblyGrayLine(lineNo, resultData);
		}


		private unsafe void AssemblyGrayLine(int lineNo, BitmapData d)
		{
			// Rows can be padded, so each row start steps by stride, not by width times three.
			var lineStart = ((byte*)d.Scan0.ToPointer()) + (_resultStride * lineNo);

			var currX = 0;
			var currPointer = 0;
			while (currX < _width)
			{
				var r = *(lineStart + currPointer + 2);
				var g = *(lineStart + currPointer + 1);
				var b = *(lineStart + currPointer + 0);

				if (r == 0xFF && g == 0xFF && b == 0xFF)
				{
					*(lineStart + currPointer + 2) = 0xFF;
					*(lineStart + currPointer + 1) = 0xFF;
					*(lineStart + currPointer + 0) = 0xFF;
				}
				else
				{
					// Each term is truncated on its own, so 100,100,100 gives 29+58+11 = 98. Pure
					// white would give only 76+149+29 = 254, which is why white is kept at 255
					// above.
					var gray = ((r * 299 / 1000) + (g * 587 / 1000) + (b * 114 / 1000));

					*(lineStart + currPointer + 0) = (byte)gray;
					*(lineStart + currPointer + 1) = (byte)gray;
					*(lineStart + currPointer + 2) = (byte)gray;
				}

				currX++;
				currPointer += 3;
			}
		}
	}
}
