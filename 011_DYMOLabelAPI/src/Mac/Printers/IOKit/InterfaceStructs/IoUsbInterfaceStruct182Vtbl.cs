/*
 * Holds the slots the 182 table appends after the base block. The timed pipe reads and writes are
 * typed as delegates, and the rest are kept as placeholders.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using ObjCRuntime;
using System;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

public struct IoUsbInterfaceStruct182Vtbl
{
    public NativeHandle ControlRequestTO;

    public NativeHandle ControlRequestAsyncTO;

    public ReadPipeTODelegate ReadPipeTO;

    public WritePipeTODelegate WritePipeTO;

    public NativeHandle ReadPipeAsyncTO;

    public NativeHandle WritePipeAsyncTO;

    public NativeHandle USBInterfaceGetStringIndex;

    /// <summary>
    /// These delegates take a raw void* buffer, so they are declared unsafe, and callers must keep
    /// that memory fixed for the whole call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public unsafe delegate IOReturn ReadPipeTODelegate(NativeHandle self, byte pipeRef, void* buf, ref UInt32 size, UInt32 noDataTimeout, UInt32 completionTimeout);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public unsafe delegate IOReturn WritePipeTODelegate(NativeHandle self, byte pipeRef, void* buf, UInt32 size, UInt32 noDataTimeout, UInt32 completionTimeout);

}
