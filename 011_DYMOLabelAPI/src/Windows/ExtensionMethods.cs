/*
 * Converts a label bitmap into a System.Drawing.Bitmap for Windows and can write that image to
 * disk for debugging. Two concrete bitmap types are handled. The Skia path copies pixels through
 * an SKImage into the locked GDI+ buffer, while the DTO path copies raw bytes straight in. The
 * debug save runs only when a marker file, named after the entry assembly plus ".dbg", exists.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Skia;
using System;
using System.Linq;
using SkiaSharp;
using DYMO.LabelAPI.Public;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Drawing.Rectangle;
using Bitmap = System.Drawing.Bitmap;

namespace DYMO.LabelAPI.Windows
{
	public static class ExtensionMethods
	{
		public static Bitmap ToBitmap(this IDYMOBitmap dymoBitmap)
		{
			if (dymoBitmap is SkiaDYMOBitmap skiaBitmap)
			{
				// Convert SKBitmap to System.Drawing.Bitmap
				using (var skPixmap = skiaBitmap.SkiaBitmap.PeekPixels())
				{
					// Create a SKImage from the SKBitmap
					using (var skImage = SKImage.FromPixels(skPixmap))
					{
						// Create a corresponding Bitmap object
						var bitmap = new Bitmap(skImage.Width, skImage.Height, PixelFormat.Format32bppPArgb);
						var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
						// The buffer is locked so its address and stride can be wrapped by an
						// SKPixmap below, letting ReadPixels write directly into the GDI+ bitmap's
						// memory.
						var bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);

						// Copy the SKImage into the Bitmap's pixel data
						using (var skPixmapDest = new SKPixmap(
							new SKImageInfo(bitmapData.Width, bitmapData.Height),
							bitmapData.Scan0,
							bitmapData.Stride))
						{
							skImage.ReadPixels(skPixmapDest);
						}

						bitmap.UnlockBits(bitmapData);
						// The pixmap peeked from the SKBitmap points at that bitmap's memory, so
						// the bitmap is kept alive until the copy has finished.
						GC.KeepAlive(skiaBitmap.SkiaBitmap);
						return bitmap;
					}
				}

			}
			else if (dymoBitmap is DymoBitmapDto dtoBitmap)
			{

				Bitmap bitmap = new Bitmap(dymoBitmap.Width, dymoBitmap.Height, PixelFormat.Format32bppArgb);
				var bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
					System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);

				var ptr = bitmapData.Scan0;
				// For example, a 10x5 bitmap at 32 bits per pixel has a stride of 40, so 200 bytes
				// are copied; Bytes must hold at least that many, in rows of the same stride.
				var bytes = Math.Abs(bitmapData.Stride) * bitmap.Height;
				System.Runtime.InteropServices.Marshal.Copy(dymoBitmap.Bytes, 0, ptr, bytes);

				bitmap.UnlockBits(bitmapData);

				return bitmap;
			}

			// Any other IDYMOBitmap implementation yields null, which DbgSaveBitmap tolerates
			// through its null-conditional call.
			return null;
		}

		public static void DbgSaveBitmap(this IDYMOBitmap bmp, int index)
		{
			try
			{
				string dbgFile = System.Reflection.Assembly.GetEntryAssembly().Location + ".dbg";
				if (System.IO.File.Exists(dbgFile))
				{
					// The index keeps each saved label in its own file beside the marker; an
					// existing file with the same index is overwritten.
					bmp.ToBitmap()?.Save(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dbgFile), "lastprintedlabel_" + index + ".bmp"));
				}
			}
			catch (Exception)
			{ }
		}

	}
}
