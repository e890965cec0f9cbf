/*
 * A Code 128 encoding that uses set B throughout and rejects control characters.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class Code128BBarcode : Code128Barcode
    {
        public Code128BBarcode()
        {
            AddValidationRule(new HasControlCharValidationRule());
        }

        protected override int[] GetEncoding(string data)
        {
            List<int> code = new List<int>();
            code.AddRange(EncodingTable[104]);

            int checkSum = 104; // start code for set-B
            for (int i = 0; i < data.Length; i++)
            {
                // Each character drops by 32. The checksum starts at 104 with weights from 1, so
                // AB gives 104 + 33 + 2 * 34 = 205, and 205 % 103 = 102.
                int element = data[i] - 32;
                code.AddRange(EncodingTable[element]);
                checkSum += (i + 1) * element;
            }

            code.AddRange(EncodingTable[checkSum % 103]);
            code.AddRange(EncodingTable[106]);

            return code.ToArray();
        }

        /// <summary>
        /// Medium and Large get lower coefficients than the Code128Barcode defaults, and an
        /// unlisted size gets 1.
        /// </summary>
        protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
        {
            switch (prms.BarcodeSize)
            {
                case EBarcodeSize.Small:
                    return 0.75f;
                case EBarcodeSize.SmallMedium:
                    return 0.75f;
                case EBarcodeSize.Medium:
                    return 0.85f;
                case EBarcodeSize.Large:
                    return 0.75f;
                default:
                    return 1;
            }
        }
    }
}
