/*
 * 28-byte packed status for a printer with main and secondary bays, each with a 32-bit media type.
 * It ends with an error code and a print-alignment byte.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 28)]
    internal struct MLS_STATUS
    {
        public byte PrintStatus;
        public UInt32 PrintJobID;
        public ushort LabelIndex;
        public byte CutterStatus;
        public byte HeadStatus;
        public byte PrintDensity;
        public byte MainBayStatus;
        public int MainMediaType;
        public byte SecondaryBayStatus;
        public int SecondaryMediaType;
        public byte EpsAndChargingStatus;
        public byte BatteryStatusAndHealth;
        public byte BatteryLevel;
        public UInt32 ErrorCode;
        public byte PrintAlignment;
    }
}
