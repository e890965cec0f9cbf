/*
 * Lock mode byte codes. The two per-bay twin values are marked Obsolete, pointing to Esc b
 * instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    internal enum ELock : byte
    {
        NoLock = 0,
        Lock = 1,
        NoLockMultiple = 2,
        NoLockTwinTurboBoth = 3,
        [Obsolete("Moved to Esc b")]
        NoLockTwinTurboBay = 4,
        [Obsolete("Moved to Esc b")]
        LockTwinTurboBay = 5,
    }
}
