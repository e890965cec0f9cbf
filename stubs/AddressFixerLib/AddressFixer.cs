// Stand-in for the coclass AddressFixerLib.AddressFixer of the US address-verification COM server,
// which is not here. Without its address data every lookup ends as the server's "not found" does:
// a COMException whose code, once the sign bit is cleared, is FixResult_AddressNotFound.
namespace AddressFixerLib
{
    using System;
    using System.Runtime.InteropServices;

    public class AddressFixer
    {
        private static readonly int AddressNotFound = unchecked((int)0x80000000) | (int)FixResultEnum.FixResult_AddressNotFound;

        public string FixAddressQuick(string address, ILogger logger)
        {
            throw NotFound(address, logger);
        }

        public IFixedAddress FixAddress(string address, ILogger logger)
        {
            throw NotFound(address, logger);
        }

        private static COMException NotFound(string address, ILogger logger)
        {
            logger.LogWarning("Address not found: " + address);
            return new COMException("Address not found", AddressNotFound);
        }
    }
}
