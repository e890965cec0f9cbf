using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.Error
{
    /// <summary>
    /// IOKit result code: system (6 bits), subsystem (12 bits), code (14 bits); zero is success.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IOReturn
    {
        /// <summary>
        /// Raw 32-bit result; zero is success and any other value is a failure in the layout above.
        /// </summary>
        public int error;

        /// <summary>
        /// Prints all eight hex digits, so kIOReturnNotFound shows as 0xE00002F0.
        /// </summary>
        public override string ToString() => $"0x{error:X8}";
    }

    /// <summary>
    /// Mach kernel result code, same layout as IOReturn.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct kern_return_t
    {
        public int error;

        public override string ToString() => $"0x{error:X8}";
    }

    /// <summary>
    /// The system value fills the top 6 bits: sys_iokit 0x38 shifted left by 26 gives 0xE0000000.
    /// </summary>
    public enum ErrorSystem
    {
        sys_kern = 0x0,
        sys_us = 0x1,
        sys_server = 0x2,
        sys_ipc = 0x3,
        sys_mach_ipc = 0x4,
        sys_iokit = 0x38,
        sys_local = 0x3e,
        sys_ipc_compat = 0x3f
    }

    /// <summary>
    /// The subsystem is 12 bits shifted left by 14: sub_iokit_common adds 0 and sub_iokit_usb adds
    /// 0x4000.
    /// </summary>
    public enum IoKitErrorSubSystem
    {
        sub_iokit_common = 0,
        sub_iokit_usb = 1
    }

    /// <summary>
    /// Only the low 14 bits of a result; compare them with a full result only after masking.
    /// </summary>
    public enum IoKitCommonErrorCodes
    {
        kIOReturnError = 0x2bc,
        kIOReturnNoMemory = 0x2bd,
        kIOReturnNoResources = 0x2be,
        kIOReturnNoDevice = 0x2c0,
        kIOReturnNotPrivileged = 0x2c1,
        kIOReturnBadArgument = 0x2c2,
        kIOReturnExclusiveAccess = 0x2c5,
        kIOReturnUnsupported = 0x2c7,
        kIOReturnIOError = 0x2ca,
        kIOReturnNotOpen = 0x2cd,
        kIOReturnBusy = 0x2d5,
        kIOReturnTimeout = 0x2d6,
        kIOReturnNotAttached = 0x2d9,
        kIOReturnAborted = 0x2eb,
        kIOReturnNotResponding = 0x2ed,
        kIOReturnNotFound = 0x2f0
    }

    /// <summary>
    /// Whole common IOKit results (sys_iokit, sub_iokit_common and the code).
    /// </summary>
    public enum IoKitCommonError
    {
        kIOReturnSuccess = 0,
        /// <summary>
        /// 0xE0000000 | 0 | 0x2BC; unchecked is needed because the top bit makes the value negative
        /// as an int.
        /// </summary>
        kIOReturnError = unchecked((int)0xE00002BC),
        kIOReturnNoMemory = unchecked((int)0xE00002BD),
        kIOReturnNoResources = unchecked((int)0xE00002BE),
        kIOReturnNoDevice = unchecked((int)0xE00002C0),
        kIOReturnNotPrivileged = unchecked((int)0xE00002C1),
        kIOReturnBadArgument = unchecked((int)0xE00002C2),
        kIOReturnExclusiveAccess = unchecked((int)0xE00002C5),
        kIOReturnUnsupported = unchecked((int)0xE00002C7),
        kIOReturnIOError = unchecked((int)0xE00002CA),
        kIOReturnNotOpen = unchecked((int)0xE00002CD),
        kIOReturnBusy = unchecked((int)0xE00002D5),
        kIOReturnTimeout = unchecked((int)0xE00002D6),
        kIOReturnNotAttached = unchecked((int)0xE00002D9),
        kIOReturnAborted = unchecked((int)0xE00002EB),
        kIOReturnNotResponding = unchecked((int)0xE00002ED),
        kIOReturnNotFound = unchecked((int)0xE00002F0)
    }

    /// <summary>
    /// Low 14-bit codes under sub_iokit_usb.
    /// </summary>
    public enum IoKitUsbErrorCodes
    {
        kIOUSBInterfaceNotFound = 0x4e,
        kIOUSBPipeStalled = 0x4f,
        kIOUSBTransactionReturned = 0x50,
        kIOUSBTransactionTimeout = 0x51,
        kIOUSBConfigNotFound = 0x56,
        kIOUSBEndpointNotFound = 0x57,
        kIOUSBNotEnoughPowerErr = 0x5d,
        kIOUSBNotEnoughPipesErr = 0x5e,
        kIOUSBNoAsyncPortErr = 0x5f,
        kIOUSBTooManyPipesErr = 0x60,
        kIOUSBUnknownPipeErr = 0x61
    }

    /// <summary>
    /// Whole USB IOKit results (sys_iokit, sub_iokit_usb and the code).
    /// </summary>
    public enum IoKitUsbError
    {
        /// <summary>
        /// 0xE0000000 | 0x4000 | 0x4E gives 0xE000404E.
        /// </summary>
        kIOUSBInterfaceNotFound = unchecked((int)0xE000404E),
        kIOUSBPipeStalled = unchecked((int)0xE000404F),
        kIOUSBTransactionReturned = unchecked((int)0xE0004050),
        kIOUSBTransactionTimeout = unchecked((int)0xE0004051),
        kIOUSBConfigNotFound = unchecked((int)0xE0004056),
        kIOUSBEndpointNotFound = unchecked((int)0xE0004057),
        kIOUSBNotEnoughPowerErr = unchecked((int)0xE000405D),
        kIOUSBNotEnoughPipesErr = unchecked((int)0xE000405E),
        kIOUSBNoAsyncPortErr = unchecked((int)0xE000405F),
        kIOUSBTooManyPipesErr = unchecked((int)0xE0004060),
        kIOUSBUnknownPipeErr = unchecked((int)0xE0004061)
    }
}
