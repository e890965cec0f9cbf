// Stands in for Pdf417EncoderLibrary's Pdf417Encoder (not served here): the members the PDF417 barcode
// calls, handing on to the PDF417 encoder of ZXing.Net.
using System.Collections.Generic;
using ZXing;
using ZXing.PDF417;

namespace Pdf417EncoderLibrary
{
    public class Pdf417Encoder
    {
        private string _data;
        private double _widthToHeightRatio = 4;

        /// <summary> Sets the data to encode. </summary>
        public void Encode(string data)
        {
            _data = data;
        }

        /// <summary> Sets the width to height ratio of the symbol. </summary>
        public void WidthToHeightRatio(double ratio)
        {
            _widthToHeightRatio = ratio;
        }

        /// <summary> The symbol as modules: [row, column], true = black. </summary>
        public bool[,] CreateBarcodeMatrix()
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, 0 },
                { EncodeHintType.PDF417_IMAGE_ASPECT_RATIO, (float)_widthToHeightRatio }
            };
            var matrix = new PDF417Writer().encode(_data, BarcodeFormat.PDF_417, 0, 0, hints);
            var result = new bool[matrix.Height, matrix.Width];
            for (int x = 0; x < matrix.Width; x++)
                for (int y = 0; y < matrix.Height; y++)
                    result[y, x] = matrix[x, y];
            return result;
        }
    }
}
