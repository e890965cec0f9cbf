using DYMO.Common;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    #region CodabarStrategy namespace

    /// <summary>
    /// A barcode strategy for the Codabar barcode type.
    /// It is a linear barcode strategy since its barcode type is linear.
    /// It is a custom character limit strategy since it has only a limited number of characters that is deemed acceptable.
    /// </summary>
    public class CodabarStrategy : LinearBarcodeWithMaxCountStrategy
    {
        #region CodabarStrategy constructor

        /// <summary>
        /// This is the default constructor that initializes the CodabarStrategy.
        /// Codabar default barcode type is <see cref="BarcodeType.Codabar"/> which is passed to the base constructor.
        /// </summary>
        public CodabarStrategy()
            : base(BarcodeType.Codabar)
        {
        }

        #endregion

        #region CodabarStrategy property

        /// <summary>
        /// The MaxChaCount override returns Codabar's maximum character count.
        /// </summary>
        public override int MaxCharCount
        {
            get
            {
                // This must agree with the 40 used in GetErrorMessage below.
                return 40;
            }
        }
        #endregion

        #region CodabarStrategy method

        /// <summary>
        /// Override to give a more specific error for Codabar.
        /// </summary>
        /// <returns></returns>
        public override string GetErrorMessage()
        {
            // Over 40 characters gives the length message. Anything else that failed validation is
            // reported as a character-set error.
            if(!String.IsNullOrEmpty(Data) && Data.Length > 40)
            {
                return String.Format(LocalizationResources.Barcode.Invalid_MaxNumberDigits, "Codabar", 40);
            }
            return String.Format(LocalizationResources.Barcode.Invalid_LimitedSet, "Codabar");
        }

        #endregion
    }
    #endregion
}
