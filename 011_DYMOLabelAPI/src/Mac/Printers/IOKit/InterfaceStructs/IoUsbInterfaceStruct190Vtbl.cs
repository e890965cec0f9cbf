/*
 * Holds the slots the 190 table adds. Only ClearPipeStallBothEnds is callable, and the three
 * handles after it keep the struct's size in step with the native table.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using ObjCRuntime;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

public struct IoUsbInterfaceStruct190Vtbl
{
    public ClearPipeStallBothEndsDelegate ClearPipeStallBothEnds;

    public NativeHandle SetPipePolicy;

    public NativeHandle GetBandwidthAvailable;

    public NativeHandle GetEndpointProperties;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn ClearPipeStallBothEndsDelegate(NativeHandle self, byte pipeRef);

}
