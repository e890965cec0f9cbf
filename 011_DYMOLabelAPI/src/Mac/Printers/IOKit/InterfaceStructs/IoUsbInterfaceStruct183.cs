/*
 * Extends the 182 layout by one block, and its first three fields match that layout field for
 * field, so offsets agree up to that point.
 */
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

[GuidAttribute("1C438356-74C4-11D5-92E6-000A27801E86")]
[StructLayout(LayoutKind.Sequential)]
public struct IoUsbInterfaceStruct183
{
    public IUnknownVTbl IUnknown;
    public IoUsbInterfaceStruct100Vtbl ioUsbInterfaceStruct100;
    public IoUsbInterfaceStruct182Vtbl ioUsbInterfaceStruct182;
    public IoUsbInterfaceStruct183Vtbl ioUsbInterfaceStruct183;
}
