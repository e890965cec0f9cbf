/*
 * Defines the width table and length rule for a Postnet-style barcode whose input must be 11 or 13
 * characters.
 */
using System.Collections.Generic;

namespace DYMO.LabelAPI.Barcode
{
    internal class PlanetBarcode : BasePostnetBarcode
    {
        /// <summary>
        /// Each digit maps to five entries, two of value 1 and three of value 2; 'S' maps to a
        /// single 2.
        /// </summary>
        private readonly Dictionary<char, int[]> _encodingTable = new Dictionary<char, int[]>()
        {
            { '0', new int[] { 1, 1, 2, 2, 2 } },
            { '1', new int[] { 2, 2, 2, 1, 1 } },
            { '2', new int[] { 2, 2, 1, 2, 1 } },
            { '3', new int[] { 2, 2, 1, 1, 2 } },
            { '4', new int[] { 2, 1, 2, 2, 1 } },
            { '5', new int[] { 2, 1, 2, 1, 2 } },
            { '6', new int[] { 2, 1, 1, 2, 2 } },
            { '7', new int[] { 1, 2, 2, 2, 1 } },
            { '8', new int[] { 1, 2, 2, 1, 2 } },
            { '9', new int[] { 1, 2, 1, 2, 2 } },
            { 'S', new int[] { 2 } }
        };

        /// <summary>
        /// Overrides the table declared by the Postnet base; the same dictionary is returned on
        /// every read.
        /// </summary>
        protected override Dictionary<char, int[]> EncodingTable
        {
            get
            {
                return _encodingTable;
            }
        }

        public PlanetBarcode()
        {
            AddValidationRule(new PlantetLengthValidationRule());
        }

        /// <summary>
        /// 13 is the longer of the two lengths the Planet length rule accepts.
        /// </summary>
        public override int MaxLength 
        { 
            get 
            { 
                return 13; 
            } 
        }
    }
}
