/*
 * Per-bay status block of 32 packed bytes, with no header. Two of these follow the header in the
 * twin reply, and the power and battery bytes each pack two 4-bit codes.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 32)]
    internal struct LW550_STATUS
    {
        public byte PrintStatus;
        public UInt32 PrintJobID;
        public ushort LabelIndex;
        public byte CutterStatus;
        public byte HeadStatus;
        public byte PrintDensity;
        public byte MainBayStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] SkuInfo;
        public UInt32 ErrorCode;
        public ushort LabelCount;
        public byte EpsAndChargingStatus;
        public byte BatteryStatusAndHealth;
        public byte BatteryLevel;
    }
}
