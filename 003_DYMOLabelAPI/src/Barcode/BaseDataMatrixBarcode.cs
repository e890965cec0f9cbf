/*
 * A base for Data Matrix symbols whose size is fixed by each subclass, accepting only ASCII data.
 */
using DYMO.LabelAPI.Barcode.DataMatrix;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BaseDataMatrixBarcode : Base2DBarcode
    {
        /// <summary>
        /// One static encoder serves every instance.
        /// </summary>
        private static readonly DmtxImageEncoder _encoder = new DmtxImageEncoder();

        public BaseDataMatrixBarcode()
        {
            AddValidationRule(new ASCIIValidationRule());
        }

        protected abstract DmtxSymbolSize SymbolSize { get; }

        protected override float MinUnitWidthInches => 0.012f;

        protected override float MaxUnitWidthInches => 0.0215f;

        protected override bool[,] GetEncoding(string data)
        {
            // Encoding uses the GS1 ASCII scheme, and the matrix goes through Transpose2DArray
            // before it is returned.
            bool[,] encoding = _encoder.EncodeRawData(data, new DmtxImageEncoderOptions()
            {
                SizeIdx = SymbolSize,
                Scheme = DmtxScheme.DmtxSchemeAsciiGS1
            });

            return encoding.Transpose2DArray();
        }
    }
}
