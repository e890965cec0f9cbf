/*
 * Runs the picture conversion on a two-pixel bitmap, one red and one white, saves it as PNG to a
 * temp path and reads it back, checking that colour is detected before the conversion and gone
 * after.
 */
using System.Drawing;
using System.IO;
using DYMO.ImageLibrary.ImageHelper;
using Xunit;

namespace Tests._007
{
    public class ImageLibraryTests
    {
        /// <summary>The conversion AddCustomImage applies to an imported picture (the rest of the
        /// import needs WPF types and is followed through the code).</summary>
        [Fact]
        public void ImportedImageBecomesABlackAlphaMaskSavedAsPng()
        {
            var path = Path.Combine(Path.GetTempPath(), "custom-image-test.png");
            using (var source = new Bitmap(2, 1))
            {
                source.SetPixel(0, 0, Color.Red);
                source.SetPixel(1, 0, Color.White);
                Assert.True(BlackAndWhiteConverter.IsColoredImage(source));
                // The source is disposed before the file is reopened for reading.
                BlackAndWhiteConverter.SaveConvertToBlackAndWhite(BlackAndWhiteConverter.MakeGrayscale(source), path);
            }
            try
            {
                using (var saved = new Bitmap(path))
                {
                    // The red pixel returns as black with partial alpha and the white one fully
                    // transparent, so darkness becomes opacity.
                    Assert.Equal(Color.FromArgb(179, 0, 0, 0), saved.GetPixel(0, 0));
                    Assert.Equal(0, saved.GetPixel(1, 0).A);
                    Assert.False(BlackAndWhiteConverter.IsColoredImage(saved));
                }
            }
            finally { File.Delete(path); }
        }
    }
}
