/*
 * Tracks whether a Bluetooth LE device is in range, with its signal strength, an explicit check,
 * and an event when the range state changes.
 */
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IBLEInRange
    {
        bool InRange { get; set; }
        bool CheckInRange();
        object DeviceHandle { get; set; }
        event EventHandler InRangeChanged;
        int RSSI { get; set; }
    }
}
