/*
 * A Code 128 encoding that uses set C for the whole string, packing each pair of digits into one
 * symbol value. The data must be numeric and of even length.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class Code128CBarcode : Code128Barcode
    {
        public Code128CBarcode()
        {
            AddValidationRule(new NumericOnlyValidationRule());
            AddValidationRule(new EvenLengthValidationRule());
        }

        public override int MaxLength => 60;

        protected override int[] GetEncoding(string data)
        {
            List<int> code = new List<int>();
            code.AddRange(EncodingTable[105]);

            // param is 1 for an odd length and acts as a leading zero, so 123 would encode as 01
            // and 23. Weights are the pair index plus 1, so 1234 gives 105 + 12 + 2 * 34 = 185, a
            // check value of 82.
            int param = data.Length & 1,
                checkSum = 105; // start code for set-C

            for (int i = 0; i < data.Length + param; i += 2)
            {
                int v1 = (i < param) ? 0 : data[i - param] - '0',
                    v2 = (i + 1 < param) ? 0 : data[i + 1 - param] - '0',
                    element = v1 * 10 + v2;

                code.AddRange(EncodingTable[element]);
                checkSum += ((i >> 1) + 1) * element;
            }

            code.AddRange(EncodingTable[checkSum % 103]);
            code.AddRange(EncodingTable[106]);

            return code.ToArray();
        }
    }
}
