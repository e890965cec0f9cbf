/*
 * A Code 128 encoding that uses set A for the whole string and rejects data containing lowercase
 * letters.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class Code128ABarcode : Code128Barcode
    {
        public Code128ABarcode() 
        {
            AddValidationRule(new LowercaseValidationRule());
        }

        protected override int[] GetEncoding(string data)
        {
            List<int> code = new List<int>();
            code.AddRange(EncodingTable[103]);

            int checkSum = 103; // start code for set-A
            for (int i = 0; i < data.Length; i++)
            {
                char chr = data[i];

                // Control characters map to values 64 to 95, and other characters drop by 32, so
                // 'A' becomes 33.
                if (chr < 32)
                    chr += (char)64;
                else
                    chr -= (char)32;

                code.AddRange(EncodingTable[chr]);
                // Weights start at 1 after the start code. For 'A' the sum is 103 + 33 = 136, and
                // 136 % 103 gives a check value of 33.
                checkSum += (i + 1) * chr;
            }

            code.AddRange(EncodingTable[checkSum % 103]);
            code.AddRange(EncodingTable[106]);

            return code.ToArray();
        }
    }
}
