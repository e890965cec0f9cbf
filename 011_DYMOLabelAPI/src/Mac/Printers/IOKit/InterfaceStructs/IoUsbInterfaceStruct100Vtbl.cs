/*
 * Mirrors the first block of function-pointer slots in the native USB interface table, in native
 * order, so a table read from a device pointer can be marshaled into this struct. The slots the
 * library calls are typed as delegates, which marshaling turns into callable wrappers. Every other
 * slot stays a raw NativeHandle that only holds its place.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using ObjCRuntime;
using System;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

public struct IoUsbInterfaceStruct100Vtbl
{
    /// <summary>
    /// Field order and count fix each slot's offset: dropping or reordering a placeholder shifts
    /// every later delegate onto the wrong native function.
    /// </summary>
    public NativeHandle CreateInterfaceAsyncEventSource;

    public NativeHandle GetInterfaceAsyncEventSource;

    public NativeHandle CreateInterfaceAsyncPort;

    public NativeHandle GetInterfaceAsyncPort;

    public USBInterfaceOpenDelegate USBInterfaceOpen;

    public USBInterfaceCloseDelegate USBInterfaceClose;

    public NativeHandle GetInterfaceClass;

    public NativeHandle GetInterfaceSubClass;

    public NativeHandle GetInterfaceProtocol;

    public NativeHandle GetDeviceVendor;

    public NativeHandle GetDeviceProduct;

    public NativeHandle GetDeviceReleaseNumber;

    public NativeHandle GetConfigurationValue;

    public NativeHandle GetInterfaceNumber;

    public NativeHandle GetAlternateSetting;

    /// <summary>
    /// The count arrives through the out byte, while the IOReturn carries the call's status.
    /// </summary>
    public GetNumEndpointsDelegate GetNumEndpoints;

    public NativeHandle GetLocationID;

    public NativeHandle GetDevice;

    public NativeHandle SetAlternateInterface;

    public NativeHandle GetBusFrameNumber;

    public NativeHandle ControlRequest;

    public NativeHandle ControlRequestAsync;

    /// <summary>
    /// One call returns several endpoint attributes for a single pipeRef through out parameters, so
    /// a caller can choose a pipe by direction and transfer type.
    /// </summary>
    public GetPipePropertiesDelegate GetPipeProperties;

    public NativeHandle GetPipeStatus;

    public NativeHandle AbortPipe;

    public NativeHandle ResetPipe;

    public NativeHandle ClearPipeStall;

    public ReadPipeDelegate ReadPipe;

    public WritePipeDelegate WritePipe;

    public NativeHandle ReadPipeAsync;

    public NativeHandle WritePipeAsync;

    public NativeHandle ReadIsochPipeAsync;

    public NativeHandle WriteIsochPipeAsync;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn GetNumEndpointsDelegate(NativeHandle self, out byte intfNumEndpoints);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn GetPipePropertiesDelegate(NativeHandle self, byte pipeRef, out IOUSBEndpointDirection direction, out byte number, out IOUSBEndpointType transferType, out ushort maxPacketSize, out byte interval);

    /// <summary>
    /// size is passed by ref so the native side can write a count back after the read, whereas
    /// WritePipeDelegate takes it as input only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn ReadPipeDelegate(NativeHandle self, byte pipeRef, NativeHandle buf, ref UInt32 size);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn USBInterfaceCloseDelegate(NativeHandle self);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn USBInterfaceOpenDelegate(NativeHandle self);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn WritePipeDelegate(NativeHandle self, byte pipeRef, NativeHandle buf, UInt32 size);

}
