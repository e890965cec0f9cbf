/*
 * Lays out a whole native table: the IUnknown slots, then the base block, then the 182 additions,
 * in sequential order.
 */
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;

[GuidAttribute("4923AC4C-4896-11D5-9208-000A27801E86")]
[StructLayout(LayoutKind.Sequential)]
public struct IoUsbInterfaceStruct182
{
    public IUnknownVTbl IUnknown;
    public IoUsbInterfaceStruct100Vtbl ioUsbInterfaceStruct100;
    public IoUsbInterfaceStruct182Vtbl ioUsbInterfaceStruct182;
}
