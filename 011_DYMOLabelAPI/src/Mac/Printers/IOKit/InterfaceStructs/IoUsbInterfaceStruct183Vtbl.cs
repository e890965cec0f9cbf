/*
 * Holds the single slot the 183 table adds, typed as a delegate that takes only the interface
 * pointer and returns a status.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using ObjCRuntime;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

public struct IoUsbInterfaceStruct183Vtbl
{
    public USBInterfaceOpenSeizeDelegate USBInterfaceOpenSeize;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn USBInterfaceOpenSeizeDelegate(NativeHandle self);

}
