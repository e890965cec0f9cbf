/*
 * Turns a bitmap into a 1-bit black-and-white image, optionally scaled to a square of a given
 * pixel size. Bgra32 input is thresholded pixel by pixel using both thresholds; other formats go
 * through WPF format conversion.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DYMO.Common
{
	public class BlackWhiteConverter
	{
		/// <summary>
		/// Pixels whose channel average exceeds this become white.
		/// </summary>
		public int BrightnessThreshold { get; set; } = 127;
		public int AlphaThreshold { get; set; } = 127;

		public BitmapSource Convert(BitmapSource imageSource, int preferredScaleToBmp)
		{
			BitmapSource converted = ConvertToBlackWhite(imageSource);
			if (preferredScaleToBmp == 0)
				return converted; // no need to resize
			return RestorePixelFormat(Resize(converted, preferredScaleToBmp));
		}

		private BitmapSource ConvertToBlackWhite(BitmapSource imageSource)
		{
			if (imageSource.Format == PixelFormats.Bgra32)
				return ConvertBgra32Unsafe(imageSource);
			var converted = new FormatConvertedBitmap(imageSource, PixelFormats.BlackWhite, null, 0);
			return converted;
		}

		private static BitmapSource Resize(BitmapSource imageSource, int preferredScaleToBmp)
		{
			// Both sides become exactly preferredScaleToBmp pixels, so 200x100 with 50 gives
			// factors 0.25 and 0.5.
			return new TransformedBitmap(imageSource,
				new ScaleTransform(preferredScaleToBmp / (double)imageSource.PixelWidth, preferredScaleToBmp / (double)imageSource.PixelHeight));
		}

		private static BitmapSource RestorePixelFormat(BitmapSource imageSource)
		{
			return new FormatConvertedBitmap(imageSource, PixelFormats.BlackWhite, null, 0);
		}

		unsafe private BitmapSource ConvertBgra32Unsafe(BitmapSource imageSource)
		{
			var wiBmp = new WriteableBitmap(imageSource);
			var convertedWi = new WriteableBitmap(imageSource.PixelWidth, imageSource.PixelHeight, imageSource.DpiX,
				imageSource.DpiY, PixelFormats.BlackWhite, null);

			// Bit index in the current output byte; BlackWhite packs eight pixels per byte, with
			// the leftmost pixel in bit 7.
			int s = 0b111;

			int height = wiBmp.PixelHeight;
			int width = wiBmp.PixelWidth;
			int stride = wiBmp.BackBufferStride;
			int stridedConv = convertedWi.BackBufferStride;

			try
			{
				convertedWi.Lock();
				byte* pBmp = (byte*)wiBmp.BackBuffer.ToPointer();
				byte* pConvWi = (byte*)convertedWi.BackBuffer.ToPointer();

				for (int row = 0; row < height; row++)
				{
					byte* pBmpRow = pBmp + (row * stride);
					byte* pConvRow = pConvWi + (row * stridedConv);
					for (int i = 0; i < width; i++)
					{
						// Bytes come in blue, green, red, alpha order, four per pixel.
						var b1 = *pBmpRow++;
						var b2 = *pBmpRow;
						var b3 = *(++pBmpRow);
						int avgShades = (b1 + b2 + b3) / 3;
						var alphaValue = *(++pBmpRow);

						// Set bits are white: bright pixels and dark, mostly transparent ones.
						if (avgShades > BrightnessThreshold ||
							avgShades < BrightnessThreshold && alphaValue < AlphaThreshold)
							*pConvRow = (byte)(*pConvRow | (byte)(1 << s));
						pBmpRow++;

						if (s > 0)
							s--;
						else
						{
							s = 7;
							pConvRow++;
						}
					}
					// Each row starts on a fresh byte, so a 10-pixel row fills byte 0 and the top
					// two bits of byte 1.
					s = 7;
				}
				convertedWi.AddDirtyRect(new Int32Rect(0, 0, imageSource.PixelWidth, imageSource.PixelHeight));
			}
			finally
			{
				convertedWi.Unlock();
			}

			return convertedWi;
		}
	}
}
