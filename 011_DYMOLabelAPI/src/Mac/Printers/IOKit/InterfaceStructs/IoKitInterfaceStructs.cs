/*
 * Mirrors IOKit's USB plug-in function tables in managed structs laid out so that marshalling a
 * native table pointer into them turns its function pointers into callable delegates. The plug-in
 * table's QueryInterface yields other interface tables, such as the device table, whose
 * CreateInterfaceIterator takes an IOUSBFindInterfaceRequest to walk the device's interfaces.
 * Every table begins with the same IUnknown slots, and each later field stands for one slot in
 * native order.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using ObjCRuntime;
using System;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

/// <summary>
/// Only the success code is named; any other value a QueryInterface delegate returns is an unnamed
/// failure.
/// </summary>
public enum HRESULT
{
    S_OK = 0
}

public enum IOUSBEndpointDirection : byte
{
    kUSBOut = 0,
    kUSBIn = 1,
    kUSBNone = 2,
    kUSBAnyDirn = 3
}

public enum IOUSBEndpointType : byte
{
    kUSBControl = 0,
    kUSBIsoc = 1,
    kUSBBulk = 2,
    kUSBInterrupt = 3,
    kUSBAnyType = 0xFF
}

/// <summary>
/// Sequential layout keeps the native field order; the four values go by reference to
/// CreateInterfaceIterator to filter which interfaces it yields.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IOUSBFindInterfaceRequest
{
    public ushort bInterfaceClass;
    public ushort bInterfaceSubClass;
    public ushort bInterfaceProtocol;
    public ushort bAlternateSetting;
}

/// <summary>
/// The IUnknown slots that open every plug-in function table.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IUnknownVTbl
{
    /// <summary>
    /// This reserved pointer precedes QueryInterface and must stay so that the function slots after
    /// it line up.
    /// </summary>
    public NativeHandle _reserved;

    public QueryInterfaceDelegate QueryInterface;

    public AddRefDelegate AddRef;

    public ReleaseDelegate Release;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate HRESULT QueryInterfaceDelegate(NativeHandle self, CFUUIDBytes iid, out NativeHandle ppv);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate uint AddRefDelegate(NativeHandle self);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate uint ReleaseDelegate(NativeHandle self);
}

/// <summary>
/// kIOCFPlugInInterfaceID: the plug-in interface is only queried for other interfaces.
/// </summary>
[GuidAttribute("C244E858-109C-11D4-91D4-0050E4C6426F")]
[StructLayout(LayoutKind.Sequential)]
public struct IOCFPlugInInterfaceStruct
{
    /// <summary>
    /// This is embedded by value, not as a pointer, so the IUnknown slots are the first fields of
    /// the table.
    /// </summary>
    public IUnknownVTbl IUnknown;
    public ushort version;
    public ushort revision;
    /// <summary>
    /// Probe, Start and Stop are raw handles only to hold their places in the table.
    /// </summary>
    public NativeHandle Probe;
    public NativeHandle Start;
    public NativeHandle Stop;
}

/// <summary>
/// kIOUSBDeviceInterfaceID: slots in native order; the ones never called stay raw handles.
/// </summary>
[GuidAttribute("5C8187D0-9EF3-11D4-8B45-000A27052861")]
[StructLayout(LayoutKind.Sequential)]
public struct IoUsbDeviceStruct100
{
    public IUnknownVTbl IUnknown;
    public NativeHandle CreateDeviceAsyncEventSource;
    public NativeHandle GetDeviceAsyncEventSource;
    public NativeHandle CreateDeviceAsyncPort;
    public NativeHandle GetDeviceAsyncPort;
    /// <summary>
    /// Only these two and CreateInterfaceIterator are delegates; removing or reordering any field
    /// above them would bind them to the wrong native function.
    /// </summary>
    public USBDeviceOpenDelegate USBDeviceOpen;
    public USBDeviceCloseDelegate USBDeviceClose;
    public NativeHandle GetDeviceClass;
    public NativeHandle GetDeviceSubClass;
    public NativeHandle GetDeviceProtocol;
    public NativeHandle GetDeviceVendor;
    public NativeHandle GetDeviceProduct;
    public NativeHandle GetDeviceReleaseNumber;
    public NativeHandle GetDeviceAddress;
    public NativeHandle GetDeviceBusPowerAvailable;
    public NativeHandle GetDeviceSpeed;
    public NativeHandle GetNumberOfConfigurations;
    public NativeHandle GetLocationID;
    public NativeHandle GetConfigurationDescriptorPtr;
    public NativeHandle GetConfiguration;
    public NativeHandle SetConfiguration;
    public NativeHandle GetBusFrameNumber;
    public NativeHandle ResetDevice;
    public NativeHandle DeviceRequest;
    public NativeHandle DeviceRequestAsync;
    public CreateInterfaceIteratorDelegate CreateInterfaceIterator;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn USBDeviceOpenDelegate(NativeHandle self);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn USBDeviceCloseDelegate(NativeHandle self);

    /// <summary>
    /// The request goes by reference, so its fields are read from the caller's struct, and the
    /// iterator comes back through the out handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate IOReturn CreateInterfaceIteratorDelegate(NativeHandle self, ref IOUSBFindInterfaceRequest req, out NativeHandle iter);
}
