using Foundation;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.Error
{
    /// <summary>
    /// Checks a kern_return_t for success and passes IOKit-system failures on to the IOReturn
    /// check.
    /// </summary>
    public static class kern_return_t_Extension
    {
        /// <summary>
        /// A public static field that is not readonly, so any code can change the value that counts
        /// as success.
        /// </summary>
        public static int KERN_SUCCESS = 0;
        
        public static bool Validate(this kern_return_t kern_return_t, bool throwException = true)
        {
            var decoded = kern_return_t.Decode();

            // if everything's ok return true
            if (decoded.Error == KERN_SUCCESS)
                return true;

            // IOKit failures are converted to IOReturn so that their log names the IOKit subsystem
            // and error enums. The throw-or-return choice passes through unchanged.
            if (decoded.ErrorSystem == ErrorSystem.sys_iokit)
                return ToIOReturn(kern_return_t).Validate(throwException);
            
            decoded.LogError();
            if (throwException)
                throw new NSErrorException(new NSError(new NSString("com.apple.iokit"), (nint)kern_return_t.error));
            return false;
        }

        public static kern_return_t_Decoder Decode(this kern_return_t kern_return_t)
        {
            return new kern_return_t_Decoder(kern_return_t);
        }
        
        public static IOReturn ToIOReturn(this kern_return_t kern_return_t)
        {
            // Copies only the raw error number, so the conversion loses nothing.
            return new IOReturn {error = kern_return_t.error};
        }
    }
}
