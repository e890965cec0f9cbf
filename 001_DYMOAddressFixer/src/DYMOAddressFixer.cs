/*
 * Declares the types shared by the address-fixing pages: a callback taking a FixingInfo and an
 * address string, the states a fix passes through, an error enum tied to the COM result codes, and
 * casing choices for standardized output.
 */
using System.Windows;
using System.Windows.Interop;
using DYMO.Common;
using AddressFixerLib;

namespace DYMO.AddressFixer
{
    #region Public types and delegates

    public delegate void ReFixAdressDelegate (FixingInfo fixingInfo, string address);

    public enum FixingState
    {
        Fixing,
        NonChanged,
        Fixed,
        MultipleMatches,
        FixError
    }
    /// <summary>
    /// Members take their numbers from FixResultEnum so a result code can be cast straight across;
    /// NoError (0) has no COM counterpart, and codes without a member here, such as MultipleMatches
    /// or ExactMatch, cast to unnamed values.
    /// </summary>
    public enum FixError 
    {
        NoError = 0,

        ConnectionError = FixResultEnum.FixResult_ConnectionError,
        DownloadError = FixResultEnum.FixResult_DownloadingError,
        UnexpectedServerResult = FixResultEnum.FixResult_UnexpectedServerResult,

        InvalidAddress = FixResultEnum.FixResult_InvalidAddress,
        InvalidState = FixResultEnum.FixResult_InvalidState,
        InvalidZip = FixResultEnum.FixResult_InvalidZip,
        InvalidCity = FixResultEnum.FixResult_InvalidCity,
        AddressNotFound = FixResultEnum.FixResult_AddressNotFound,
        StreetAddressDoesNotMatch = FixResultEnum.FixResult_StreetAddressDoesNotMatch,
    }
    public enum AddressStandardization
    {
        UpperCase,
        LowerCase,
        MixedCase
    }

    #endregion
}
