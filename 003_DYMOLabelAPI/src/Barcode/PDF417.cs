/*
 * Supplies a PDF417 module matrix built by Pdf417EncoderLibrary, with a 5420-character limit and
 * unit widths from 0.02 to 0.036 inches.
 */
using Pdf417EncoderLibrary;

namespace DYMO.LabelAPI.Barcode
{
    internal class PDF417 : Base2DBarcode
    {
        public PDF417()
        {
        }

        public override int MaxLength
        {
            get
            {
                return 5420;
            }
        }

        protected override float MinUnitWidthInches
        { 
            get 
            { 
                return 0.02f; 
            } 
        }
        protected override float MaxUnitWidthInches 
        { 
            get 
            { 
                return 0.036f; 
            } 
        }

        protected override bool[,] GetEncoding(string data)
        {
            {
                // A new encoder is created per call, so no encoder state carries between barcodes.
                Pdf417Encoder encoder = new Pdf417Encoder();
                encoder.Encode(data);
                // The 0.5 width-to-height ratio is applied after encoding and before the matrix is
                // built.
                encoder.WidthToHeightRatio(0.50);
                return encoder.CreateBarcodeMatrix();
            }

        }
    }
}
