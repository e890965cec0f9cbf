using DYMO.Common;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region EAN13Strategy namespace

    /// <summary>
    /// A barcode strategy for the EAN13 barcode type.
    /// It is a linear barcode strategy since its barcode type is linear.
    /// It is a char count strategy since its character length is fixed.
    /// Its values are numeric-only and takes extra validation to accept.
    /// </summary>
    public class EAN13Strategy : LinearBarcodeWithCheckDigitStrategy
    {
        #region EAN13Strategy constructor

        /// <summary>
        /// This is the default constructor that initializes the EAN13Strategy.
        /// EAN13 barcode type is <see cref="BarcodeType.Ean13"/> which is passed to the base constructor.
        /// </summary>
        public EAN13Strategy()
            : base(BarcodeType.Ean13)
        {
        }

        #endregion

        #region EAN13Strategy properties

        /// <summary>
        /// Returns the hard count required by EAN13 barcodes. 
        /// </summary>
        public override int CharCount
        {
            // This length excludes the check digit, which is computed and shown separately.
            get { return 12; }
        }

        #endregion

        #region EAN13Strategy methods

        /// <summary>
        /// Returns a more specific error message for the barcode data error. 
        /// EAN13 can have too many or too few char errors, or be not numeric only errors.
        /// </summary>
        /// <returns>an error string reflecting the type of error for the EAN13 barcode type.</returns>
        public override string GetErrorMessage()
        {
            // Data is assumed non-null here, because the base indexer handles empty data before
            // calling this. Too long gives the length message, and any other failure is treated as
            // non-numeric.
            if(Data.Length > CharCount)
            {
                return String.Format(LocalizationResources.Barcode.Invalid_MaxNumberDigits, "EAN13", CharCount);
            }
            return String.Format(LocalizationResources.Barcode.Invalid_NumbersOnly, "EAN13");
        }
        #endregion
    }
    #endregion
}
