/*
 * Loads an image file with System.Drawing, re-encodes it in its original format and passes it as a
 * Base64 string to ReduceImageSize, which returns the resized image bytes. Only images whose
 * shorter side exceeds DEFAULT_IMG_SIZE are shrunk, and the aspect ratio is kept.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Shared.Helpers;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    [DYMOExport(typeof(IFileHelper), true, Override = true)]
    public sealed class WindowsFileHelper : CommonFileHelper
    {
        /// <summary>
        /// Target length in pixels for the shorter side of a downscaled image.
        /// </summary>
        private const int DEFAULT_IMG_SIZE = 400;

        public override byte[] GetFileBytes(string filename)
        {
            string base64String = string.Empty;
            using (Image image = System.Drawing.Image.FromFile(filename))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    image.Save(memoryStream, image.RawFormat);
                    base64String = Convert.ToBase64String(memoryStream.ToArray());
                }
            }

            return ReduceImageSize(base64String);
        }

        public override byte[] ReduceImageSize(string base64Image)
        {
            float scale = 1;
            var imageBytes = Convert.FromBase64String(base64Image);
            Bitmap image;
            using (var ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                // Copying into a new Bitmap lets the stream be disposed, because an image from
                // Image.FromStream needs its stream kept open.
                image = new Bitmap(Image.FromStream(ms));
            }

            var originalWidth = image.Width;
            var originalHeight = image.Height;

            // Example: 800x1200 gives scale 400/800 = 0.5, so 400x600, while a 300x900 image keeps
            // scale 1 and is redrawn at full size.
            if (Math.Min(originalWidth, originalHeight) > DEFAULT_IMG_SIZE)
            {
                scale = DEFAULT_IMG_SIZE / (float)Math.Min(originalWidth, originalHeight);
            }

            var toResizeWidth = (int)Math.Abs(originalWidth * scale);
            // The truncating casts can lose up to one pixel per side.
            var toResizeHeight = (int)(originalHeight * scale);

            var bitmap = new Bitmap(toResizeWidth, toResizeHeight);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, toResizeWidth, toResizeHeight);

            }

            var converter = new ImageConverter();
            return (byte[])converter.ConvertTo(bitmap, typeof(byte[]));
        }
    }
}
