/*
 * An exception raised when the COM address fixer fails, carrying the numeric result code and a
 * localized message chosen from it. The constructor computes the message through GetErrorMessage
 * from the same code it stores, so Message and ErrorCode describe the same value.
 */
using System;

namespace DYMO.AddressFixer
{
    public class AddressFixerExсeption : Exception
    {
        /// <summary>
        /// In AddressFixer, this receives an HRESULT whose failure bit has already been cleared.
        /// </summary>
        private readonly int _errorCode;

        public AddressFixerExсeption(int errorCode)
            : base(GetErrorMessage(errorCode))
        {
            _errorCode = errorCode;
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }

        internal static string GetErrorMessage(int errorCode)
        {
            // The integer is cast to FixResultEnum, and each listed result, including the exact
            // and default match values, maps to its own Strings resource.
            switch ((AddressFixerLib.FixResultEnum)errorCode)
            {
                case AddressFixerLib.FixResultEnum.FixResult_ConnectionError:
                    return Strings.FixResult_ConnectionError;
                case AddressFixerLib.FixResultEnum.FixResult_DownloadingError:
                    return Strings.FixResult_DownloadingError;
                case AddressFixerLib.FixResultEnum.FixResult_UnexpectedServerResult:
                    return Strings.FixResult_UnexpectedServerResult;
                case AddressFixerLib.FixResultEnum.FixResult_InvalidAddress:
                    return Strings.FixResult_InvalidAddress;
                case AddressFixerLib.FixResultEnum.FixResult_InvalidState:
                    return Strings.FixResult_InvalidState;
                case AddressFixerLib.FixResultEnum.FixResult_InvalidZip:
                    return Strings.FixResult_InvalidZip;
                case AddressFixerLib.FixResultEnum.FixResult_InvalidCity:
                    return Strings.FixResult_InvalidCity;
                case AddressFixerLib.FixResultEnum.FixResult_AddressNotFound:
                    return Strings.FixResult_AddressNotFound;
                case AddressFixerLib.FixResultEnum.FixResult_MultipleMatches:
                    return Strings.FixResult_MultipleMatches;
                case AddressFixerLib.FixResultEnum.FixResult_StreetAddressDoesNotMatch:
                    return Strings.FixResult_StreetAddressDoesNotMatch;
                case AddressFixerLib.FixResultEnum.FixResult_ExactMatch:
                    return Strings.FixResult_ExactMatch;
                case AddressFixerLib.FixResultEnum.FixResult_DefaultMatch:
                    return Strings.FixResult_DefaultMatch;
                // Codes outside the listed values fall back to FixResult_UnexpectedError, passed
                // to String.Format with the raw number; for example, code 12345 is formatted into
                // that message.
                default:
                    return String.Format( Strings.FixResult_UnexpectedError, errorCode );
            }
        }
    }
}
