/*
 * Checks that the input length, optionally after a transform, lies within an inclusive range.
 */
using System;

namespace DYMO.LabelAPI.Barcode
{
    internal class LibLengthValidationRule : BaseValidationRule
    {
        private int _min;
        private int _max;
        private Func<string, string> _transform;

        public LibLengthValidationRule(int min, int max, Func<string, string> transform = null)
        {
            _min = min;
            _max = max;
            _transform = transform;
        }

        public override BarcodeError Validate(string data)
        {
            string uData = data;

            if (_transform != null)
            {
                // The length is measured on the transformed string, so a transform that drops
                // characters lets longer raw input pass.
                uData = _transform(data);
            }

            // Both bounds are inclusive: with min 2 and max 5, lengths 2 through 5 pass.
            if (uData.Length < _min || uData.Length > _max)
            {
                return BarcodeError.LibLength;
            }

            return BarcodeError.None;
        }
    }
}
