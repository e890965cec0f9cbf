// Stands in for the DataMatrix encoder (a libdmtx port whose structures are in DYMO.LabelAPI): the members
// the DataMatrix barcodes call, handing on to the DataMatrix encoder of ZXing.Net.
using System.Collections.Generic;
using ZXing;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace DYMO.LabelAPI.Barcode.DataMatrix
{
    public enum DmtxSymbolSize { DmtxSymbolSquareAuto, DmtxSymbolRectAuto }

    public enum DmtxScheme { DmtxSchemeAsciiGS1 }

    public class DmtxImageEncoderOptions
    {
        public DmtxSymbolSize SizeIdx { get; set; }
        public DmtxScheme Scheme { get; set; }
    }

    public class DmtxImageEncoder
    {
        /// <summary> The symbol as modules: [column, row], true = black. </summary>
        public bool[,] EncodeRawData(string data, DmtxImageEncoderOptions options)
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, 0 },
                { EncodeHintType.DATA_MATRIX_SHAPE, options.SizeIdx == DmtxSymbolSize.DmtxSymbolRectAuto ? SymbolShapeHint.FORCE_RECTANGLE : SymbolShapeHint.FORCE_SQUARE },
                { EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION, Encodation.ASCII }
            };
            var matrix = new DataMatrixWriter().encode(data, BarcodeFormat.DATA_MATRIX, 0, 0, hints);
            var result = new bool[matrix.Width, matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    result[x, y] = matrix[x, y];
            return result;
        }
    }
}
