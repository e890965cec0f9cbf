/*
 * Turns bitmaps into gray or alpha-masked copies and checks whether a bitmap holds any colored
 * pixel. Each converter allocates a new Bitmap and leaves its input untouched, so the caller owns
 * and must dispose the result. LibraryFile.AddCustomImage chains MakeGrayscale and then
 * SaveConvertToBlackAndWhite, which writes the result and disposes it.
 */
namespace DYMO.ImageLibrary.ImageHelper
{
    using System;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO.IsolatedStorage;

    public static class BlackAndWhiteConverter
    {
        /// <summary>
        /// Passes the whole-image rectangle, so every pixel is averaged.
        /// </summary>
        public static Bitmap ConvertBlckAndWhiteAll(Bitmap image)
        {
            return BlackAndWhiteConverter.ConvertBlckAndWhite(image, new Rectangle(0, 0, image.Width, image.Height));
        }
 
        public static Bitmap ConvertBlckAndWhite(Bitmap image, Rectangle bounds)
        {
            // The full image is copied first so that pixels outside bounds keep their original
            // colors in the result.
            Bitmap grayScale = new Bitmap(image.Width, image.Height);
            using (Graphics graphics = Graphics.FromImage(grayScale))
            {
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), System.Drawing.GraphicsUnit.Pixel);
            }
            // The loops stop at the right and bottom edges even when bounds reaches past them. A
            // negative X or Y would make GetPixel throw.
            for (int i = bounds.X; i < bounds.X + bounds.Width && i < image.Width; i++)
            {
                for (int j = bounds.Y; j < bounds.Y + bounds.Height && j < image.Height; j++)
                {   
                    //if not in bounds leave unchanged
 
                    Color color = grayScale.GetPixel(i, j);
                    // This is a plain mean with integer division. For example, (200, 100, 30)
                    // gives 330 / 3 = 110, and the alpha is carried over unchanged.
                    int gray = (color.R + color.G + color.B) / 3;
                    grayScale.SetPixel(i, j, Color.FromArgb(color.A, gray, gray, gray));
                }
            }
 
            return grayScale; 
        }
        
        /// <summary>
        /// The weighting is done in a single GDI+ draw call rather than pixel by pixel. Under the
        /// ColorMatrix row-vector convention, each output channel becomes .3R + .59G + .11B, and
        /// the fourth row keeps alpha as it is.
        /// </summary>
        public static Bitmap MakeGrayscale3(Bitmap original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(
               new float[][] 
              {
                new float[] {.3f, .3f, .3f, 0, 0},
                new float[] {.59f, .59f, .59f, 0, 0},
                new float[] {.11f, .11f, .11f, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1}
              });

            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            return newBitmap;
        }

        /// <summary>
        /// Every output pixel is black, so only alpha carries the picture: the darker the source
        /// pixel, the more opaque the result. Apart from the special case below, the source alpha
        /// is ignored.
        /// </summary>
        public static Bitmap MakeGrayscale(Bitmap original)
        {
            Bitmap bmp = new Bitmap(original.Width, original.Height);

            for (int i = 0; i < original.Width; i++)
            {
                for (int j = 0; j < original.Height; j++)
                {
                    Color Pixel = original.GetPixel(i, j);

                    // Fully transparent black, the usual empty background, is treated as white so
                    // that it ends up almost fully transparent instead of opaque black.
                    if (Pixel.R == 0 && Pixel.G == 0 && Pixel.B == 0 && Pixel.A == 0)
                         Pixel = Color.FromArgb(0, 255,255,255);

                    // Example: pure red (255, 0, 0) gives 76.5, truncated to 76, so the alpha
                    // becomes 255 - 76 = 179.
                    int result = (int)((Pixel.R * 0.30) + (Pixel.G * .59) + (Pixel.B * .11));

                    Color grayPixel = Color.FromArgb(255 - result, 0, 0, 0); //get grayscale pixels
                    bmp.SetPixel(i, j, grayPixel); //set the gray pixels to new Bmp
                }
            }

            return bmp;
        }
 
        /// <summary>
        /// Saves source to path and then disposes it, so the caller must not use source after this
        /// call.
        /// </summary>
        public static void SaveConvertToBlackAndWhite(Bitmap source, string path)
        {
            source.Save(path);
            source.Dispose();
        }
 
        /// <summary>
        /// Returns true as soon as any pixel has unequal R, G and B channels, and false for an
        /// empty image.
        /// </summary>
        public static Boolean IsColoredImage(Bitmap image)
        {
            // Set to -1 on a hit so that the outer loop can break as well.
            int ColorDetecteInRow = 0;
            Boolean Status = false;
            int width = image.Width;
            int height = image.Height;

            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    Color pixel = image.GetPixel(i, j);
                    // A pixel counts only if it is not opaque white (semi-transparent white passes
                    // this first test), is not black, and has channels that differ.
                    if ((pixel.A != 0 && pixel.A != 255) ||
                        (pixel.R != 255 || pixel.G != 255 || pixel.B != 255))
                        if ((pixel.R != 0 || pixel.G != 0 || pixel.B != 0))
                            if (pixel.R != pixel.G || pixel.G != pixel.B || pixel.R != pixel.B)
                            {
                                ColorDetecteInRow = -1; break;
                            }
                }
                if (ColorDetecteInRow < 0)
                {
                    Status = true;
                    break;
                }
            }
            return Status;
        }
    }
}
