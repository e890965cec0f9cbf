/*
 * Converts images from a stream, a file or a Base64 string into greyscale and returns the result
 * as Base64-encoded BMP data. Each public path decodes an Image and passes it to
 * ConvertImageToGrayScale, which applies a luminance ColorMatrix through DrawAdjustedImage. The
 * result is then encoded with ImageToBase64.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Windows.Services
{
    [DYMOExport(typeof(IImageHelper), false)]
    public class ImageService : IImageHelper
    {
        /// <summary>
        /// The caller keeps ownership of the stream, and it is not closed here.
        /// </summary>
        public string ConvertToBWString(Stream stream)
        {
            var image = Image.FromStream(stream, false);
            var bwImage = ConvertImageToGrayScale(image);

            return ImageToBase64(bwImage, ImageFormat.Bmp);
        }

        /// <summary>
        /// The file stream is disposed once encoding finishes.
        /// </summary>
        public string ConvertToBWString(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return ConvertToBWString(stream);
            }
        }

        public string ConvertColorImageStringToBWString(string colorImageString)
        {
            var image = Base64ToImage(colorImageString);
            var bwImage = ConvertImageToGrayScale(image);

            return ImageToBase64(bwImage, ImageFormat.Bmp);
        }

        /// <summary>
        /// Copies the original into a new bitmap and repaints its full area through the matrix, so
        /// each pixel of the returned bitmap carries the transformed colour. The caller owns the
        /// result.
        /// </summary>
        protected Bitmap DrawAdjustedImage(Image originalImage, ColorMatrix colorMatrix)
        {
            Bitmap finalImage = new Bitmap(originalImage);

            ImageAttributes attributes = new ImageAttributes();
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, originalImage.Width, originalImage.Height);

            Graphics myGraphics = Graphics.FromImage(finalImage);
            attributes.SetColorMatrix(colorMatrix);

            myGraphics.DrawImage(originalImage, rect, 0, 0, originalImage.Width, originalImage.Height, GraphicsUnit.Pixel, attributes);

            myGraphics.Dispose();

            return finalImage;
        }

        protected Bitmap ConvertImageToGrayScale(Image originalImage)
        {
            // Rows weight the source red, green, blue and alpha, so each output channel gets
            // 0.299R + 0.587G + 0.114B. For example, pure red (255,0,0) becomes about (76,76,76),
            // and alpha passes through unchanged.
            ColorMatrix colorMatrix = new ColorMatrix(
               new float[][] 
                  {
                     new float[] {.299f, .299f, .299f, 0, 0},
                     new float[] {.587f, .587f, .587f, 0, 0},
                     new float[] {.114f, .114f, .114f, 0, 0},
                     new float[] {0, 0, 0, 1, 0},
                     new float[] {0, 0, 0, 0, 1}
                  });
            return DrawAdjustedImage(originalImage, colorMatrix);
        }

        protected string ImageToBase64(string filePath)
        {
            using (var image = Image.FromFile(filePath))
            {
                // Re-encodes in the file's own format rather than BMP, and disposes the image
                // afterwards.
                return ImageToBase64(image, image.RawFormat);
            }
        }

        protected string ImageToBase64(Image image, ImageFormat imageFormat)
        {
            using(var memStream = new MemoryStream())
            {
                image.Save(memStream, imageFormat);
                return ImageMemStreamToBase64(memStream);
            }
        }

        protected string ImageMemStreamToBase64(MemoryStream memStream)
        {
            // ToArray copies the whole buffer regardless of the current position, so no rewind is
            // needed after Save.
            var imageBytes = memStream.ToArray();
            return Convert.ToBase64String(imageBytes);
        }

        protected Image Base64ToImage(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);
            MemoryStream memStream = new MemoryStream(imageBytes, 0, imageBytes.Length);
            memStream.Write(imageBytes, 0, imageBytes.Length);
            return Image.FromStream(memStream, true);
        }
    }
}
