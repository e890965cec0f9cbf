/*
 * Checks an IOReturn for success, logging failures and optionally throwing them.
 */
using System;
using Foundation;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.Error
{
    public static class IOReturnExtension
    {
        public static bool Validate(this IOReturn iOReturn, bool throwException = true)
        {
            var decodeIn = iOReturn.Decode();

            // if everything's ok return true
            if (decodeIn.IoKitCommonError == IoKitCommonError.kIOReturnSuccess)
                return true;
            
            decodeIn.LogError();
            // Throws an NSErrorException in the "com.apple.iokit" domain, carrying the raw error
            // number. With throwException false, the method returns false instead.
            if (throwException)
                throw new NSErrorException(new NSError(new NSString("com.apple.iokit"), (nint)iOReturn.error));
            return false;
        }

        public static IOReturnDecoder Decode(this IOReturn iOReturn)
        {
            return new IOReturnDecoder(iOReturn);
        }
    }
}
