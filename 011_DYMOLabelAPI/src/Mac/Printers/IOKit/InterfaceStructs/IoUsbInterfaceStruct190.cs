/*
 * Stacks every earlier block and then the 190 additions in sequence, making this the widest table
 * layout here, with its own GUID attribute.
 */
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

[GuidAttribute("8FDB8455-74A6-11D6-97B1-003065D3608E")]
[StructLayout(LayoutKind.Sequential)]
public struct IoUsbInterfaceStruct190
{
    public IUnknownVTbl IUnknown;
    public IoUsbInterfaceStruct100Vtbl ioUsbInterfaceStruct100;
    public IoUsbInterfaceStruct182Vtbl ioUsbInterfaceStruct182;
    public IoUsbInterfaceStruct183Vtbl ioUsbInterfaceStruct183;
    public IoUsbInterfaceStruct190Vtbl ioUsbInterfaceStruct190;
}
