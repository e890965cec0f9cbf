using System.Drawing;
using System.Drawing.Imaging;

namespace DYMO.ImageLibrary.ImageHelper
{
    /// <summary>
    /// Grey conversions for clip art. Each method draws into a new bitmap and leaves the input
    /// untouched, except SaveConvertToBlackAndWhite, which disposes what it is given.
    /// </summary>
    public static class BlackAndWhiteConverter
    {
        public static Bitmap ConvertBlckAndWhiteAll(Bitmap image)
        {
            return ConvertBlckAndWhite(image, new Rectangle(0, 0, image.Width, image.Height));
        }

        /// <summary>
        /// Copies the whole image, then greys only the pixels inside bounds, clipped at the right
        /// and bottom edges. Greyed pixels keep their alpha.
        /// </summary>
        public static Bitmap ConvertBlckAndWhite(Bitmap image, Rectangle bounds)
        {
            // Copy image
            var bitmap = new Bitmap(image.Width, image.Height);

            using (var graphic = Graphics.FromImage(bitmap))
            {
                graphic.DrawImage(image, 
                    new Rectangle(0, 0, image.Width, image.Height),
                    new Rectangle(0, 0, image.Width, image.Height),
                    GraphicsUnit.Pixel);
            }

            // Apply convertion
            for (int x = bounds.X; x < bounds.X + bounds.Width && x < image.Width; x++)
            {
                for (int y = bounds.Y; y < bounds.Y + bounds.Height && y < image.Height; y++)
                {
                    var temp = bitmap.GetPixel(x, y);

                    // Plain integer average, e.g. (200, 100, 30) gives 330 / 3 = 110.
                    int avg = (temp.R + temp.G + temp.B) / 3;

                    bitmap.SetPixel(x, y, Color.FromArgb(temp.A, avg, avg, avg));
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Weighted grey through a ColorMatrix. Each row is an input channel, so red adds .3 to all
        /// three outputs. The fourth row keeps alpha as it was.
        /// </summary>
        public static Bitmap MakeGrayscale3(Bitmap original)
        {
            //create a blank bitmap the same size as original
            var newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            var g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            var colorMatrix = new ColorMatrix(new[] {
               new[] {.3F, .3F, .3F, 0, 0},
               new[] {.59F, .59F, .59F, 0, 0},
               new[] {.11F, .11F, .11F, 0, 0},
               new float[] {      0,      0,      0,      1, 0},
               new float[] {      0,      0,      0,      0, 1}
            });

            //create some image attributes
            var attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            return newBitmap;
        }

        /// <summary>
        /// Output is always black, and darkness goes into alpha as 255 minus the weighted grey.
        /// White becomes clear and black opaque. (200, 100, 30) gives 122, so alpha is 133.
        /// </summary>
        public static Bitmap MakeGrayscale(Bitmap original)
        {


//make an empty bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);
            for( int i = 0; i < original.Width; i++ )
            {
                for( int j = 0; j < original.Height; j++ )
                {
                     //get the pixel from the original image
                    Color pixelColor = original.GetPixel(i, j);

					// Fully transparent black counts as white, so empty background stays clear
					// instead of turning solid black.
					if (pixelColor.R == 0 && pixelColor.G == 0 && pixelColor.B == 0 && pixelColor.A == 0)
					{
						pixelColor = Color.FromArgb(0, 255, 255, 255);
					}

                    // NOTE: the gray value uses the percentage of each
                    //       color that the human eye sees instead of a
                    //       plain average.




                    //make a new Color using the weighted gray value
                    int RGB = (int)((double)(pixelColor.R) * .30 + (double)(pixelColor.G) * .59 + (double)pixelColor.B * .11);

                    Color newColor = Color.FromArgb( 255 - RGB,0,0,0);
                     //add the pixel to the new image
                    newBitmap.SetPixel(i, j, newColor);
                }
            }
            return newBitmap;
        }

        /// <summary>
        /// Disposes source, so the caller must not use that bitmap afterwards.
        /// </summary>
        public static void SaveConvertToBlackAndWhite(Bitmap source, string path)
        {
            var blackAndWhite = source;
            blackAndWhite.Save(path);
            blackAndWhite.Dispose();
        }

        /// <summary>
        /// Returns true at the first pixel whose R, G and B are not all equal. Greys, black, white
        /// and alpha alone never make it true. An empty image returns false.
        /// </summary>
        public static bool IsColoredImage(Bitmap image)
        {
            int image_width, image_height;
            int chk = 0;
            bool noncolor = false;

            var width = image.Width;
            image_width = int.Parse(width.ToString());
            image_height = int.Parse(image.Height.ToString());

            for (var x = 0; x < image_width; x++)
            {
                for (var y = 0; y < image_height; y++)
                {

                    var color = image.GetPixel(x, y);


                    if (color.A != 0 && color.A != 255 || (color.R != 255 || color.G != 255 || color.B != 255))
                    {
                        if (color.R != 0 || color.G != 0 || color.B != 0)
                        {
                            if (!(color.R == color.G && color.G == color.B && color.R == color.B))
                            {
                                chk = -1;
                                break;
                            }
                        }
                    }


                }
                // The break above only leaves the inner loop; chk carries the result out to here.
                if (chk < 0)
                {
                    noncolor = true;
                    break;
                }
            }
            return noncolor;
        }
    }
}
