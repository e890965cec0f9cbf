/*
 * 32-byte packed status reply: three header bytes, job and cutter fields, a 12-byte SKU, an error
 * code, a label count, the power nibbles and the battery level.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 32)]
    internal struct LM640_STATUS
    {
        public byte Esc;
        public byte Code;
        public byte Length;
        public byte PrintStatus;
        public UInt32 PrintJobID;
        public ushort LabelIndex;
        public byte CutterStatus;
        public byte MainBayStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] SkuInfo;
        public UInt32 ErrorCode;
        public ushort LabelCount;
        public byte EpsAndChargingStatus;
        public byte BatteryLevel;
    }
}
