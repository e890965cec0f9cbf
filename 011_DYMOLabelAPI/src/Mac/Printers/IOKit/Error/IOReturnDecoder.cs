/*
 * Splits a 32-bit IOKit return code into system, subsystem and code fields and logs them. The
 * system takes the top 6 bits, the subsystem the next 12 bits and the code the low 14 bits. Each
 * field can be read as a raw int or cast to an IOKit error enum.
 */
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.Error
{
    public class IOReturnDecoder
    {
        private readonly int _error;

        public IOReturnDecoder(IOReturn iOReturn)
        {
            _error = iOReturn.error;
        }
        
        public IOReturnDecoder(int error)
        {
            _error = error;
        }

        public IOReturnDecoder(int system, int subsystem, int code)
        {
            // Each part is masked to its width, then shifted into place. For example, system 1,
            // subsystem 2 and code 3 give (1<<26)|(2<<14)|3 = 0x04008003.
            _error = ((system & 0x3f) << 26) | ((subsystem & 0xfff) << 14) | (code & 0x3fff);
        }

        /// <summary>
        /// The mask after the shift is needed because a system value of 32 or more sets the sign
        /// bit, and the arithmetic right shift would otherwise carry copies of it into the result.
        /// </summary>
        public ErrorSystem ErrorSystem => (ErrorSystem)((_error >> 26) & 0x3f);

        public IoKitErrorSubSystem ErrorSubSystem => (IoKitErrorSubSystem)((_error >> 14) & 0xfff);

        public int ErrorCode => (_error & 0x3fff);

        public IoKitCommonErrorCodes CommonErrorCode => (IoKitCommonErrorCodes) ErrorCode;

        public IoKitUsbErrorCodes UsbErrorCode => (IoKitUsbErrorCodes)ErrorCode;

        public int IoKitError => _error;

        public IoKitCommonError IoKitCommonError => (IoKitCommonError) _error;

        public IoKitUsbError IoKitUsbError => (IoKitUsbError) _error;
 
        public void LogError()
        {
            // For IOKit errors, the subsystem decides which enum names the log shows. Other
            // systems print the subsystem as a plain number.
            if (ErrorSystem == ErrorSystem.sys_iokit)
            {
                switch (ErrorSubSystem)
                {
                    case IoKitErrorSubSystem.sub_iokit_common:
                        DYMOLog.Info($"Error occured. {IoKitCommonError} System: {ErrorSystem} SubSystem: {ErrorSubSystem} Code:{CommonErrorCode}");
                        break;
                    case IoKitErrorSubSystem.sub_iokit_usb:
                        DYMOLog.Info($"Error occured. {IoKitUsbError} System: {ErrorSystem} SubSystem: {ErrorSubSystem} Code:{UsbErrorCode}");
                        break;
                    default:
                        DYMOLog.Info($"Error occured. {IoKitError} System: {ErrorSystem} SubSystem: {ErrorSubSystem} Code:{ErrorCode}");
                        break;
                }    
            }else
                DYMOLog.Info($"Error occured. {IoKitError} System: {ErrorSystem} SubSystem: {(int)ErrorSubSystem} Code:{ErrorCode}");
            
        }
    }
}
