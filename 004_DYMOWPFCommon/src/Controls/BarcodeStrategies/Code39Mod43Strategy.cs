using DYMO.Common;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region Code39Mod43Strategy namespace

    /// <summary>
    /// A barcode strategy for the Code39Mod43 barcode type.
    /// It is a linear barcode strategy since its barcode type is linear.
    /// Its character length is not fixed.
    /// Its values are not numeric-only, but have limited character set.
    /// </summary>
    public class Code39Mod43Strategy : LinearBarcodeStrategy
    {
        #region Code39Mod43Strategy constructor

        /// <summary>
        /// This is the default constructor that initializes the Code39Mod43Strategy.
        /// Code39Mod43 barcode type is <see cref="BarcodeType.Code39CS"/> which is passed to the base constructor.
        /// </summary>
        public Code39Mod43Strategy()
            : base(BarcodeType.Code39CS)
        {
        }

        #endregion

        #region Code39Mod43Strategy methods

        /// <summary>
        /// Looks deeper into why the barcode validation has failed and returns a more specific error message
        /// for the Code39Mod43 type.
        /// </summary>
        /// <returns>a string that describes the validation error that this current barcode has.</returns>
        public override string GetErrorMessage()
        {
            // Over 40 characters gives the length message, and any other failure is treated as a
            // character outside the allowed set.
            if (!String.IsNullOrEmpty(Data) && Data.Length > 40)
            {
                return String.Format(LocalizationResources.Barcode.Invalid_MaxNumber, "Code 39 Mod 43", 40);
            }
            return String.Format(LocalizationResources.Barcode.Invalid_LimitedSet, "Code 39 Mod 43");
        }

        #endregion

    }
    #endregion
}
