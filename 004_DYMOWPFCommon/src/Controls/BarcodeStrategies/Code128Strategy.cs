using DYMO.Common;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region Code128Strategy namespace

    /// <summary>
    /// A barcode strategy for the Code128 barcode type.
    /// It is a linear barcode strategy since its barcode type is linear.
    /// Its character length is not fixed.
    /// Its values are not numeric-only and as such takes extra validation to accept.
    /// </summary>
    public class Code128Strategy : LinearBarcodeStrategy
    {
        #region Code128Strategy constructor

        /// <summary>
        /// This is the default constructor that initializes the Code128Strategy.
        /// Code128 barcode type is <see cref="BarcodeType.Code128Auto"/> which is passed to the base constructor.
        /// </summary>
        public Code128Strategy()
            : base(BarcodeType.Code128Auto)
        {
        }

        #endregion

        #region Code128Strategy methods

        /// <summary>
        /// Looks deeper into why the barcode validation has failed and returns a more specific error message
        /// for the Code128 type.
        /// </summary>
        /// <returns>a string that describes the validation error that this current barcode has.</returns>
        public override string GetErrorMessage()
        {
            // Over 40 characters gives the length message. Any other validation failure is
            // reported as a character-set error.
            if (!String.IsNullOrEmpty(Data) && Data.Length > 40)
            {
                return String.Format(LocalizationResources.Barcode.Invalid_MaxNumber, "Code128", 40);
            }
            return String.Format(LocalizationResources.Barcode.Invalid_LimitedSet, "Code128");
        }

        #endregion

    }
    #endregion
}
