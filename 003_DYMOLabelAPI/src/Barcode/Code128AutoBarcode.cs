/*
 * A Code 128 encoding that chooses code sets automatically. GetAutoString turns the data into
 * symbol values: a start code, switch codes wherever the set changes, and the data values.
 * GetEncoding maps those values to widths and appends the mod-103 check value and the stop
 * pattern. Runs of four or more digits go into set C as pairs, control characters use set A, and
 * other text uses set B.
 */
using System.Collections.Generic;

namespace DYMO.LabelAPI.Barcode
{
    internal class Code128AutoBarcode : Code128Barcode
    {
        /// <summary>
        /// When true, value 102 is added right after the start code.
        /// </summary>
        protected virtual bool IsEAN128 => false;

        protected override int[] GetEncoding(string data)
        {
            List<int> code = new List<int>();

            int[] autoseq = GetAutoString(data);
            // Index 0 adds nothing inside the loop, so the start code counts once and each later
            // value is weighted by its position. For 12345 the values are 105, 12, 34, 100, 21,
            // giving 105 + 12 + 68 + 300 + 84 = 569, and 569 % 103 = 54.
            int checkSum = autoseq[0]; // start code
            int i;
            for (i = 0; i < autoseq.Length; i++)
            {
                code.AddRange(EncodingTable[autoseq[i]]);
                checkSum += i * autoseq[i];
            }

            code.AddRange(EncodingTable[checkSum % 103]);
            code.AddRange(EncodingTable[106]);

            return code.ToArray();
        }

        private int[] GetAutoString(string data)
        {
            List<int> autoString = new List<int>();
            int type;
            // The data must be non-empty, since its first character is read without a check.
            char chr = data[0];

            if (GetAutoDigitsFromPosition(data, 0) >= 4)
            {
                type = 105;
            }
            else if (chr < 32)
            {
                type = 103;
            }
            else
            {
                type = 104;
            }
            autoString.Add(type);

            if (IsEAN128)
            {
                autoString.Add(102);
            }

            int i = 0;
            while (i < data.Length)
            {
                // Switching to set C emits 99 without consuming input, so the next pass encodes
                // the first digit pair.
                if (type != 105 && GetAutoDigitsFromPosition(data, i) >= 4)
                {
                    type = 105;
                    autoString.Add(99);
                    continue;
                }

                switch (type)
                {
                    case 105:
                        // A lone trailing digit in set C cannot be paired, so the encoder switches
                        // to set A (101) or set B (100).
                        if (GetAutoDigitsFromPosition(data, i) > 0 && GetAutoDigitsFromPosition(data, i + 1) > 0)
                        {
                            autoString.Add(10 * (data[i] - '0') + (data[i + 1] - '0'));
                            i += 2;
                        }
                        else if (data[i] < 32)
                        {
                            type = 103;
                            autoString.Add(101);
                        }
                        else
                        {
                            type = 104;
                            autoString.Add(100);
                        }

                        break;
                    case 104:
                        if (data[i] < 32)
                        {
                            type = 103;
                            autoString.Add(101);
                        }
                        else
                        {
                            autoString.Add(data[i] - 32);
                            i++;
                        }

                        break;
                    case 103:
                        // Characters above 95 are outside set A, so they force a switch to set B.
                        if (data[i] > 95)
                        {
                            type = 104;
                            autoString.Add(100);
                        }
                        else
                        {
                            if (data[i] < 32)
                            {
                                autoString.Add(data[i] + 64);
                            }
                            else
                            {
                                autoString.Add(data[i] - 32);
                            }
                            i++;
                        }
                        break;
                }
            }

            return autoString.ToArray();
        }

        /// <summary>
        /// Counts consecutive digits from pos; the result is 0 when pos is at or past the end.
        /// </summary>
        private int GetAutoDigitsFromPosition(string data, int pos)
        {
            var result = 0;

            for (int i = pos; i < data.Length; i++)
            {
                if (!char.IsDigit(data[i]))
                {
                    break;
                }

                result++;
            }

            return result;
        }
    }
}
